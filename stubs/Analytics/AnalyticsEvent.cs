// Stand-in for Unity Analytics (UnityEngine.Analytics): a custom event is written to the log, nothing is sent.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public static class AnalyticsEvent
    {
        public static void Custom(string customEventName, IDictionary<string, object> eventData)
        {
            string parameters = eventData == null ? "" : string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value));
            Debug.Log("Analytics: " + customEventName + " {" + parameters + "}");
        }
    }
}

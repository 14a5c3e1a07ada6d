// Stand-in for Unity's UnityEngine.EventSystems.EventTrigger, the end of a drag only: OnEndDrag invokes the EndDrag entries.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public enum EventTriggerType
    {
        EndDrag,
    }

    /// <summary>
    /// Unity's EventTrigger answers many event types; this stub answers only the end of a drag.
    /// </summary>
    public class EventTrigger : MonoBehaviour, IEndDragHandler
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.EndDrag;
            public TriggerEvent callback = new TriggerEvent();
        }

        [SerializeField] private List<Entry> m_Delegates = new List<Entry>();

        public List<Entry> triggers
        {
            get { return m_Delegates; }
        }

        private void Fire(EventTriggerType id, BaseEventData eventData)
        {
            foreach (Entry entry in m_Delegates.ToArray())
            {
                if (entry.eventID == id && entry.callback != null) entry.callback.Invoke(eventData);
            }
        }

        public void OnEndDrag(PointerEventData eventData) { Fire(EventTriggerType.EndDrag, eventData); }
    }
}

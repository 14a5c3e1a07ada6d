// Stand-in for Unity Ads (UnityEngine.Advertisements): no real ad plays; Show reports its result
// through the engine's frame loop a few seconds of game time later, Finished unless a test chose otherwise.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished,
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        // Game seconds an ad "plays" before its result arrives.
        const float AdSeconds = 3f;

        static Advertisement()
        {
            Engine.SceneReset += () =>
            {
                isInitialized = false;
                NextResult = ShowResult.Finished;
            };
        }

        /// <summary>Test hook: the result the next ads report (Finished until changed; reset by Engine.NewScene).</summary>
        public static ShowResult NextResult { get; set; } = ShowResult.Finished;

        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId)
        {
            isInitialized = true;
        }

        public static bool IsReady()
        {
            return isInitialized;
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            Debug.Log("Ad started: " + placementId);
            Engine.After(AdSeconds, () =>
            {
                ShowResult result = isInitialized ? NextResult : ShowResult.Failed;
                if (showOptions != null && showOptions.resultCallback != null)
                {
                    showOptions.resultCallback(result);
                }
            });
        }
    }
}

/*
 * Shows Unity Ads rewarded video and pays the player for watching. ShowRewardedAd stores three
 * optional callbacks, and the result handler pays AdAwardAmount into GameBaseData on a finished
 * view, stamps the watch time on a finished or skipped view, and calls the callback matching the
 * result. AdCoolDownTime reads that stamp to count down CoolDownSeconds.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;
using Obdevia.Games.My90s.Data;

namespace Obdevia.Games.My90s.Core
{
    public class AdController : ISingleton<AdController>
    {
        string gameId = "YOUR_UNITY_ADS_GAME_ID";

        Action onShowResultCompleteAction;
        Action onSkippedResultCompleteAction;
        Action onFailedResultCompleteAction;

        public int AdAwardAmount = 20;
        public int CoolDownSeconds = 300;

        public static bool IsAdReady
        {
            get
            {
                return Advertisement.IsReady();
            }
        }

        public int AdCoolDownTime
        {
            get
            {
                // Ticks are 100 ns units, so dividing by TicksPerSecond gives whole seconds; e.g.
                // 120 s after the last watch with a 300 s cooldown gives 180. The result is
                // clamped to 0..CoolDownSeconds, the upper bound catching a stamp later than now.
                long timeLeft = CoolDownSeconds - (DateTime.UtcNow.Ticks - GameBaseData.Instance.LastWatchAdTick) / TimeSpan.TicksPerSecond;
                int secondsLeft = (int)timeLeft;
                if (timeLeft < 0)
                {
                    secondsLeft = 0;
                }
                if (timeLeft > CoolDownSeconds)
                {
                    secondsLeft = CoolDownSeconds;
                }
                return secondsLeft;
            }
        }

        // Start is called before the first frame update
        void Start()
        {
            Advertisement.Initialize(gameId);
            Debug.Log("Ad Init: " + Advertisement.isInitialized);
        }

        public void ShowRewardedAd(Action showResultAction = null, Action skipResultAction = null, Action failResultAction = null)
        {
            // Callbacks are overwritten on each call, so only the latest request's actions run
            // when a result arrives.
            onShowResultCompleteAction = showResultAction;
            onSkippedResultCompleteAction = skipResultAction;
            onFailedResultCompleteAction = failResultAction;

            ShowOptions options = new ShowOptions();
            options.resultCallback = HandleShowResult;
            Business.Instance.SendGenericEvent(Business.BIEvent.OnWatchAd);
            Advertisement.Show("rewardedVideo", options);
        }

        private void HandleShowResult(ShowResult result)
        {
            if (result == ShowResult.Finished)
            {
                GameBaseData.Instance.MoneyBalance += AdAwardAmount;
                GameBaseData.Instance.LastWatchAdTick = DateTime.UtcNow.Ticks;
                if (onShowResultCompleteAction != null)
                {
                    onShowResultCompleteAction();
                }
            }
            else if (result == ShowResult.Skipped)
            {
                // A skip still starts the cooldown but pays nothing.
                GameBaseData.Instance.LastWatchAdTick = DateTime.UtcNow.Ticks;
                if (onSkippedResultCompleteAction != null)
                {
                    onSkippedResultCompleteAction();
                }
            }
            else if (result == ShowResult.Failed)
            {
                if (onFailedResultCompleteAction != null)
                {
                    onFailedResultCompleteAction();
                }
            }
        }
    }
}

/*
 * Offers a choice when funds are low: decline, or watch a rewarded ad. Update polls AdController
 * every frame, so the ad button and cooldown timer follow the cooldown without any event.
 * ResetSelf clears both buttons' listeners without calling the base method. After the ad callback,
 * the dialog closes and runs the caller's action, or, when none was given, plays a doober effect
 * worth AdAwardAmount.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Obdevia.Games.My90s.Core;
using Obdevia.Games.My90s.Data;
using UnityEngine.Events;

namespace Obdevia.Games.My90s.UI
{
    public class LowFundDialog : UIDialogBase
    {
        public TextMeshProUGUI TitleText;
        public TextMeshProUGUI MessageText;

        public Button NoButton;
        public TextMeshProUGUI[] NoButtonText;

        public Button WatchAdButton;

        public RectTransform   AdTimerFrame;
        public TextMeshProUGUI TimerCounter;

        private void Update()
        {
            // The button can only be pressed once the cooldown reaches zero or below, and the
            // timer frame is visible only while it is above zero.
            WatchAdButton.interactable = AdController.Instance.AdCoolDownTime <= 0;

            AdTimerFrame.gameObject.SetActive(AdController.Instance.AdCoolDownTime > 0);
            TimerCounter.text = GameUtility.CoolDownTimeString(AdController.Instance.AdCoolDownTime);
        }

        public override void ResetSelf()
        {
            NoButton.onClick.RemoveAllListeners();
            WatchAdButton.onClick.RemoveAllListeners();
        }

        public void SetupText (DialogMessageCapsule content) {
            TitleText.text = content.Title;
            MessageText.text = content.Message;

            foreach (var t in NoButtonText) {
                t.text = content.NoButton;
            }
        }

        public void SetUpButtonOnclickListener(System.Action noButtonAction = null, System.Action onWatchAdAction = null)
        {
            NoButton.onClick.AddListener(delegate {
                noButtonAction?.Invoke();

                CloseDialog();
            });

            WatchAdButton.onClick.AddListener(delegate {
                // When no ad is ready, a press does nothing and gives no feedback.
                if(AdController.IsAdReady){
                    AdController.Instance.ShowRewardedAd(delegate {
                        CloseDialog();
                        // A supplied action replaces the default doober effect rather than adding
                        // to it.
                        if (onWatchAdAction == null) {
                            UIVFXControl.Instance.CreateDooberEffect(AdController.Instance.AdAwardAmount);
                        } else {
                            onWatchAdAction();
                        }
                    });
                }
            });
        }
    }
}

/*
 * Drives the top bar: the money text, a rewarded-ad button with its cooldown timer, and
 * slide-in/slide-out animations. Update polls AdController each frame to toggle the button, glow
 * and timer. ShowAd plays a rewarded ad. Its first callback spawns a doober through UIVFXControl,
 * and DooberItem later calls GetMoneyDooberAnchor and RefreshMoneyAmount back on this singleton.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Obdevia.Games.My90s.Core;
using Obdevia.Games.My90s.Data;
using DG.Tweening;

namespace Obdevia.Games.My90s.UI
{
    public class UITopNavControl : ISingleton<UITopNavControl>
    {
        [SerializeField] private RectTransform m_RectTransform = default;
        [SerializeField] private RectTransform m_MoneyDooberAnchor = default;
        [SerializeField] private TextMeshProUGUI m_MoneyAmountText = default;
        [SerializeField] private Button _CloseButton = default;

        [SerializeField] private Button m_WatchAdBUtton = default;
        [SerializeField] private RectTransform m_AdTimerFrame = default;
        [SerializeField] private TextMeshProUGUI m_TimerCounter = default;
        [SerializeField] private GameObject m_GlowEffect = default;
        [SerializeField] private GameObject m_MoneyFrame = default;
        [SerializeField] private GameObject m_CollectionLogo = default;

        /// <summary>
        /// Each flag ignores repeat calls of its own method while that slide tween runs. Show and
        /// Hide do not check each other's flag.
        /// </summary>
        private bool show, hide;

        private void Start()
        {
            // This shows the balance at startup. Later changes appear only when RefreshMoneyAmount
            // is called again, for example when a doober finishes its move.
            RefreshMoneyAmount();
        }

        private void Update()
        {
            // A cooldown of zero or less means an ad may be watched. The glow follows the button,
            // and the timer frame shows only while the cooldown is positive.
            m_WatchAdBUtton.interactable = AdController.Instance.AdCoolDownTime <= 0f;
            m_GlowEffect.SetActive(m_WatchAdBUtton.interactable);
            m_AdTimerFrame.gameObject.SetActive(AdController.Instance.AdCoolDownTime > 0f);
            m_TimerCounter.text = GameUtility.CoolDownTimeString(AdController.Instance.AdCoolDownTime);
        }

        public Vector3 GetMoneyDooberAnchor()
        {
            // Returns a world position, because DooberItem moves its transform in world space with
            // DOMove.
            return m_MoneyDooberAnchor.position;
        }


        public void Show()
        {
            if (show) { return; }
            show = true;

            m_MoneyFrame.SetActive(true);
            m_CollectionLogo.SetActive(false);
            // Clearing listeners first leaves exactly one close handler, however many times Show
            // runs.
            _CloseButton.onClick.RemoveAllListeners();
            _CloseButton.onClick.AddListener(() =>
            {
                SoundRoom.Instance.PlayCloseSFX();
                GameController.Instance.BackFromSaga();
            });
            // Snaps to y 150 and slides to 0 over 0.5 seconds. Hide does the reverse from 0 to
            // 150.
            m_RectTransform.anchoredPosition = new Vector2(0f, 150f);
            m_RectTransform
                .DOAnchorPosY(0, .5f)
                .SetEase(Ease.OutBack)
                .OnComplete(() =>
                {
                    show = false;
                });
        }

        public void Hide()
        {
            if (hide) { return; }
            hide = true;

            m_RectTransform.anchoredPosition = Vector2.zero;
            m_RectTransform
                .DOAnchorPosY(150, .5f)
                .SetEase(Ease.InBack)
                .OnComplete(() =>
                {
                    hide = false;
                });
        }

        public void RefreshMoneyAmount()
        {
            m_MoneyAmountText.text = GameUtility.MoneyToString(GameBaseData.Instance.MoneyBalance);
        }

        public void  OpenWatchAdDialog()
        {
            SoundRoom.Instance.PlayGenericButtonClickSFX();
            UIDialogControl.Instance.OpenWatchAdDialog();
        }

        public void ShowAd()
        {
            Debug.Log("Ad Ready: " + AdController.IsAdReady);
            
            // When no ad is ready, nothing happens and the dialog stays open.
            if (AdController.IsAdReady)
            {
                // Only the first callback grants the reward, using AdAwardAmount. The other two
                // just close the dialog.
                AdController.Instance.ShowRewardedAd(()=> {
                    UIVFXControl.Instance.CreateDooberEffect(AdController.Instance.AdAwardAmount);
                    UIDialogControl.Instance.CloseWatchAdDialog();
                },()=> {
                    UIDialogControl.Instance.CloseWatchAdDialog();
                },() => {
                    UIDialogControl.Instance.CloseWatchAdDialog();
                });
            }
        }
    }
}

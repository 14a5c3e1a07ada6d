/*
 * Runs the settings popup. ShowDialog first resets it: the blocker is hidden, listeners cleared,
 * the reset button shown only once the game was played through, and the toggles synced to the
 * saved settings. Button listeners are attached only after the 1-second pop animation, so presses
 * before then do nothing. Each listener removes its own button's listeners first, so one press
 * acts at most once. A support purchase shows the blocker and hands two callbacks to
 * Business.BuySupportUs. Either callback closes this dialog and opens the award dialog or the
 * failure dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using Obdevia.Games.My90s.Data;
using Obdevia.Games.My90s.Core;
using UnityEngine.Events;
using static Obdevia.Games.My90s.Core.Business;

namespace Obdevia.Games.My90s.UI
{
    public class SettingsDialog : UIDialogBase
    {
        public Image  DialogBlocker;

        public Button SupportPurchaseButton;

        public Button CloseButton;
        public Button ResetGameProgressButton;

        public Toggle SFXToggle;
        public Toggle MusicToggle;

        public RectTransform SFXOn;
        public RectTransform SFXOff;
        public RectTransform MusicOn;
        public RectTransform MusicOff;
    
        public override void ResetSelf()
        {
            DialogBlocker.gameObject.SetActive(false);

            CloseButton.onClick.RemoveAllListeners();
            ResetGameProgressButton.onClick.RemoveAllListeners();
            SupportPurchaseButton.onClick.RemoveAllListeners();

            ResetGameProgressButton.gameObject.SetActive(GameBaseData.Instance.IsGamePlayedThroughOnce);

            SFXToggle.isOn = GameBaseData.Instance.IsSFXOn;
            MusicToggle.isOn = GameBaseData.Instance.IsMusicOn;

            // The on/off images are set directly because assigning isOn does not raise the
            // toggle's callback when the value is unchanged.
            SetSFXToggleUI(SFXToggle.isOn);
            SetMusicToggleUI(MusicToggle.isOn);
        }

        public override void ShowDialog (System.Action onComplete = null) {
            ResetSelf();
            base.ShowDialog(delegate {
                onComplete?.Invoke();

                CloseButton.onClick.AddListener(() => {
                    CloseButton.onClick.RemoveAllListeners();
                    CloseDialog(delegate {
                        UIDialogControl.Instance.RemoveSettingsDialog();
                    });
                });

                ResetGameProgressButton.onClick.AddListener(() => {
                    ResetGameProgressButton.onClick.RemoveAllListeners();

                    MainMenuController.Instance.RestartGame();

                    CloseDialog(delegate {
                        UIDialogControl.Instance.RemoveSettingsDialog();
                    });
                });

                SupportPurchaseButton.onClick.AddListener(() => { 
                    SupportPurchaseButton.onClick.RemoveAllListeners();

                    // The blocker stays up until the purchase callback closes the dialog, which
                    // stops further input meanwhile.
                    DialogBlocker.gameObject.SetActive(true);

                    ISingleton<SoundRoom>.Instance.PlayGenericButtonClickSFX();

                    ISingleton<Business>.Instance.BuySupportUs(OnPurchaseSuccess, OnPurchaseFailed);
                });
            });
        }

        public void onSFXToggled(bool isOn) {
            GameBaseData.Instance.IsSFXOn = isOn;
            SoundRoom.Instance.PlayGenericButtonClickSFX();
        
            SetSFXToggleUI(isOn);
        }

        private void SetSFXToggleUI (bool isOn) {
            SFXOn.gameObject.SetActive(isOn);
            SFXOff.gameObject.SetActive(!isOn);
        }

        public void onMusicToggled(bool isOn) {
            GameBaseData.Instance.IsMusicOn = isOn;
            SoundRoom.Instance.PlayGenericButtonClickSFX();
            
            SetMusicToggleUI(isOn);
        }

        private void SetMusicToggleUI (bool isOn) {
            MusicOn.gameObject.SetActive(isOn);
            MusicOff.gameObject.SetActive(!isOn);
        }

        private void OnPurchaseSuccess() {
            CloseButton.onClick.RemoveAllListeners();
            CloseButton.onClick.AddListener(() => {
                CloseButton.onClick.RemoveAllListeners();
                CloseDialog(delegate {
                    ISingleton<UIDialogControl>.Instance.RemoveSettingsDialog();
                }, true);
            });

            // Fires the listener just added, so the dialog starts closing at once, the same as a
            // close press would.
            CloseButton.onClick.Invoke();

            // Opens immediately, while this dialog is still in its 1-second dismiss.
            ISingleton<UIDialogControl>.Instance.OpenSupportPurchaseAwardDialog();
        }

        private void OnPurchaseFailed() {
            CloseButton.onClick.RemoveAllListeners();
            CloseButton.onClick.AddListener(() => {
                CloseButton.onClick.RemoveAllListeners();
                CloseDialog(delegate {
                    ISingleton<UIDialogControl>.Instance.RemoveSettingsDialog();
                }, true);
            });

            CloseButton.onClick.Invoke();

            ISingleton<UIDialogControl>.Instance.OpenPurchaseFailedDialog();
        }
    }
}

/*
 * Shows a two-button popup. SetupText fills the title, message and every Yes and No label. Each
 * button runs its optional action and then closes, and UIDialogControl removes the dialog after
 * the dismiss finishes.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Obdevia.Games.My90s.Core;
using UnityEngine.Events;

namespace Obdevia.Games.My90s.UI
{
    public class YesNoDialog : UIDialogBase {
        public TextMeshProUGUI TitleText;
        public TextMeshProUGUI MessageText;

        public Button YesButton;
        public TextMeshProUGUI[] YesButtonText;

        public Button NoButton;
        public TextMeshProUGUI[] NoButtonText;

        public override void ResetSelf()
        {
            base.ResetSelf();
            // Clearing here matters because SetUpButtonOnclickListener only adds listeners;
            // calling it twice without a reset would stack the actions.
            YesButton.onClick.RemoveAllListeners();
            NoButton.onClick.RemoveAllListeners();
        }

        public void SetupText (DialogMessageCapsule content) {
            TitleText.text = content.Title;
            MessageText.text = content.Message;

            foreach (var t in YesButtonText) {
                t.text = content.YesButton;
            }

            foreach (var t in NoButtonText) {
                t.text = content.NoButton;
            }
        }

        public void SetUpButtonOnclickListener(System.Action yesButtonAction = null, System.Action noButtonAction = null)
        {
            // The caller's action runs before the dismiss starts, so it sees the dialog still
            // open; the two buttons differ only in which action they run.
            YesButton.onClick.AddListener(delegate {
                yesButtonAction?.Invoke();

                CloseDialog(delegate {
                    UIDialogControl.Instance.RemoveYesNoDialog();
                });
            });

            NoButton.onClick.AddListener(delegate {
                noButtonAction?.Invoke();

                CloseDialog(delegate {
                    UIDialogControl.Instance.RemoveYesNoDialog();
                });
            });
        }
    }
}

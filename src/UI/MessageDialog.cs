/*
 * Shows a single-button message popup. SetupText fills the title, message and every OK label. The
 * OK button runs the caller's action and then closes, and UIDialogControl removes the dialog after
 * the dismiss finishes. The close sequence is overridden only to play the generic click sound in
 * place of the base close sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Obdevia.Games.My90s.Core;
using UnityEngine.Events;

namespace Obdevia.Games.My90s.UI
{
    public class MessageDialog : UIDialogBase {
        public TextMeshProUGUI TitleText;
        public TextMeshProUGUI MessageText;

        public Button OKButton;
        public TextMeshProUGUI[] OKButtonTexts;

        public override void ResetSelf()
        {
            base.ResetSelf();
            // Listeners are cleared here because SetUpButtonOnclickListener only adds them;
            // setting up again without a reset would run the action twice.
            OKButton.onClick.RemoveAllListeners();
        }

        public void SetupText (DialogMessageCapsule content) {
            TitleText.text = content.Title;
            MessageText.text = content.Message;

            foreach (var t in OKButtonTexts) {
                t.text = content.YesButton;
            }
        }

        public void SetUpButtonOnclickListener(System.Action okButtonAction = null)
        {
            OKButton.onClick.AddListener(delegate {
                okButtonAction?.Invoke();

                CloseDialog(delegate {
                    UIDialogControl.Instance.RemoveMessageDialog();
                });
            });
        }

        /// <summary>
        /// Keeps the base timing: Dismiss trigger, a 1-second wait, then UIDialogControl.Enable set
        /// to enableCanvas, and only then onComplete.
        /// </summary>
        protected override IEnumerator CloseDialogSequence (System.Action onComplete, bool enableCanvas) {
            SoundRoom.Instance.PlayGenericButtonClickSFX();
            _animator.SetTrigger("Dismiss");
            yield return new WaitForSeconds(1f);
            UIDialogControl.Enable = enableCanvas;
            onComplete?.Invoke();
        }
    }
}

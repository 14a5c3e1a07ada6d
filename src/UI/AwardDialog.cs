/*
 * Shows a reward popup. SetupText fills the labels, and SetupReward turns an amount into
 * per-denomination counts through GameUtility.ExchangeMoney and spawns one icon per unit.
 * SetUpButtonOnclickListener makes OK add the amount to MoneyBalance and then close the dialog.
 * The type stored by SetupType picks which UIDialogControl removal runs after closing, so it
 * should be set before OK is pressed. ResetSelf returns the dialog to the generic type and clears
 * the listeners and spawned icons.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Obdevia.Games.My90s.Core;
using Obdevia.Games.My90s.Data;
using UnityEngine.Events;

namespace Obdevia.Games.My90s.UI
{
    public class AwardDialog : UIDialogBase {
        public TextMeshProUGUI TitleText;
        public TextMeshProUGUI MessageText;

        public Button OKButton;
        public TextMeshProUGUI[] OKButtonTexts;

        public RectTransform   AwardContainer;

        public RectTransform[] AwardItems;

        private int[] _awardAmounts;

        private int _awardNumber;

        private AwardDialogType _awardDialogType;

        public override void ResetSelf()
        {
            base.ResetSelf();
            _awardDialogType = AwardDialogType.GenericAwardDialog;
            OKButton.onClick.RemoveAllListeners();

            // Passing true includes inactive children, and the result also contains AwardContainer
            // itself, which the check below skips so that the container survives.
            foreach (var a in AwardContainer.GetComponentsInChildren<RectTransform>(true)) {
                if (a != AwardContainer) {
                    Destroy (a.gameObject);
                }
            }
        }

        public void SetupType (AwardDialogType type) {
            _awardDialogType = type;
        }

        public void SetupText (DialogMessageCapsule content) {
            TitleText.text = content.Title;
            MessageText.text = content.Message;

            foreach (var t in OKButtonTexts) {
                t.text = content.YesButton;
            }
        }

        public void SetupReward (int amount) {
            _awardNumber = amount;

            _awardAmounts = GameUtility.ExchangeMoney(amount);

            // Entry i of the returned array is a count of copies of AwardItems[i], so AwardItems
            // needs at least as many entries as the array has. For example, {2, 0, 1} spawns two
            // of item 0 and one of item 2.
            for (int i = 0; i < _awardAmounts.Length; i++) {
                for (int j = 0; j < _awardAmounts[i]; j++) {
                    Instantiate(AwardItems[i], AwardContainer, false); 
                }
            }
        }

        public void SetUpButtonOnclickListener(System.Action okButtonAction = null)
        {
            OKButton.onClick.AddListener(delegate {
                okButtonAction?.Invoke();

                // The balance is credited as soon as the button is pressed, before the dismiss
                // animation and its 1-second wait.
                GameBaseData.Instance.MoneyBalance += _awardNumber;

                // With enableCanvas false, UIDialogControl.Enable ends up false once the close
                // sequence finishes.
                CloseDialog(delegate {
                    switch (_awardDialogType) {
                        case AwardDialogType.GenericAwardDialog: {
                            UIDialogControl.Instance.RemoveAwardDialog();
                        } break;
                        case AwardDialogType.FTMoneyAwardDialog: {
                            UIDialogControl.Instance.RemoveFTMoneyDialog();
                        } break;
                    }
                }, false);
            });
        }
    }
}

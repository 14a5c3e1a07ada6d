/*
 * Shows a paged tutorial. ShowDialog resets to the first page and rebuilds the close listener
 * before the pop animation. NextPage moves forward one page with a click sound. Closing marks the
 * tutorial as shown in GameBaseData and asks UIDialogControl to remove the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using Obdevia.Games.My90s.Data;
using Obdevia.Games.My90s.Core;

namespace Obdevia.Games.My90s.UI
{
    public class TutorialDialog : UIDialogBase
    {
        public RectTransform[] PageRects;
        public Button          CloseButton;

        private int _currentPageIndex;

        /// <summary>
        /// TotalPages is set apart from PageRects.Length, and NextPage indexes PageRects up to
        /// TotalPages - 1, so the array needs at least that many entries.
        /// </summary>
        public int TotalPages = 3;

        public override void ResetSelf()
        {
            CloseButton.onClick.RemoveAllListeners();
            CloseButton.onClick.AddListener(() => {
                GameBaseData.Instance.IsTutorialDialogShowed = true;
                CloseDialog(delegate{
                    UIDialogControl.Instance.RemoveTutorialDialog();
                });
            });

            _currentPageIndex = 0;
            foreach (var a in PageRects) {
                a.gameObject.SetActive(false);
            }

            // Needs at least one page; every other page was hidden above, so only this one shows.
            PageRects[0].gameObject.SetActive(true);
        }

        public void NextPage () {
            // With TotalPages 3 the pages are 0, 1 and 2; at page 2 the call returns with no sound
            // and no change.
            if (_currentPageIndex >= TotalPages - 1) {
                return ;
            }

            SoundRoom.Instance.PlayGenericButtonClickSFX();

            PageRects[_currentPageIndex].gameObject.SetActive(false);
            PageRects[++_currentPageIndex].gameObject.SetActive(true);
        }

        public override void ShowDialog(System.Action onComplete = null) {
            ResetSelf();
            base.ShowDialog(onComplete);
        }
    }
}

/*
 * One choice in a scroll-match list that can be erased once with a half-second fade.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Obdevia.Games.My90s.Game {

    public class GameChoiceScrollMatchGrid : MonoBehaviour {

        public Image ChoiceGraphic;

        public bool IsCorrectAnswer;

        public bool IsErased;

        public void EraseThisChoice() {
            if (IsErased)
                return;

            // Set before the fade starts, so a second call during the fade returns at once.
            IsErased = true;
            ChoiceGraphic.DOFade(0, 0.5f);
        }
    }
}

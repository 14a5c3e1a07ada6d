/*
 * One selectable choice in a grid level: it slides in from the right while fading in, fades out on
 * hide, and reports a tap to GamePlayController as a right or wrong pick. Input is enabled only
 * after the show tween finishes and disabled as soon as hiding starts. After EraseThisChoice, Show
 * and Hide do nothing.
 */
using DG.Tweening;
using Obdevia.Games.My90s.Core;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Obdevia.Games.My90s.Game {
    public class GameChoiceTypeGrid : MonoBehaviour {

        public const float TransformOffset = 50f;
        public const float TransformDuration = 0.2f;

        public bool IsCorrectAnswer;
        public bool IsErased;

        [SerializeField]
        private RectTransform m_RectTransform;
        [SerializeField]
        private CanvasGroup m_CanvasGroup;

        public void Show(float delay = 0f, Action onComplete = null) {
            if (IsErased)
                return;

            m_CanvasGroup.alpha = 0f;
            // Starts 50 units right of its set position; the relative tween below moves it back by
            // 50, e.g. x = 100 goes to 150 and ends at 100.
            m_RectTransform.anchoredPosition += new Vector2(TransformOffset, 0f);
            m_CanvasGroup.DOFade(1f, TransformDuration).SetDelay(delay);
            m_RectTransform.DOAnchorPosX(-TransformOffset, TransformDuration).SetRelative().SetDelay(delay).OnComplete(() => {
                m_CanvasGroup.blocksRaycasts = true;
                if (onComplete != null)
                    onComplete();
            });
        }

        public void Hide(float delay = 0f, Action onComplete = null) {
            if (IsErased)
                return;

            // Blocks taps at once instead of waiting for the fade.
            m_CanvasGroup.blocksRaycasts = false;
            m_CanvasGroup.DOFade(0f, TransformDuration).SetDelay(delay).OnComplete(() => {
                if (onComplete != null)
                    onComplete();
            });
        }

        public void PickThisChoice() {
            SoundRoom.Instance.PlayChoiceSelectIntro();
            if (IsCorrectAnswer) {
                GamePlayController.Instance.PickCorrectChoice(transform);
            } else {
                GamePlayController.Instance.PickWrongChoice(transform);
            }
        }

        public void EraseThisChoice() {
            // Hide must run before IsErased is set, since Hide returns early for an erased choice.
            Hide();
            IsErased = true;
        }
    }

}

/*
 * Moves a hint card in and out sideways: each show places it 200 units to one side with alpha 0,
 * then slides it to x = 0 while fading in over 0.3 s. Each hide fades it out while sliding it 200
 * units to the right or left. Only the show methods take a delay and a completion callback.
 */
using DG.Tweening;
using Obdevia.Games.My90s.Core;
using System;
using UnityEngine;

namespace Obdevia.Games.My90s.Game {
    public class GameHint : MonoBehaviour {

        public const float TransformOffset = 200f;
        public const float TransformDuration = 0.3f;

        [SerializeField]
        private CanvasGroup m_CanvasGroup;

        [SerializeField]
        private RectTransform m_RectTransform;

        /// <summary>
        /// A hint that is still fading in or out counts as not visible, because only alpha of 1 or
        /// more reads as true.
        /// </summary>
        public bool Visible {
            get {
                return m_CanvasGroup.alpha >= 1f;
            }
            set {
                m_CanvasGroup.alpha = value ? 1 : 0;
            }
        }

        public void ShowFromRight(float delay = 0f, Action onComplete = null) {
            m_CanvasGroup.alpha = 0f;
            // Sets the start position outright, including y = 0, so a hint can be shown again from
            // any position.
            m_RectTransform.anchoredPosition = new Vector2(TransformOffset, 0f);
            // The fade and the slide share the same delay and duration, so they run in step; the
            // callback is attached to the slide only.
            m_CanvasGroup.DOFade(1f, TransformDuration).SetDelay(delay);
            m_RectTransform.DOAnchorPosX(0f, TransformDuration).SetDelay(delay).OnComplete(() => {
                if (onComplete != null)
                    onComplete();
            });

        }

        public void ShowFromLeft(float delay = 0f, Action onComplete = null) {
            m_CanvasGroup.alpha = 0f;
            // Mirror of ShowFromRight, starting at x = -200.
            m_RectTransform.anchoredPosition = new Vector2(-TransformOffset, 0f);
            m_CanvasGroup.DOFade(1f, TransformDuration).SetDelay(delay);
            m_RectTransform.DOAnchorPosX(0f, TransformDuration).SetDelay(delay).OnComplete(() => {
                if (onComplete != null)
                    onComplete();
            });
        }

        /// <summary>
        /// No callback here, and the card stays at x = 200 with alpha 0 until the next show resets
        /// it.
        /// </summary>
        public void HideToRight() {
            m_CanvasGroup.DOFade(0f, TransformDuration);
            m_RectTransform.DOAnchorPosX(TransformOffset, TransformDuration);
        }

        public void HideToLeft() {
            m_CanvasGroup.DOFade(0f, TransformDuration);
            m_RectTransform.DOAnchorPosX(-TransformOffset, TransformDuration);
        }
    }
}

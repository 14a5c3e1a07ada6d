// Stand-in for Unity UI's ScrollRect, horizontal only: the normalised position maps to content.anchoredPosition.x,
// and a drag moves the content by the finger's x movement, held within the scrollable span.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : MonoBehaviour, IDragHandler
    {
        [SerializeField] private RectTransform m_Content;

        public RectTransform content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }

        // How far the content can move: its width less the view's width (never below zero).
        private float Span
        {
            get { return Mathf.Max(0f, m_Content.sizeDelta.x - ((RectTransform)transform).sizeDelta.x); }
        }

        // 0 = content x at 0, 1 = content x at -span.
        public float horizontalNormalizedPosition
        {
            get
            {
                float span = Span;
                return span <= 0f ? 0f : -m_Content.anchoredPosition.x / span;
            }
            set
            {
                m_Content.anchoredPosition = new Vector2(-value * Span, m_Content.anchoredPosition.y);
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (m_Content == null) return;
            float x = Mathf.Clamp(m_Content.anchoredPosition.x + eventData.delta.x, -Span, 0f);
            m_Content.anchoredPosition = new Vector2(x, m_Content.anchoredPosition.y);
        }
    }
}

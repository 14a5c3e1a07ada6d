// Stand-in for Unity UI's UnityEngine.UI.Graphic and Image: colour, raycast target and sprite kept as data; nothing is drawn.
using System;

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private bool m_RaycastTarget = true;

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        // A tap or drag on this object is refused while false (see PlayerInput).
        public bool raycastTarget
        {
            get { return m_RaycastTarget; }
            set { m_RaycastTarget = value; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }
    }

    public class Image : Graphic
    {
        [SerializeField] private Sprite m_Sprite;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }
    }
}

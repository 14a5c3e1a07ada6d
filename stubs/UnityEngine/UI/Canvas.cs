// Stand-in for Unity's Canvas, CanvasGroup (namespace UnityEngine) and Unity UI's GraphicRaycaster: flags that decide
// whether a tap or drag reaches an object (see EventSystems.PlayerInput) and what the example's screen shows.
using System;

namespace UnityEngine
{
    // Disabled: nothing under it is drawn or reached.
    public class Canvas : Behaviour
    {
    }

    public class CanvasGroup : Behaviour
    {
        [SerializeField] private float m_Alpha = 1f;
        [SerializeField] private bool m_BlocksRaycasts = true;
        [SerializeField] private bool m_Interactable = true;

        public float alpha
        {
            get { return m_Alpha; }
            set { m_Alpha = Mathf.Clamp01(value); }
        }

        public bool blocksRaycasts
        {
            get { return m_BlocksRaycasts; }
            set { m_BlocksRaycasts = value; }
        }

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }
    }
}

namespace UnityEngine.UI
{
    // Sits on a Canvas's object; while disabled (or missing) nothing under that Canvas takes input.
    public class GraphicRaycaster : MonoBehaviour
    {
    }
}

// Stand-in for Unity's UnityEngine.EventSystems event data and drag handler interfaces, as PlayerInput delivers them.
using System;

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
    }

    public struct RaycastResult
    {
        public Vector2 screenPosition;
    }

    /// <summary>
    /// Unlike Unity, this stub's PointerEventData is built without an EventSystem.
    /// </summary>
    public class PointerEventData : BaseEventData
    {
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }
    }

    public interface IBeginDragHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}

// Stand-in for what Unity's EventSystem and GraphicRaycaster do with a player's finger (not a Unity API): the example
// and the tests tap a Button or Toggle, or drag an object, by its GameObject. Each call returns null when the input
// was delivered, else a short English reason why the real game would not have received it.
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public static class PlayerInput
    {
        private const int DragSteps = 5;

        // A tap on a Button invokes onClick; on a Toggle it flips isOn.
        public static string Tap(GameObject target)
        {
            if (target == null) return "no such object";
            Button button = target.GetComponent<Button>();
            Toggle toggle = target.GetComponent<Toggle>();
            Selectable selectable = button != null ? (Selectable)button : toggle;
            if (selectable == null) return target.name + " has no button or toggle";
            if (!target.activeInHierarchy) return target.name + " is not active";
            if (!selectable.enabled) return target.name + "'s " + (button != null ? "button" : "toggle") + " is disabled";
            if (!selectable.interactable) return target.name + " is not interactable";
            string reason = Reach(target, true);
            if (reason != null) return reason;

            try
            {
                if (button != null) button.onClick.Invoke();
                else toggle.isOn = !toggle.isOn;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        // Sends OnBeginDrag, DragSteps OnDrag steps of dx / DragSteps each, then OnEndDrag, to every enabled
        // handler on the target. The pointer starts at the middle of the screen.
        public static string Drag(GameObject target, float dx)
        {
            if (target == null) return "no such object";
            if (!target.activeInHierarchy) return target.name + " is not active";
            if (Handlers(target).Count == 0) return target.name + " has no drag handler";
            string reason = Reach(target, false);
            if (reason != null) return reason;

            var data = new PointerEventData();
            Vector2 position = new Vector2(Screen.width / 2f, Screen.height / 2f);
            Vector2 step = new Vector2(dx / DragSteps, 0f);

            Point(data, position, Vector2.zero);
            foreach (MonoBehaviour h in Handlers(target))
            {
                if (h is IBeginDragHandler begin) Call(() => begin.OnBeginDrag(data));
            }
            for (int i = 0; i < DragSteps; i++)
            {
                position += step;
                Point(data, position, step);
                foreach (MonoBehaviour h in Handlers(target))
                {
                    if (h is IDragHandler drag) Call(() => drag.OnDrag(data));
                }
            }
            Point(data, position, Vector2.zero);
            foreach (MonoBehaviour h in Handlers(target))
            {
                if (h is IEndDragHandler end) Call(() => end.OnEndDrag(data));
            }
            return null;
        }

        // The checks a raycast makes on the way from the target up to its canvas. A tap also needs every
        // canvas group to be interactable.
        private static string Reach(GameObject target, bool tap)
        {
            Graphic graphic = target.GetComponent<Graphic>();
            if (graphic != null && !graphic.enabled) return target.name + "'s graphic is disabled";
            if (graphic != null && !graphic.raycastTarget) return target.name + "'s graphic is not a raycast target";

            Canvas nearest = null;
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                GameObject go = t.gameObject;
                CanvasGroup group = go.GetComponent<CanvasGroup>();
                if (group != null && group.enabled)
                {
                    if (!group.blocksRaycasts) return "the canvas group on " + go.name + " does not block raycasts";
                    if (tap && !group.interactable) return "the canvas group on " + go.name + " is not interactable";
                }

                Canvas canvas = go.GetComponent<Canvas>();
                if (canvas == null) continue;
                if (!canvas.enabled) return "the canvas on " + go.name + " is disabled";
                if (nearest == null)
                {
                    nearest = canvas;
                    GraphicRaycaster raycaster = go.GetComponent<GraphicRaycaster>();
                    if (raycaster == null) return "the canvas on " + go.name + " has no graphic raycaster";
                    if (!raycaster.enabled) return "the graphic raycaster on " + go.name + " is disabled";
                }
            }
            if (nearest == null) return target.name + " is under no canvas";
            return null;
        }

        // The enabled behaviours on the target itself that take any drag event.
        private static List<MonoBehaviour> Handlers(GameObject target)
        {
            var list = new List<MonoBehaviour>();
            foreach (MonoBehaviour b in target.GetComponentsInChildren<MonoBehaviour>(true))
            {
                if (b.gameObject != target || !b.isActiveAndEnabled) continue;
                if (b is IBeginDragHandler || b is IDragHandler || b is IEndDragHandler) list.Add(b);
            }
            return list;
        }

        private static void Point(PointerEventData data, Vector2 position, Vector2 delta)
        {
            data.position = position;
            data.delta = delta;
            data.pointerCurrentRaycast = new RaycastResult { screenPosition = position };
        }

        private static void Call(Action handler)
        {
            try
            {
                handler();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}

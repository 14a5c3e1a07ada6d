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
            string reason = Reach(target, true) ?? Hidden(target);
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
            string reason = Reach(target, false) ?? Hidden(target);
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
        public static string Reach(GameObject target, bool tap)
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

        // A finger can't touch what lies wholly off screen, nor what a raycast target drawn in front of it hides.
        private static string Hidden(GameObject target)
        {
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                if (OffScreen(t as RectTransform)) return target.name + " is off screen";
            }
            GameObject cover = Cover(target);
            return cover == null ? null : target.name + " is covered by " + cover.name;
        }

        // A sized rect wholly outside the screen: the canvases are 576 x 1024 units (the game's reference size),
        // centred on the origin. A rect of no size counts as on screen.
        public static bool OffScreen(RectTransform r)
        {
            if (r == null || r.sizeDelta.x == 0 || r.sizeDelta.y == 0) return false;
            Vector3 p = r.position;
            const float w = 288, h = 512;
            return p.x - r.sizeDelta.x / 2 >= w || p.x + r.sizeDelta.x / 2 <= -w || p.y - r.sizeDelta.y / 2 >= h || p.y + r.sizeDelta.y / 2 <= -h;
        }

        // The raycast target that catches a touch at the target's position before it, or null: an active, enabled
        // Graphic taking raycasts (its canvas, raycaster and canvas groups let them through), outside the target,
        // whose sized rect holds the target's position, drawn after it. Root canvases draw in the scene's order,
        // each one's hierarchy in order.
        public static GameObject Cover(GameObject target)
        {
            var drawn = new List<GameObject>();
            foreach (GameObject root in Engine.Objects)
            {
                if (root.transform.parent == null && root.GetComponent<Canvas>() != null) Collect(root.transform, drawn);
            }
            Vector3 at = target.transform.position;
            for (int i = drawn.Count - 1; i > drawn.IndexOf(target); i--)
            {
                GameObject go = drawn[i];
                Graphic graphic = go.GetComponent<Graphic>();
                if (graphic == null || !go.activeInHierarchy || Inside(go.transform, target.transform)) continue;
                RectTransform r = graphic.rectTransform;
                Vector3 p = r.position;
                if (Mathf.Abs(at.x - p.x) * 2 >= r.sizeDelta.x || Mathf.Abs(at.y - p.y) * 2 >= r.sizeDelta.y) continue;
                if (Reach(go, false) == null) return go;
            }
            return null;
        }

        private static void Collect(Transform t, List<GameObject> drawn)
        {
            drawn.Add(t.gameObject);
            for (int i = 0; i < t.childCount; i++) Collect(t.GetChild(i), drawn);
        }

        private static bool Inside(Transform t, Transform ancestor)
        {
            for (; t != null; t = t.parent)
            {
                if (t == ancestor) return true;
            }
            return false;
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
            // Off the screen the raycast finds nothing: an empty result, its screenPosition zero.
            bool onScreen = position.x >= 0 && position.x <= Screen.width && position.y >= 0 && position.y <= Screen.height;
            data.pointerCurrentRaycast = onScreen ? new RaycastResult { screenPosition = position } : new RaycastResult();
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

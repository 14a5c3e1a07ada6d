// Stand-in for Unity's Transform and RectTransform: a plain hierarchy where a world position is the parent's
// world position plus the local one (no parent scale or rotation), and anchoredPosition is localPosition's x, y.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] private Transform _parent;
        [NonSerialized] private readonly List<Transform> _children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent
        {
            get { return _parent; }
        }

        public int childCount { get { return _children.Count; } }

        public Transform GetChild(int index) { return _children[index]; }

        public IEnumerator GetEnumerator() { return _children.ToArray().GetEnumerator(); }

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.position + localPosition; }
            set { localPosition = _parent == null ? value : value - _parent.position; }
        }

        /// <summary>
        /// Gives and sets the local rotation even under a rotated parent. Unity's rotation combines
        /// the rotations of all the parents.
        /// </summary>
        public Quaternion rotation
        {
            get { return localRotation; }
            set { localRotation = value; }
        }

        public Vector3 eulerAngles
        {
            get { return localRotation.eulerAngles; }
        }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            bool was = gameObject.activeInHierarchy;
            Vector3 world = position;
            SetParentSilently(p);
            if (worldPositionStays) position = world;
            bool now = gameObject.activeInHierarchy;
            if (!was && now) Engine.Activate(gameObject);
            else if (was && !now) Engine.Deactivate(gameObject);
        }

        internal void SetParentSilently(Transform p)
        {
            if (_parent != null) _parent._children.Remove(this);
            _parent = p;
            if (p != null) p._children.Add(this);
        }

        public void SetAsLastSibling()
        {
            // A root transform stays where it is here. Unity moves a root object to the end of its
            // scene's list of root objects.
            if (_parent == null) return;
            _parent._children.Remove(this);
            _parent._children.Add(this);
        }
    }

    public class RectTransform : Transform
    {
        [NonSerialized] private Vector2 _sizeDelta;

        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector2 sizeDelta
        {
            get { return _sizeDelta; }
            set
            {
                if (value == _sizeDelta) return;
                _sizeDelta = value;
                foreach (Component c in gameObject.Components.ToArray())
                {
                    if (c is MonoBehaviour mb && mb.awoken && mb.isActiveAndEnabled) Engine.Send(mb, "OnRectTransformDimensionsChange");
                }
            }
        }

        internal void SetSizeSilently(Vector2 size) { _sizeDelta = size; }
    }
}

// Stand-in for Unity's UnityEngine.GameObject: components, activation and hierarchy searches.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] private readonly List<Component> _components = new List<Component>();
        [NonSerialized] private bool _activeSelf = true;

        public Transform transform { get; private set; }

        internal List<Component> Components { get { return _components; } }

        public GameObject(string name, params Type[] components) : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0, true)
        {
            foreach (Type t in components)
            {
                if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
            }
        }

        internal GameObject(string name, bool rect, bool register)
        {
            this.name = name;
            transform = rect ? new RectTransform() : new Transform();
            transform.Attach(this);
            _components.Add(transform);
            Engine.Register(this);
        }

        internal void CopyActiveSelf(bool value) { _activeSelf = value; }

        public bool activeSelf { get { return _activeSelf; } }

        public bool activeInHierarchy
        {
            get { return _activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (value == _activeSelf) return;
            bool was = activeInHierarchy;
            _activeSelf = value;
            bool now = activeInHierarchy;
            if (!was && now) Engine.Activate(this);
            else if (was && !now) Engine.Deactivate(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            Component c = AddComponentSilently(type);
            if (activeInHierarchy) Engine.Wake(c);
            return c;
        }

        internal Component AddComponentSilently(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.Attach(this);
            _components.Add(c);
            if (c is MonoBehaviour mb) Engine.Register(mb);
            return c;
        }

        internal void RemoveComponent(Component c) { _components.Remove(c); }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        /// <summary>
        /// Unity throws ArgumentException for a type that is neither a Component nor an interface;
        /// this stub just finds no match and returns null.
        /// </summary>
        public Component GetComponent(Type type)
        {
            foreach (Component c in _components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var found = GetComponentsInChildren<T>(includeInactive);
            return found.Length > 0 ? found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            Collect(transform, includeInactive, result);
            return result.ToArray();
        }

        static void Collect<T>(Transform t, bool includeInactive, List<T> result)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy) return;
            foreach (Component c in t.gameObject._components)
            {
                if (!c.destroyed && c is T found) result.Add(found);
            }
            for (int i = 0; i < t.childCount; i++) Collect(t.GetChild(i), includeInactive, result);
        }
    }
}

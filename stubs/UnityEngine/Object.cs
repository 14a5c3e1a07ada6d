// Stand-in for Unity's UnityEngine.Object: names, destroyed-equals-null, Destroy and Instantiate (a deep clone
// of the whole hierarchy that copies serialized fields and remaps references into the clone).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] private string _name = "";
        [NonSerialized] internal bool destroyed;

        public string name
        {
            get { return this is Component c ? c.gameObject._name : _name; }
            set { if (this is Component c) c.gameObject._name = value; else _name = value; }
        }

        /// <summary>
        /// Prints the type name without its namespace, such as "Player (GameObject)". Unity prints
        /// "Player (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return other is Object o ? this == o : (other == null && IsNull(this)); }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

        public static void Destroy(Object obj, float t = 0f) { Engine.ScheduleDestroy(obj, t); }

        /// <summary>
        /// The body is empty here, so the target gets no special treatment. In Unity the object is
        /// kept alive when another scene is loaded.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Clone(original, null, true, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Clone(original, parent, false, null);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return Clone(original, parent, worldPositionStays, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Clone(original, null, true, t => { t.position = position; t.rotation = rotation; });
        }

        static T Clone<T>(T original, Transform parent, bool worldPositionStays, Action<Transform> place) where T : Object
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (!(original is GameObject) && !(original is Component))
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                var same = new Dictionary<Object, Object>();
                CopyFields(original, copy, same);
                copy.name = original.name + "(Clone)";
                return (T)copy;
            }
            GameObject source = original is GameObject g ? g : ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject clone = CloneObject(source, map);
            foreach (var pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
            }
            clone.name = source.name + "(Clone)";
            Vector3 world = source.transform.position;
            if (parent != null)
            {
                clone.transform.SetParentSilently(parent);
                if (worldPositionStays) clone.transform.position = world;
            }
            else
            {
                clone.transform.localPosition = world;
            }
            place?.Invoke(clone.transform);
            if (clone.activeInHierarchy) Engine.Activate(clone);
            return (T)map[original];
        }

        static GameObject CloneObject(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, source.transform is RectTransform, false);
            go.CopyActiveSelf(source.activeSelf);
            map[source] = go;
            Transform from = source.transform, to = go.transform;
            map[from] = to;
            to.localPosition = from.localPosition;
            to.localScale = from.localScale;
            to.localRotation = from.localRotation;
            if (from is RectTransform rf) ((RectTransform)to).SetSizeSilently(rf.sizeDelta);
            foreach (Component c in source.Components)
            {
                if (c is Transform) continue;
                map[c] = go.AddComponentSilently(c.GetType());
            }
            for (int i = 0; i < from.childCount; i++)
            {
                GameObject child = CloneObject(from.GetChild(i).gameObject, map);
                child.transform.SetParentSilently(to);
            }
            return go;
        }

        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
            if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
            return IsSerializableType(f.FieldType);
        }

        internal static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return IsSerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
            return t.IsSerializable;
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type t)
        {
            for (; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (IsSerialized(f)) yield return f;
                }
            }
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
            {
                f.SetValue(to, CloneValue(f.GetValue(from), f.FieldType, map));
            }
        }

        static object CloneValue(object value, Type type, Dictionary<Object, Object> map)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string) return value;
            if (t.IsArray)
            {
                var src = (Array)value;
                var dst = Array.CreateInstance(t.GetElementType(), src.Length);
                for (int i = 0; i < src.Length; i++) dst.SetValue(CloneValue(src.GetValue(i), t.GetElementType(), map), i);
                return dst;
            }
            if (value is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var dst = (IList)Activator.CreateInstance(t);
                foreach (object item in list) dst.Add(CloneValue(item, t.GetGenericArguments()[0], map));
                return dst;
            }
            object copy = t.IsValueType ? value : Activator.CreateInstance(t, true);
            CopyFields(value, copy, map);
            return copy;
        }
    }
}

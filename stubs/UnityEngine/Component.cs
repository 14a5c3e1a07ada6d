// Stand-in for Unity's Component, Behaviour and MonoBehaviour: coroutines and Invoke run on the Engine frame loop.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] private GameObject _gameObject;

        public GameObject gameObject { get { return _gameObject; } }
        public Transform transform { get { return _gameObject.transform; } }

        internal void Attach(GameObject go) { _gameObject = go; }

        public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return _gameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return _gameObject.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (value == m_Enabled) return;
                m_Enabled = value;
                if (this is MonoBehaviour mb && gameObject.activeInHierarchy && mb.awoken)
                {
                    Engine.Send(this, value ? "OnEnable" : "OnDisable");
                }
            }
        }

        public bool isActiveAndEnabled { get { return m_Enabled && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }

        public Coroutine StartCoroutine(string methodName)
        {
            // A name with no such zero-parameter method throws here, while Unity logs an error
            // instead.
            MethodInfo m = Engine.FindMethod(GetType(), methodName, 0);
            return Engine.StartCoroutine(this, (IEnumerator)m.Invoke(this, null));
        }

        public void StopCoroutine(Coroutine routine) { Engine.StopCoroutine(routine); }

        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time); }

        public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

        public static ScriptableObject CreateInstance(Type type)
        {
            // Unlike Unity, this stub sends no Awake or OnEnable to the new object.
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            // The new object takes its type's name, while Unity leaves it empty.
            so.name = type.Name;
            return so;
        }
    }
}

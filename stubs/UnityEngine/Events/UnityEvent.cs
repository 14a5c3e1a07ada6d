// Stand-in for Unity's UnityEngine.Events: runtime listeners (UnityEvent only), plus persistent calls (target +
// method name, as the scene's inspector stores them) that Instantiate remaps and RemoveAllListeners leaves alone.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class PersistentCall
    {
        [SerializeField] internal Object m_Target;
        [SerializeField] internal string m_MethodName;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        internal void AddPersistent(Delegate call)
        {
            if (!(call.Target is Object target)) throw new ArgumentException("A persistent listener needs a UnityEngine.Object target.");
            m_PersistentCalls.Add(new PersistentCall { m_Target = target, m_MethodName = call.Method.Name });
        }

        protected void InvokePersistent(object[] args)
        {
            foreach (PersistentCall call in m_PersistentCalls.ToArray())
            {
                if (call.m_Target == null) continue;
                MethodInfo m = Engine.FindMethod(call.m_Target.GetType(), call.m_MethodName, args.Length);
                object[] given = args;
                // Unity stores each persistent call's argument mode; this stub instead tries a
                // method taking the event's arguments, then a parameterless one by the same name.
                if (m == null) { m = Engine.FindMethod(call.m_Target.GetType(), call.m_MethodName, 0); given = null; }
                try { m.Invoke(call.m_Target, given); }
                catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] private List<UnityAction> _calls = new List<UnityAction>();

        public void AddListener(UnityAction call) { (_calls ??= new List<UnityAction>()).Add(call); }
        public void RemoveAllListeners() { _calls?.Clear(); }

        public void Invoke()
        {
            InvokePersistent(new object[0]);
            if (_calls == null) return;
            foreach (UnityAction call in _calls.ToArray()) call();
        }
    }

    /// <summary>
    /// Unlike Unity's, this generic event has no AddListener or RemoveAllListeners, so Invoke runs
    /// its persistent calls only.
    /// </summary>
    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
        }
    }
}

namespace UnityEditor.Events
{
    using UnityEngine.Events;

    /// <summary>What the scene's inspector does when a button is wired to a method.</summary>
    public static class UnityEventTools
    {
        public static void AddPersistentListener(UnityEvent unityEvent, UnityAction call) { unityEvent.AddPersistent(call); }

        public static void AddPersistentListener<T0>(UnityEvent<T0> unityEvent, UnityAction<T0> call) { unityEvent.AddPersistent(call); }
    }
}

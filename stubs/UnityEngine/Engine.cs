// Stand-in for the Unity player loop: the example and the tests step frames here. One frame runs Starts, Updates,
// due Invokes and timers, coroutines, tweens, end-of-frame waits, then deferred destroys. Lifecycle messages are
// found by name on the class and its bases, private too, as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        class Timer { public MonoBehaviour Owner; public string Method; public Action Action; public float Due; public long Order; }
        class PendingDestroy { public Object Target; public float Due; }

        static readonly List<GameObject> _objects = new List<GameObject>();
        static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        static readonly List<Timer> _timers = new List<Timer>();
        static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        static readonly List<PendingDestroy> _destroys = new List<PendingDestroy>();
        static readonly Dictionary<(Type, string, int), MethodInfo> _methods = new Dictionary<(Type, string, int), MethodInfo>();
        static long _order;
        static double _time; // summed in double, so Time.time keeps whole frames over a long run
        static bool _endOfFrame;

        public static event Action<float> Tweening;
        public static event Action SceneReset;

        public static int FrameCount { get; private set; }

        static int FrameRate { get { return Application.targetFrameRate > 0 ? Application.targetFrameRate : 60; } }

        public static IEnumerable<GameObject> Objects { get { return _objects.ToArray(); } }

        internal static void Register(GameObject go) { _objects.Add(go); }
        internal static void Register(MonoBehaviour mb) { _behaviours.Add(mb); }

        public static void Step()
        {
            // Every frame lasts exactly 1/targetFrameRate seconds of game time (1/60 when that
            // setting is not positive), however long the frame really takes, while Unity's step
            // follows real frame time.
            float dt = 1f / FrameRate;
            _time += dt;
            Time.time = (float)_time;
            FrameCount++;
            foreach (MonoBehaviour mb in _behaviours.ToArray())
            {
                if (!mb.destroyed && mb.awoken && !mb.started && mb.isActiveAndEnabled)
                {
                    mb.started = true;
                    Send(mb, "Start");
                }
            }
            // Only Start and Update are sent each frame; Unity also sends FixedUpdate and
            // LateUpdate.
            foreach (MonoBehaviour mb in _behaviours.ToArray())
            {
                if (!mb.destroyed && mb.started && mb.isActiveAndEnabled) Send(mb, "Update");
            }
            RunTimers();
            RunCoroutines(false);
            Guard(() => Tweening?.Invoke(dt));
            _endOfFrame = true;
            RunCoroutines(true);
            _endOfFrame = false;
            RunDestroys();
        }

        public static void Run(float seconds)
        {
            int frames = Mathf.RoundToInt(seconds * FrameRate);
            for (int i = 0; i < frames; i++) Step();
        }

        public static void NewScene()
        {
            foreach (GameObject go in _objects.ToArray()) DestroyNow(go);
            _objects.Clear();
            _behaviours.Clear();
            _timers.Clear();
            _coroutines.Clear();
            _destroys.Clear();
            Time.time = 0;
            _time = 0;
            FrameCount = 0;
            Guard(() => SceneReset?.Invoke());
        }

        static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e); }
        }

        internal static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            var key = (type, name, parameters);
            if (_methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == parameters) { found = m; break; }
                }
            }
            return _methods[key] = found;
        }

        internal static void Send(Component c, string message)
        {
            MethodInfo m = FindMethod(c.GetType(), message, 0);
            if (m == null) return;
            Guard(() =>
            {
                object result = m.Invoke(c, null);
                // Any message that returns an IEnumerator runs as a coroutine here, while Unity
                // allows this for Start but not for Awake, OnEnable or Update.
                if (result is IEnumerator routine && c is MonoBehaviour mb) StartCoroutine(mb, routine);
            });
        }

        internal static void Wake(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.destroyed) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (mb.enabled && mb.gameObject.activeInHierarchy) Send(mb, "OnEnable");
        }

        internal static void Activate(GameObject go)
        {
            foreach (Component c in go.Components.ToArray()) Wake(c);
            for (int i = 0; i < go.transform.childCount; i++)
            {
                GameObject child = go.transform.GetChild(i).gameObject;
                if (child.activeSelf) Activate(child);
            }
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.Components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.awoken && mb.enabled) Send(mb, "OnDisable");
                else if (c is Animator animator) animator.Rebind();
            }
            for (int i = 0; i < go.transform.childCount; i++)
            {
                GameObject child = go.transform.GetChild(i).gameObject;
                if (child.activeSelf) Deactivate(child);
            }
        }

        #region Timers and Invoke
        public static void After(float seconds, Action action)
        {
            _timers.Add(new Timer { Action = action, Due = Time.time + seconds, Order = _order++ });
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay)
        {
            _timers.Add(new Timer { Owner = owner, Method = method, Due = Time.time + delay, Order = _order++ });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            _timers.RemoveAll(t => ReferenceEquals(t.Owner, owner) && (method == null || t.Method == method));
        }

        static void RunTimers()
        {
            while (true)
            {
                Timer next = null;
                foreach (Timer t in _timers)
                {
                    if (t.Due <= Time.time + 0.00001f && (next == null || t.Due < next.Due || (t.Due == next.Due && t.Order < next.Order))) next = t;
                }
                if (next == null) return;
                _timers.Remove(next);
                if (next.Owner == null)
                {
                    if (next.Action != null) Guard(next.Action);
                    continue;
                }
                MethodInfo m = FindMethod(next.Owner.GetType(), next.Method, 0);
                if (m == null) Debug.LogError("Trying to Invoke method: " + next.Owner.GetType().Name + "." + next.Method + " couldn't be called.");
                else Guard(() => m.Invoke(next.Owner, null));
            }
        }
        #endregion

        #region Coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine(owner, routine);
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                co.Done = true;
                return co;
            }
            _coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutine(Coroutine co)
        {
            if (co == null) return;
            co.Done = true;
            _coroutines.Remove(co);
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in _coroutines.ToArray())
            {
                if (co.Done) continue;
                if (co.Owner.destroyed || !co.Owner.gameObject.activeInHierarchy) { StopCoroutine(co); continue; }
                if (co.Ready(endOfFrame)) Advance(co);
            }
        }

        static void Advance(Coroutine co)
        {
            while (!co.Done)
            {
                IEnumerator top = co.Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    StopCoroutine(co);
                    return;
                }
                if (!moved)
                {
                    co.Stack.Pop();
                    if (co.Stack.Count == 0) { StopCoroutine(co); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { co.Stack.Push(nested); continue; }
                co.Wait(y, _endOfFrame);
                return;
            }
        }
        #endregion

        #region Destroy
        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (obj == null) return;
            _destroys.Add(new PendingDestroy { Target = obj, Due = Time.time + delay });
        }

        static void RunDestroys()
        {
            foreach (PendingDestroy d in _destroys.ToArray())
            {
                if (d.Due > Time.time + 0.00001f) continue;
                _destroys.Remove(d);
                DestroyNow(d.Target);
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(go);
                go.transform.SetParentSilently(null);
                Kill(go);
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour mb && mb.awoken && mb.isActiveAndEnabled) Send(mb, "OnDisable");
                KillComponent(c);
                c.gameObject.RemoveComponent(c);
            }
            else obj.destroyed = true;
        }

        static void Kill(GameObject go)
        {
            foreach (Transform child in go.transform) Kill(child.gameObject);
            foreach (Component c in go.Components.ToArray()) KillComponent(c);
            go.destroyed = true;
            _objects.Remove(go);
        }

        static void KillComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.awoken) Send(mb, "OnDestroy");
                _behaviours.Remove(mb);
                _timers.RemoveAll(t => ReferenceEquals(t.Owner, mb));
                foreach (Coroutine co in _coroutines.FindAll(co => ReferenceEquals(co.Owner, mb))) StopCoroutine(co);
            }
            c.destroyed = true;
        }
        #endregion
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;
        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Every operation counts as finished at once, while in Unity isDone stays false until the
        /// work ends.
        /// </summary>
        public virtual bool isDone { get { return true; } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour Owner;
        internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
        internal bool Done;
        object _wait;
        float _until;
        int _frame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Owner = owner;
            Stack.Push(routine);
        }

        internal void Wait(object y, bool inEndOfFrame)
        {
            _wait = y;
            _frame = Engine.FrameCount;
            if (y is WaitForSeconds w) _until = Time.time + w.Seconds;
            if (y is WaitForEndOfFrame && inEndOfFrame) _frame++;
        }

        internal bool Ready(bool endOfFrame)
        {
            switch (_wait)
            {
                case WaitForEndOfFrame _: return endOfFrame && Engine.FrameCount >= _frame;
                case WaitForSeconds _: return !endOfFrame && Time.time >= _until - 0.00001f;
                case Coroutine other: return !endOfFrame && other.Done;
                case AsyncOperation op: return !endOfFrame && op.isDone;
                default: return !endOfFrame && Engine.FrameCount > _frame;
            }
        }
    }
}

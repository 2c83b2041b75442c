// Stand-in for Unity's player loop (not a Unity API): the host and the tests step frames here.
// Each frame calls Start once, then Update, the coroutines, the animations' events, LateUpdate and
// the end-of-frame coroutines of active behaviours, then removes what was destroyed. Script
// exceptions are logged and kept in Errors, as Unity logs them and goes on. ApplicationPause sends
// OnApplicationPause, as the player does when the app goes to the background.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        private static readonly List<GameObject> _objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly List<KeyValuePair<Object, float>> _pendingDestroy = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<string, MethodInfo> _messages = new Dictionary<string, MethodInfo>();
        private static readonly Dictionary<Coroutine, int> _yieldFrame = new Dictionary<Coroutine, int>();

        /// <summary>Exceptions thrown by scripts since the last Reset.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        private static float _fixedTime;

        public static void Step(float deltaTime = 1f / 60f)
        {
            Time.Advance(deltaTime);
            var frame = _behaviours.ToArray();
            foreach (var mb in frame)
            {
                if (Object.IsAlive(mb) && mb.isActiveAndEnabled && !mb.Started)
                {
                    mb.Started = true;
                    Send(mb, "Start");
                }
            }
            // As in Unity, FixedUpdate runs once for each fixed step that fits in the time passed,
            // with deltaTime reading the fixed step meanwhile.
            _fixedTime += Time.deltaTime;
            while (Time.fixedDeltaTime > 0f && _fixedTime >= Time.fixedDeltaTime)
            {
                _fixedTime -= Time.fixedDeltaTime;
                Time.SetDelta(Time.fixedDeltaTime);
                foreach (var mb in frame)
                {
                    if (Object.IsAlive(mb) && mb.Started && mb.isActiveAndEnabled)
                    {
                        Send(mb, "FixedUpdate");
                    }
                }
            }
            Time.SetDelta(deltaTime * Time.timeScale);
            foreach (var mb in frame)
            {
                if (Object.IsAlive(mb) && mb.Started && mb.isActiveAndEnabled)
                {
                    Send(mb, "Update");
                }
            }
            StepCoroutines(false);
            Animation.SampleAll();
            foreach (var mb in frame)
            {
                if (Object.IsAlive(mb) && mb.Started && mb.isActiveAndEnabled)
                {
                    Send(mb, "LateUpdate");
                }
            }
            StepCoroutines(true);
            ProcessDestroys();
        }

        public static void Run(int frames, float deltaTime = 1f / 60f)
        {
            for (int i = 0; i < frames; i++)
            {
                Step(deltaTime);
            }
        }

        /// <summary>Steps frames until the condition holds; false when maxFrames pass first.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames, float deltaTime = 1f / 60f)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition())
                {
                    return true;
                }
                Step(deltaTime);
            }
            return condition();
        }

        /// <summary>Destroys every object and coroutine, sets time back to zero and releases the input.</summary>
        public static void Reset()
        {
            foreach (var go in _objects.ToArray())
            {
                if (Object.IsAlive(go) && go.transform.parent == null)
                {
                    DestroyNow(go);
                }
            }
            _objects.Clear();
            _behaviours.Clear();
            _coroutines.Clear();
            _yieldFrame.Clear();
            _pendingDestroy.Clear();
            Errors.Clear();
            _fixedTime = 0f;
            Time.ResetClock();
            Input.Reset();
        }

        internal static void Register(GameObject go)
        {
            _objects.Add(go);
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            return _objects.Where(go => Object.IsAlive(go) && !go.IsAsset).ToArray();
        }

        internal static void Report(Exception e)
        {
            if (e is TargetInvocationException tie && tie.InnerException != null)
            {
                e = tie.InnerException;
            }
            Errors.Add(e);
            Console.Error.WriteLine(e);
        }

        private static MethodInfo FindMessage(Type type, string message, params Type[] args)
        {
            string key = type.FullName + ":" + message + ":" + args.Length;
            if (_messages.TryGetValue(key, out var mi))
            {
                return mi;
            }
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                mi = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                    null, args, null);
                if (mi != null)
                {
                    break;
                }
            }
            _messages[key] = mi;
            return mi;
        }

        /// <summary>
        /// Sends OnApplicationPause(paused) to the active behaviours, as the player does when the app
        /// goes to the background (true) or comes back (false).
        /// </summary>
        public static void ApplicationPause(bool paused)
        {
            foreach (var mb in _behaviours.ToArray())
            {
                if (Object.IsAlive(mb) && mb.isActiveAndEnabled)
                {
                    Send(mb, "OnApplicationPause", paused);
                }
            }
        }

        /// <summary>Calls a Unity message (Awake, Start, Update, ...) when the script declares it; false when it does not.</summary>
        internal static bool Send(MonoBehaviour mb, string message, params object[] args)
        {
            var mi = FindMessage(mb.GetType(), message, Array.ConvertAll(args, a => a.GetType()));
            if (mi == null)
            {
                return false;
            }
            try
            {
                // Any message that returns an IEnumerator runs as a coroutine here; Unity allows
                // this for Start but not for Awake, Update or LateUpdate.
                var res = mi.Invoke(mb, args.Length > 0 ? args : null);
                if (res is IEnumerator routine)
                {
                    mb.StartCoroutine(routine);
                }
            }
            catch (Exception e)
            {
                Report(e);
            }
            return true;
        }

        internal static void Awaken(Component c)
        {
            var mb = c as MonoBehaviour;
            if (mb == null || mb.Awoken)
            {
                return;
            }
            mb.Awoken = true;
            _behaviours.Add(mb);
            Send(mb, "Awake");
            if (Object.IsAlive(mb) && mb.enabled && mb.gameObject.activeInHierarchy)
            {
                Send(mb, "OnEnable");
            }
        }

        internal static void OnEnabledChanged(Behaviour b, bool enabled)
        {
            if (b is MonoBehaviour mb && mb.Awoken)
            {
                Send(mb, enabled ? "OnEnable" : "OnDisable");
            }
        }

        internal static void OnHierarchyActiveChanged(GameObject go, bool active)
        {
            if (go.IsAsset)
            {
                return;
            }
            foreach (var c in go.Components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || !Object.IsAlive(mb))
                {
                    continue;
                }
                if (active)
                {
                    if (!mb.Awoken)
                    {
                        Awaken(mb);
                    }
                    else if (mb.enabled)
                    {
                        Send(mb, "OnEnable");
                    }
                }
                else if (mb.Awoken)
                {
                    if (mb.enabled)
                    {
                        Send(mb, "OnDisable");
                    }
                    StopAllCoroutines(mb);
                }
            }
            foreach (var child in go.transform.Children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    OnHierarchyActiveChanged(child.gameObject, active);
                }
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine(owner, routine);
            if (!owner.gameObject.activeInHierarchy)
            {
                // Unity only logs this error; here it is also kept in Errors, and the handle
                // returned is already done.
                Report(new Exception("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!"));
                co.Done = true;
                return co;
            }
            _coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var co in _coroutines.ToArray())
            {
                if (co.Owner == owner && co.Routine == routine)
                {
                    Finish(co);
                }
            }
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (var co in _coroutines.ToArray())
            {
                if (ReferenceEquals(co.Owner, owner))
                {
                    Finish(co);
                }
            }
        }

        private static void Finish(Coroutine co)
        {
            co.Done = true;
            _coroutines.Remove(co);
            _yieldFrame.Remove(co);
        }

        private static void StepCoroutines(bool endOfFrame)
        {
            foreach (var co in _coroutines.ToArray())
            {
                if (co.Done)
                {
                    continue;
                }
                if (!Object.IsAlive(co.Owner) || !co.Owner.gameObject.activeInHierarchy)
                {
                    Finish(co);
                    continue;
                }
                if (Ready(co, endOfFrame))
                {
                    Advance(co);
                }
            }
        }

        private static bool Ready(Coroutine co, bool endOfFrame)
        {
            var w = co.Waiting;
            if (w is WaitForEndOfFrame)
            {
                return endOfFrame;
            }
            if (endOfFrame)
            {
                return false;
            }
            if (w is WaitForSeconds)
            {
                return Time.time >= co.ResumeTime;
            }
            if (w is Coroutine inner)
            {
                return inner.Done;
            }
            if (w is AsyncOperation op)
            {
                return op.isDone;
            }
            return !_yieldFrame.TryGetValue(co, out var frame) || frame < Time.frameCount;
        }

        /// <summary>Runs the coroutine up to its next yield; a yielded IEnumerator runs nested at once.</summary>
        private static void Advance(Coroutine co)
        {
            while (!co.Done)
            {
                var top = co.Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Report(e);
                    Finish(co);
                    return;
                }
                if (!moved)
                {
                    co.Stack.Pop();
                    if (co.Stack.Count == 0)
                    {
                        Finish(co);
                        return;
                    }
                    continue;
                }
                var cur = top.Current;
                if (cur is IEnumerator nested)
                {
                    co.Stack.Push(nested);
                    continue;
                }
                co.Waiting = cur;
                if (cur is WaitForSeconds wfs)
                {
                    co.ResumeTime = Time.time + wfs.Seconds;
                }
                _yieldFrame[co] = Time.frameCount;
                return;
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            _pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        private static void ProcessDestroys()
        {
            var due = _pendingDestroy.Where(p => p.Value <= Time.time).ToList();
            _pendingDestroy.RemoveAll(p => p.Value <= Time.time);
            foreach (var p in due)
            {
                if (Object.IsAlive(p.Key))
                {
                    DestroyNow(p.Key);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy)
                {
                    OnHierarchyActiveChanged(go, false);
                }
                DestroyTree(go);
                go.transform.parent?.Children.Remove(go.transform);
            }
            else if (obj is Transform)
            {
                // Unity only logs this error; here it also goes into Errors.
                Report(new Exception("Destroying the transform component is not permitted."));
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb && mb.Awoken)
                {
                    if (mb.isActiveAndEnabled)
                    {
                        Send(mb, "OnDisable");
                    }
                    Send(mb, "OnDestroy");
                    StopAllCoroutines(mb);
                    _behaviours.Remove(mb);
                }
                c.gameObject?.Components.Remove(c);
                c.Destroyed = true;
            }
            else
            {
                obj.Destroyed = true;
            }
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (var child in go.transform.Children.ToArray())
            {
                DestroyTree(child.gameObject);
            }
            foreach (var c in go.Components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.Awoken)
                {
                    Send(mb, "OnDestroy");
                    StopAllCoroutines(mb);
                    _behaviours.Remove(mb);
                }
                c.Destroyed = true;
            }
            go.Destroyed = true;
            _objects.Remove(go);
        }
    }
}

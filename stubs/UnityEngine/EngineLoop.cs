// Stand-in for the Unity player loop (engine): EngineLoop drives frames; Time holds the clock.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>Stand-in only: runs frames of the engine's loop. The start program and the tests call it.</summary>
    public static class EngineLoop
    {
        /// <summary>The fixed Time.deltaTime of each frame.</summary>
        public static float FrameTime = 1f / 30f;

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++) Engine.Frame();
        }

        /// <summary>Destroys every object (no game callbacks), clears the loop, the clock, input, scene state and event subscribers.</summary>
        public static void Reset() => Engine.Reset();

        /// <summary>Sends OnApplicationQuit to the live components.</summary>
        public static void Quit()
        {
            foreach (var mb in Engine.behaviours.ToArray())
                if (!mb.destroyed) Engine.Call(mb, "OnApplicationQuit");
        }
    }

    public static class Time
    {
        internal static float timeValue, unscaledTimeValue, realtimeValue;
        internal static int frame;

        /// <summary>
        /// A fixed step of FrameTime times timeScale, unlike Unity, where deltaTime is the measured
        /// duration of the last frame; unscaledDeltaTime is likewise fixed here.
        /// </summary>
        public static float deltaTime => EngineLoop.FrameTime * timeScale;
        /// <summary>
        /// No smoothing in this stub: it is always equal to deltaTime, while Unity returns a
        /// smoothed value.
        /// </summary>
        public static float smoothDeltaTime => deltaTime;
        public static float unscaledDeltaTime => EngineLoop.FrameTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float time => timeValue;
        public static float unscaledTime => unscaledTimeValue;
        /// <summary>
        /// Advances by FrameTime each frame, not by wall-clock time as in Unity.
        /// </summary>
        public static float realtimeSinceStartup => realtimeValue;
        public static int frameCount => frame;
        public static float timeScale { get; set; } = 1f;

        internal static void Advance()
        {
            frame++;
            timeValue += deltaTime;
            unscaledTimeValue += EngineLoop.FrameTime;
            realtimeValue += EngineLoop.FrameTime;
        }

        internal static void Reset()
        {
            timeValue = unscaledTimeValue = realtimeValue = 0f;
            frame = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }

    // The engine's bookkeeping: live objects, lifecycle messages, coroutines, invokes, destroys.
    internal static class Engine
    {
        internal struct PendingDestroy { public Object target; public float time; }

        internal class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float time;
            public bool cancelled;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<PendingDestroy> pendingDestroys = new List<PendingDestroy>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly HashSet<Object> destroying = new HashSet<Object>();
        static bool inEndOfFrame;
        static int mainThread;

        // The thread that runs the frames (Unity's main thread).
        internal static bool IsMainThread
        {
            get
            {
                if (mainThread == 0) mainThread = Environment.CurrentManagedThreadId;
                return mainThread == Environment.CurrentManagedThreadId;
            }
        }

        // Engine lists compare by reference: Object.Equals treats every destroyed object as null.
        static void RemoveRef<T>(List<T> list, T item) where T : class
        {
            int i = list.FindIndex(x => ReferenceEquals(x, item));
            if (i >= 0) list.RemoveAt(i);
        }

        // ---- frame ----
        internal static void Frame()
        {
            mainThread = Environment.CurrentManagedThreadId;
            Time.Advance();
            Input.NextFrame();
            SceneManager.ProcessPending();
            foreach (var mb in behaviours.ToArray())
                if (!mb.destroyed && !mb.started && mb.awoken && mb.isActiveAndEnabled)
                {
                    mb.started = true;
                    Call(mb, "Start");
                }
            // FixedUpdate is broadcast exactly once per frame and fixedDeltaTime is never read,
            // unlike Unity, which runs FixedUpdate zero or more times per frame in steps of
            // fixedDeltaTime.
            Broadcast("FixedUpdate");
            Broadcast("Update");
            RunCoroutines(false);
            RunInvokes();
            Broadcast("LateUpdate");
            inEndOfFrame = true;
            RunCoroutines(true);
            inEndOfFrame = false;
            RunDestroys();
        }

        static void Broadcast(string message)
        {
            foreach (var mb in behaviours.ToArray())
                if (!mb.destroyed && mb.started && mb.isActiveAndEnabled) Call(mb, message);
        }

        internal static void Reset()
        {
            mainThread = Environment.CurrentManagedThreadId;
            foreach (var go in objects)
            {
                go.destroyed = true;
                foreach (var c in go.components) c.destroyed = true;
            }
            objects.Clear();
            behaviours.Clear();
            pendingDestroys.Clear();
            foreach (var c in coroutines) c.done = true;
            coroutines.Clear();
            invokes.Clear();
            destroying.Clear();
            Time.Reset();
            Input.Reset();
            SceneManager.Reset();
            Resources.Reset();
            Application.Reset();
            PlayerPrefs.Reset();
        }

        // ---- messages ----
        static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            lock (methodCache)
            {
                if (methodCache.TryGetValue((type, name, argCount), out var m)) return m;
                for (var t = type; t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argCount && !x.IsGenericMethodDefinition);
                methodCache[(type, name, argCount)] = m;
                return m;
            }
        }

        /// <summary>Calls a message on a component if it declares it; logs an exception and goes on.</summary>
        internal static bool Call(Component target, string name, params object[] args)
        {
            var m = FindMethod(target.GetType(), name, args.Length);
            if (m == null) return false;
            Invoke(target, m, args);
            return true;
        }

        static void Invoke(Component target, MethodInfo m, object[] args)
        {
            try
            {
                var result = m.Invoke(target, args.Length == 0 ? null : args);
                if (result is IEnumerator routine && target is MonoBehaviour mb) StartCoroutine(mb, routine, m.Name);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        internal static bool SendMessage(GameObject go, string name, object value)
        {
            if (!go.activeInHierarchy) return false;
            bool any = false;
            foreach (var c in go.components.ToArray())
            {
                if (c.destroyed || !(c is MonoBehaviour)) continue;
                var m = FindMethod(c.GetType(), name, 1);
                if (m != null && (value == null ? !m.GetParameters()[0].ParameterType.IsValueType : m.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
                    Invoke(c, m, new[] { value });
                else if ((m = FindMethod(c.GetType(), name, 0)) != null)
                    Invoke(c, m, Array.Empty<object>());
                else continue;
                any = true;
            }
            return any;
        }

        // ---- objects ----
        internal static void Register(GameObject go)
        {
            if (go.registered) return;
            if (mainThread == 0) mainThread = Environment.CurrentManagedThreadId;
            go.registered = true;
            objects.Add(go);
            foreach (var c in go.components)
                if (c is MonoBehaviour mb) behaviours.Add(mb);
        }

        internal static GameObject[] LiveObjects() => objects.Where(g => !g.destroyed).ToArray();

        internal static IEnumerable<object> LiveComponents(Type type)
        {
            foreach (var g in LiveObjects())
            {
                if (!g.activeInHierarchy) continue;
                if (type.IsInstanceOfType(g)) yield return g;
                foreach (var c in g.components.ToArray())
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (type == null || type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
            {
                Debug.LogError("AddComponent asking for invalid type " + type);
                return null;
            }
            if (type == typeof(Transform)) return go.transform;
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (t != null && go.GetComponent(t) == null) AddComponent(go, t);
            var c = (Component)Activator.CreateInstance(type, true);
            c.owner = go;
            go.components.Add(c);
            if (c is MonoBehaviour mb && go.registered)
            {
                behaviours.Add(mb);
                if (go.activeInHierarchy) Wake(mb);
            }
            return c;
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (!mb.destroyed && mb.enabledValue && !mb.enableCalled && mb.owner.activeInHierarchy)
            {
                mb.enableCalled = true;
                Call(mb, "OnEnable");
            }
        }

        static void Disable(MonoBehaviour mb)
        {
            if (!mb.enableCalled) return;
            mb.enableCalled = false;
            Call(mb, "OnDisable");
        }

        internal static void Activate(GameObject go)
        {
            if (!go.registered || !go.activeInHierarchy) return;
            foreach (var g in go.SelfAndDescendants(false).ToArray())
                foreach (var c in g.components.ToArray())
                    if (c is MonoBehaviour mb && !mb.destroyed && g.activeInHierarchy) Wake(mb);
        }

        static void Deactivate(GameObject go)
        {
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed)
                {
                    Disable(mb);
                    StopCoroutines(mb, x => true);
                }
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObject.activeSelfValue) Deactivate(child.gameObject);
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.activeSelfValue == value) return;
            bool was = go.activeInHierarchy;
            go.activeSelfValue = value;
            ActiveChanged(go, was);
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            if (go == null || !go.registered || go.destroyed) return;
            bool now = go.activeInHierarchy;
            if (now && !wasActive) Activate(go);
            else if (!now && wasActive) Deactivate(go);
        }

        internal static void SetEnabled(Behaviour b, bool value)
        {
            if (b.enabledValue == value) return;
            b.enabledValue = value;
            if (b is MonoBehaviour mb && !mb.destroyed && mb.owner != null && mb.owner.registered && mb.owner.activeInHierarchy)
            {
                if (value) Wake(mb);
                else Disable(mb);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj) || !destroying.Add(obj)) return;
            try
            {
                if (obj is GameObject go) DestroyGameObject(go);
                else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                else if (obj is Component c)
                {
                    if (c is MonoBehaviour mb)
                    {
                        if (mb.owner.activeInHierarchy) Disable(mb);
                        if (mb.awoken) Call(mb, "OnDestroy");
                    }
                    Forget(c);
                    RemoveRef(c.owner.components, c);
                }
                else obj.destroyed = true;
            }
            finally
            {
                destroying.Remove(obj);
            }
        }

        static void DestroyGameObject(GameObject go)
        {
            if (go.activeInHierarchy)
                foreach (var g in go.SelfAndDescendants(false).ToArray())
                    foreach (var c in g.components.ToArray())
                        if (c is MonoBehaviour mb && !mb.destroyed) Disable(mb);
            var tree = go.SelfAndDescendants(true).ToArray();
            foreach (var g in tree)
                foreach (var c in g.components.ToArray())
                    if (c is MonoBehaviour mb && !mb.destroyed && mb.awoken) Call(mb, "OnDestroy");
            foreach (var g in tree)
            {
                foreach (var c in g.components) Forget(c);
                g.destroyed = true;
                RemoveRef(objects, g);
            }
            var parent = go.transform.parent;
            if (!ReferenceEquals(parent, null)) RemoveRef(parent.children, go.transform);
        }

        static void Forget(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour mb)
            {
                RemoveRef(behaviours, mb);
                StopCoroutines(mb, x => true);
                CancelInvokes(mb);
            }
        }

        static void RunDestroys()
        {
            var due = pendingDestroys.Where(p => p.time <= Time.time).ToArray();
            pendingDestroys.RemoveAll(p => p.time <= Time.time);
            foreach (var p in due) DestroyNow(p.target);
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (owner.owner == null || !owner.owner.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            while (!c.done)
            {
                var top = c.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(c);
                    return;
                }
                if (c.done) return;
                if (!moved)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) Finish(c);
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested)
                {
                    c.stack.Push(nested);
                    continue;
                }
                c.waitFrame = Time.frameCount + 1;
                c.waitUntil = 0f;
                c.endOfFrame = false;
                c.waitCoroutine = null;
                c.waitOperation = null;
                switch (y)
                {
                    case WaitForSeconds w: c.waitUntil = Time.time + w.seconds; break;
                    case WaitForEndOfFrame _: c.endOfFrame = true; if (!inEndOfFrame) c.waitFrame = Time.frameCount; break;
                    case Coroutine other: c.waitCoroutine = other; c.waitFrame = Time.frameCount; break;
                    case AsyncOperation op: c.waitOperation = op; break;
                }
                return;
            }
        }

        static void Finish(Coroutine c)
        {
            if (c.done) return;
            c.done = true;
            c.stack.Clear();
            coroutines.Remove(c);
            foreach (var w in coroutines.Where(x => x.waitCoroutine == c).ToArray())
                if (!w.done && !w.endOfFrame && Ready(w)) Step(w);
        }

        static bool Ready(Coroutine c)
        {
            if (c.owner.destroyed || !c.owner.owner.activeInHierarchy) return false;
            if (Time.frameCount < c.waitFrame || Time.time < c.waitUntil) return false;
            if (c.waitCoroutine != null && !c.waitCoroutine.done) return false;
            if (c.waitOperation != null && !c.waitOperation.isDone) return false;
            return true;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.done || c.endOfFrame != endOfFrame) continue;
                if (c.owner.destroyed || !c.owner.owner.activeInHierarchy) { Finish(c); continue; }
                if (Ready(c)) Step(c);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (var c in coroutines.Where(x => x.owner == (object)owner && match(x)).ToArray()) Finish(c);
        }

        // ---- invokes ----
        internal static void AddInvoke(MonoBehaviour owner, string method, float time) =>
            invokes.Add(new Invocation { owner = owner, method = method, time = Time.time + time });

        internal static void CancelInvokes(MonoBehaviour owner)
        {
            foreach (var i in invokes.Where(i => i.owner == (object)owner).ToArray())
            {
                i.cancelled = true;
                invokes.Remove(i);
            }
        }

        static void RunInvokes()
        {
            foreach (var i in invokes.ToArray())
            {
                if (i.cancelled || i.time > Time.time) continue;
                if (i.owner.destroyed) { invokes.Remove(i); continue; }
                invokes.Remove(i);
                if (!Call(i.owner, i.method)) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
            }
        }
    }
}

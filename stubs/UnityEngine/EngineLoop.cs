// The engine stand-in's own frame loop (no Unity counterpart) and a stand-in for Unity's Time (UnityEngine).
// A frame runs: posted actions, Start, Update, Invoke/coroutines, LateUpdate, Tick (tweens), then destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        sealed class InvokeEntry
        {
            internal MonoBehaviour owner;
            internal string method;
            internal double due;
            internal float rate;
        }

        static readonly object postLock = new object();
        static List<Action> posted = new List<Action>();
        static readonly List<Component> behaviours = new List<Component>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        // Advanced once a frame after LateUpdate with the frame's delta time (tweens and other libraries).
        public static event Action<float> Tick;

        /// <summary>
        /// Unlike Unity's player loop, a frame here sends no FixedUpdate message. Its time comes
        /// only from the dt argument, so Time advances only when the host calls this.
        /// </summary>
        public static void Frame(float dt)
        {
            Time.Advance(dt);
            List<Action> actions;
            lock (postLock)
            {
                actions = posted;
                posted = new List<Action>();
            }
            foreach (Action a in actions)
            {
                Guard(a);
            }
            behaviours.RemoveAll(c => c.destroyed);
            Component[] now = behaviours.ToArray();
            foreach (Component c in now)
            {
                if (!c.started && c.onEnabled && !c.destroyed)
                {
                    c.started = true;
                    c.Send("Start");
                }
            }
            foreach (Component c in now)
            {
                if (c.started && c.onEnabled && !c.destroyed)
                {
                    c.Send("Update");
                }
            }
            RunInvokes();
            RunRoutines();
            foreach (Component c in now)
            {
                if (c.started && c.onEnabled && !c.destroyed)
                {
                    c.Send("LateUpdate");
                }
            }
            Tick?.Invoke(dt);
            Object[] doomed = toDestroy.ToArray();
            toDestroy.Clear();
            foreach (Object o in doomed)
            {
                Object.DestroyNow(o);
            }
        }

        // Thread-safe: the action runs at the start of the next frame.
        public static void Post(Action action)
        {
            lock (postLock)
            {
                posted.Add(action);
            }
        }

        // OnApplicationPause/Focus/Quit and the like, to every live behaviour active in the hierarchy.
        public static void SendApplicationMessage(string name, params object[] args)
        {
            foreach (GameObject go in GameObject.AllLive)
            {
                if (!go.IsLiveActive)
                {
                    continue;
                }
                foreach (Component c in go.components.ToArray())
                {
                    c.Send(name, args);
                }
            }
        }

        // Destroys every object and clears the loop's state and the clock, for a fresh scene.
        public static void Reset()
        {
            foreach (GameObject go in GameObject.AllLive)
            {
                if (go.transform.parent == null)
                {
                    Object.DestroyNow(go);
                }
            }
            lock (postLock)
            {
                posted.Clear();
            }
            behaviours.Clear();
            routines.Clear();
            invokes.Clear();
            toDestroy.Clear();
            Time.Reset();
            Input.Reset();
            Random.Reset();
            Resources.ClearCache();
            PlayerPrefs.ClearCache();
        }

        internal static void DestroyLater(Object obj)
        {
            if (!Object.IsNull(obj) && !toDestroy.Contains(obj))
            {
                toDestroy.Add(obj);
            }
        }

        internal static void Register(Component c)
        {
            Type t = c.GetType();
            if (FindMethod(t, "Start") != null || FindMethod(t, "Update") != null || FindMethod(t, "LateUpdate") != null)
            {
                behaviours.Add(c);
            }
        }

        // A method by name, public or not, declared on the type or a base class (the first found).
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m))
            {
                return m;
            }
            for (Type t = type; t != null && m == null; t = t.BaseType)
            {
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (mi.Name == name)
                    {
                        m = mi;
                        break;
                    }
                }
            }
            methods[(type, name)] = m;
            return m;
        }

        // Calls the message if the component has it; an exception is logged, as Unity does.
        internal static bool Send(Component c, string name, object[] args)
        {
            MethodInfo m = FindMethod(c.GetType(), name);
            if (m == null)
            {
                return false;
            }
            int n = m.GetParameters().Length;
            object[] pass = n == 0 ? null : args != null && args.Length == n ? args : new object[n];
            try
            {
                object r = m.Invoke(c, pass);
                if (r is IEnumerator e && name == "Start" && c is MonoBehaviour mb)
                {
                    mb.StartCoroutine(e);
                }
            }
            catch (TargetInvocationException ex)
            {
                Debug.LogException(ex.InnerException ?? ex);
            }
            return true;
        }

        static void Guard(Action a)
        {
            try
            {
                a();
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
        }

        internal static void StartRoutine(Coroutine co)
        {
            routines.Add(co);
            Step(co);
        }

        internal static void StopRoutines(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine co in routines)
            {
                if (co.owner == (object)owner && (methodName == null || co.methodName == methodName))
                {
                    co.done = true;
                }
            }
        }

        internal static void StopAll(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                StopRoutines(mb, null);
                CancelInvokes(mb);
            }
        }

        static void RunRoutines()
        {
            foreach (Coroutine co in routines.ToArray())
            {
                if (co.owner.destroyed || !co.owner.gameObject.IsLiveActive)
                {
                    co.done = true;
                }
                if (!co.done && Time.frameCount >= co.waitFrame && Time.now + 1e-6 >= co.waitUntil && (co.waitFor == null || co.waitFor.done))
                {
                    co.waitFor = null;
                    Step(co);
                }
            }
            routines.RemoveAll(co => co.done);
        }

        // Runs the coroutine to its next yield; nested enumerators run inside it, yielded coroutines are waited for.
        static void Step(Coroutine co)
        {
            while (!co.done)
            {
                if (co.stack.Count == 0)
                {
                    co.done = true;
                    foreach (Coroutine waiting in routines.ToArray())
                    {
                        if (waiting.waitFor == co && !waiting.done)
                        {
                            waiting.waitFor = null;
                            Step(waiting);
                        }
                    }
                    return;
                }
                IEnumerator top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception ex)
                {
                    co.done = true;
                    Debug.LogException(ex);
                    return;
                }
                if (!moved)
                {
                    co.stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator inner)
                {
                    co.stack.Push(inner);
                    continue;
                }
                // Every yielded value other than an IEnumerator, a WaitForSeconds or a Coroutine
                // only waits one frame here. That includes null and any other yield instruction.
                // In Unity, by contrast, WaitForEndOfFrame resumes later in the same frame.
                co.waitFrame = Time.frameCount + 1;
                co.waitUntil = y is WaitForSeconds w ? Time.now + w.seconds : 0;
                co.waitFor = y as Coroutine;
                return;
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
        {
            invokes.Add(new InvokeEntry { owner = owner, method = method, due = Time.now + time, rate = rate });
        }

        internal static void CancelInvokes(MonoBehaviour owner)
        {
            invokes.RemoveAll(e => e.owner == (object)owner);
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry e in invokes.ToArray())
            {
                while (invokes.Contains(e) && Time.now + 1e-6 >= e.due)
                {
                    if (e.owner.destroyed)
                    {
                        invokes.Remove(e);
                        break;
                    }
                    if (e.rate > 0f)
                    {
                        e.due += e.rate;
                    }
                    else
                    {
                        invokes.Remove(e);
                    }
                    if (!e.owner.Send(e.method))
                    {
                        Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called.");
                    }
                }
            }
        }
    }

    public static class Time
    {
        internal static double now;
        /// <summary>
        /// frameCount is internal here, while Unity's Time.frameCount is public; it starts at 0 and
        /// counts calls to Frame.
        /// </summary>
        internal static int frameCount;

        /// <summary>
        /// Time.time is internal here, while Unity's is public. It casts the simulated clock to
        /// float rather than reading engine time.
        /// </summary>
        internal static float time
        {
            get { return (float)now; }
        }

        public static float deltaTime { get; private set; }

        public static float fixedDeltaTime { get; set; } = 0.02f;

        /// <summary>
        /// Unity's realtimeSinceStartup is real elapsed time. Here it returns the same simulated
        /// clock as time, so it stands still between frames and is reset to 0 by EngineLoop.Reset.
        /// </summary>
        public static float realtimeSinceStartup
        {
            get { return (float)now; }
        }

        internal static void Advance(float dt)
        {
            now += dt;
            deltaTime = dt;
            frameCount++;
        }

        internal static void Reset()
        {
            now = 0;
            deltaTime = 0f;
            frameCount = 0;
        }
    }
}

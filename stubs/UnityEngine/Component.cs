// Stand-in for Unity's Component, Behaviour, MonoBehaviour, Coroutine and WaitForSeconds (UnityEngine):
// messages by reflection, enabled state, coroutines and Invoke driven by EngineLoop.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal bool awoken;
        internal bool onEnabled;
        internal bool started;

        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return gameObject.GetComponentsInChildren<T>();
        }

        internal virtual bool EnabledSelf
        {
            get { return true; }
        }

        // Awake once, then OnEnable if enabled; only while the object is live and active in the hierarchy.
        internal void Activate()
        {
            if (!gameObject.IsLiveActive || destroyed)
            {
                return;
            }
            if (!awoken)
            {
                awoken = true;
                Send("Awake");
            }
            if (EnabledSelf && !onEnabled && gameObject.IsLiveActive && !destroyed)
            {
                onEnabled = true;
                Send("OnEnable");
            }
        }

        internal void Deactivate(bool stopRoutines)
        {
            if (onEnabled)
            {
                onEnabled = false;
                Send("OnDisable");
            }
            if (stopRoutines)
            {
                EngineLoop.StopAll(this);
            }
        }

        internal bool Send(string message, params object[] args)
        {
            return EngineLoop.Send(this, message, args);
        }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value)
                {
                    return;
                }
                _enabled = value;
                if (value)
                {
                    Activate();
                }
                else
                {
                    Deactivate(false);
                }
            }
        }

        internal override bool EnabledSelf
        {
            get { return _enabled; }
        }

        internal void SetEnabledSilently(bool value)
        {
            _enabled = value;
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Begin(routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = EngineLoop.FindMethod(GetType(), methodName);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            object[] args = m.GetParameters().Length == 0 ? null : new[] { value };
            return Begin((IEnumerator)m.Invoke(this, args), methodName);
        }

        Coroutine Begin(IEnumerator routine, string methodName)
        {
            if (!gameObject.IsLiveActive)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, methodName);
            co.stack.Push(routine);
            EngineLoop.StartRoutine(co);
            return co;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.done = true;
            }
        }

        public void StopCoroutine(string methodName)
        {
            EngineLoop.StopRoutines(this, methodName);
        }

        public void StopAllCoroutines()
        {
            EngineLoop.StopRoutines(this, null);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            EngineLoop.AddInvoke(this, methodName, time, repeatRate);
        }

        public void CancelInvoke()
        {
            EngineLoop.CancelInvokes(this);
        }
    }

    // A running coroutine: a stack of nested enumerators and what the top one waits for.
    public sealed class Coroutine
    {
        /// <summary>
        /// Unity's Coroutine derives from YieldInstruction; this one has no base type, and
        /// EngineLoop drives it through the stack and wait fields below rather than the engine.
        /// </summary>
        internal readonly MonoBehaviour owner;
        internal readonly string methodName;
        internal readonly System.Collections.Generic.Stack<IEnumerator> stack = new System.Collections.Generic.Stack<IEnumerator>();
        internal bool done;
        internal int waitFrame;
        internal double waitUntil;
        internal Coroutine waitFor;

        internal Coroutine(MonoBehaviour owner, string methodName)
        {
            this.owner = owner;
            this.methodName = methodName;
        }
    }

    /// <summary>
    /// Unlike Unity's WaitForSeconds, this class does not derive from YieldInstruction; EngineLoop
    /// reads seconds and measures them against its simulated clock.
    /// </summary>
    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}

// Stand-in for Unity's UnityEvent family (UnityEngine.Events): an event calls its persistent calls (the
// editor wiring, from a prefab: {"calls":[{"target":{"ref":"path"},"method":"Name"}]}) and then the
// listeners added in code, in the order they were added.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    // A call set up in the editor: a method by name on the first component of the target object that has it.
    [Serializable]
    internal class PersistentCall
    {
        public GameObject target;
        public string method;

        internal void Invoke(object[] args)
        {
            if (target == null)
            {
                return;
            }
            foreach (Component c in target.components.ToArray())
            {
                if (c.destroyed)
                {
                    continue;
                }
                foreach (MethodInfo m in c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    ParameterInfo[] ps = m.GetParameters();
                    if (m.Name == method && (ps.Length == 0 || (ps.Length == args.Length && ps[0].ParameterType.IsInstanceOfType(args[0]))))
                    {
                        m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, ps.Length == 0 ? null : args, null);
                        return;
                    }
                }
            }
            Debug.LogError("UnityEvent: no method " + method + " on " + target);
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField]
        private List<PersistentCall> calls = new List<PersistentCall>();
        [NonSerialized]
        private List<Delegate> m_Listeners;

        internal List<Delegate> Listeners
        {
            get
            {
                if (m_Listeners == null)
                {
                    m_Listeners = new List<Delegate>();
                }
                return m_Listeners;
            }
        }

        public void RemoveAllListeners()
        {
            Listeners.Clear();
        }

        internal void InvokePersistent(object[] args)
        {
            if (calls == null)
            {
                return;
            }
            foreach (PersistentCall call in calls.ToArray())
            {
                call.Invoke(args);
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            Listeners.Add(call);
        }

        public void Invoke()
        {
            InvokePersistent(new object[0]);
            foreach (UnityAction listener in Listeners.ToArray())
            {
                listener();
            }
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            Listeners.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
            foreach (UnityAction<T0> listener in Listeners.ToArray())
            {
                listener(arg0);
            }
        }
    }
}

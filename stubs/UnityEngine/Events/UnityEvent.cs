// Stand-in for Unity's UnityEvent family (UnityEngine.Events): an event calls its persistent calls (the
// editor wiring, from a prefab: {"calls":[{"target":{"ref":"path"},"method":"Name","arg":"1"}]}) and then the
// listeners added in code, in the order they were added.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    // A call set up in the editor: a method by name on the target object or the first of its components that has
    // it, with the event's argument, or with the one fixed argument the editor gave (arg, or objectArg).
    [Serializable]
    internal class PersistentCall
    {
        public GameObject target;
        public string method;
        public string arg;
        public Object objectArg;

        internal void Invoke(object[] args)
        {
            if (target == null)
            {
                return;
            }
            var receivers = new List<object> { target };
            receivers.AddRange(target.components.FindAll(c => !c.destroyed));
            // Unlike Unity, whose persistent call targets one exact object chosen in the editor,
            // this stub tries the GameObject and then each live component in list order, and calls
            // the first method with the right name and a fitting argument.
            foreach (object c in receivers)
            {
                foreach (MethodInfo m in c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    ParameterInfo[] ps = m.GetParameters();
                    if (m.Name != method || ps.Length > 1)
                    {
                        continue;
                    }
                    object[] given = args;
                    if (objectArg != null)
                    {
                        given = new object[] { objectArg is GameObject go && typeof(Component).IsAssignableFrom(ps[0].ParameterType) ? go.GetComponent(ps[0].ParameterType) : objectArg };
                    }
                    else if (arg != null && ps.Length == 1)
                    {
                        given = new object[] { ps[0].ParameterType.IsEnum ? Enum.Parse(ps[0].ParameterType, arg) : Convert.ChangeType(arg, ps[0].ParameterType, System.Globalization.CultureInfo.InvariantCulture) };
                    }
                    if (ps.Length == 0 || (given.Length == 1 && ps[0].ParameterType.IsInstanceOfType(given[0])))
                    {
                        m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, ps.Length == 0 ? null : given, null);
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

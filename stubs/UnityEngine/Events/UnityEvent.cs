// Stand-in for UnityEngine.Events' UnityAction, UnityEvent and UnityEvent<T0> (Unity engine, not available here): code-added listeners are runtime-only; persistent ones (the Inspector's, added here by the host) are target + method name, which Instantiate copies.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        // One Inspector entry: method methodName on target, with no argument or with a fixed one.
        [Serializable]
        private class PersistentCall
        {
            public Object target;
            public string methodName;
            public bool hasArgument;
            public Object objectArgument;
            public string argument;
        }

        [SerializeField] private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        // As an Inspector entry: call must be a method of a UnityEngine.Object (not a lambda); Instantiate keeps it.
        public void AddPersistentListener(UnityAction call)
        {
            AddPersistent(call, false, null);
        }

        // As an Inspector entry with a fixed argument (string, number, bool or UnityEngine.Object).
        public void AddPersistentListener<T>(UnityAction<T> call, T argument)
        {
            AddPersistent(call, true, argument);
        }

        private void AddPersistent(Delegate call, bool hasArgument, object argument)
        {
            Object target = call.Target as Object;
            if (ReferenceEquals(target, null))
                throw new ArgumentException("A persistent listener must be a method of a UnityEngine.Object: " + call.Method.Name);
            PersistentCall pc = new PersistentCall();
            pc.target = target;
            pc.methodName = call.Method.Name;
            pc.hasArgument = hasArgument;
            pc.objectArgument = argument as Object;
            if (argument != null && ReferenceEquals(pc.objectArgument, null))
                pc.argument = Convert.ToString(argument, CultureInfo.InvariantCulture);
            m_PersistentCalls.Add(pc);
        }

        // Persistent calls run before the runtime ones, as in Unity; a destroyed target is skipped.
        protected void InvokePersistent()
        {
            foreach (PersistentCall pc in m_PersistentCalls.ToArray())
            {
                if (pc.target == null)
                    continue;
                foreach (MethodInfo m in pc.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    ParameterInfo[] ps = m.GetParameters();
                    if (m.Name != pc.methodName || ps.Length != (pc.hasArgument ? 1 : 0))
                        continue;
                    object[] args = null;
                    if (pc.hasArgument)
                    {
                        Type t = ps[0].ParameterType;
                        object arg = null;
                        if (!ReferenceEquals(pc.objectArgument, null))
                        {
                            if (!t.IsInstanceOfType(pc.objectArgument))
                                continue;
                            arg = pc.objectArgument;
                        }
                        else if (pc.argument != null)
                        {
                            if (t != typeof(string) && !t.IsPrimitive)
                                continue;
                            arg = Convert.ChangeType(pc.argument, t, CultureInfo.InvariantCulture);
                        }
                        args = new object[] { arg };
                    }
                    m.Invoke(pc.target, BindingFlags.DoNotWrapExceptions, null, args, null);
                    break;
                }
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        // Runtime listeners: a delegate, which Instantiate does not copy.
        [NonSerialized] private UnityAction m_Calls;

        public void AddListener(UnityAction call)
        {
            m_Calls += call;
        }

        public void RemoveListener(UnityAction call)
        {
            m_Calls -= call;
        }

        public void Invoke()
        {
            UnityAction calls = m_Calls;
            InvokePersistent();
            if (calls != null)
                calls();
        }
    }

    // Runs the persistent calls (this stand-in passes no event value on to them).
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void Invoke(T0 arg0)
        {
            InvokePersistent();
        }
    }
}

// Stand-in for UnityEngine.Events (UnityEvent, UnityAction) of the Unity engine.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>Listeners added in code plus persistent calls (target + public method name [+ argument]) as a prefab wires them.</summary>
    public abstract class UnityEventBase
    {
        class PersistentCall
        {
            public Object target;
            public string methodName;
            public object argument;
        }

        readonly List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        protected readonly List<Delegate> m_Calls = new List<Delegate>();

        public void AddPersistentListener(Object target, string methodName, object argument)
        {
            m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument });
        }

        /// <summary>A copy of the persistent calls with their targets remapped (code listeners are not copied), as Instantiate does.</summary>
        public virtual UnityEventBase CloneFor(Func<Object, Object> remap)
        {
            var clone = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (var c in m_PersistentCalls)
                clone.m_PersistentCalls.Add(new PersistentCall { target = remap != null && c.target != null ? remap(c.target) : c.target, methodName = c.methodName, argument = remap != null && c.argument is Object o ? remap(o) : c.argument });
            return clone;
        }

        protected void AddCall(Delegate call) => m_Calls.Add(call);

        protected void InvokePersistent(object[] args)
        {
            foreach (var call in m_PersistentCalls.ToArray())
            {
                if (call.target == null || string.IsNullOrEmpty(call.methodName))
                    continue;
                if (!Find(call, args, out object owner, out MethodInfo method, out object[] callArgs))
                {
                    Debug.LogWarning("UnityEvent: no public method " + call.methodName + " on " + call.target.name);
                    continue;
                }
                method.Invoke(owner, BindingFlags.DoNotWrapExceptions, null, callArgs, null);
            }
        }

        /// <summary>
        /// The method is found by name at every call, taking the first overload that fits, and a
        /// GameObject target also has its components searched; Unity binds each persistent call to
        /// one stored target and method signature.
        /// </summary>
        static bool Find(PersistentCall call, object[] args, out object owner, out MethodInfo method, out object[] callArgs)
        {
            var owners = new List<object> { call.target };
            if (call.target is GameObject go)
                owners.AddRange(go.GetComponents<Component>());
            // pass 0: with the given argument, or the event's own arguments (dynamic call); pass 1: no arguments
            for (int pass = 0; pass < 2; pass++)
            {
                foreach (var o in owners)
                {
                    if (o == null)
                        continue;
                    foreach (var m in o.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
                    {
                        if (m.Name != call.methodName)
                            continue;
                        var ps = m.GetParameters();
                        owner = o;
                        method = m;
                        if (pass == 0 && call.argument != null)
                        {
                            if (ps.Length == 1 && TryConvert(call.argument, ps[0].ParameterType, out object v))
                            {
                                callArgs = new[] { v };
                                return true;
                            }
                        }
                        else if (pass == 0)
                        {
                            if (args.Length > 0 && ps.Length == args.Length && Fits(ps, args))
                            {
                                callArgs = args;
                                return true;
                            }
                        }
                        else if (ps.Length == 0)
                        {
                            callArgs = Array.Empty<object>();
                            return true;
                        }
                    }
                }
            }
            owner = null;
            method = null;
            callArgs = null;
            return false;
        }

        static bool Fits(ParameterInfo[] ps, object[] args)
        {
            for (int i = 0; i < ps.Length; i++)
                if (args[i] == null ? ps[i].ParameterType.IsValueType : !ps[i].ParameterType.IsInstanceOfType(args[i]))
                    return false;
            return true;
        }

        static bool TryConvert(object a, Type t, out object v)
        {
            v = a;
            if (t.IsInstanceOfType(a))
                return true;
            try
            {
                if (t.IsEnum)
                    v = a is string s ? Enum.Parse(t, s, true) : Enum.ToObject(t, Convert.ToInt32(a, CultureInfo.InvariantCulture));
                else if (a is IConvertible && typeof(IConvertible).IsAssignableFrom(t))
                    v = Convert.ChangeType(a, t, CultureInfo.InvariantCulture);
                else
                    return false;
                return true;
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException || e is ArgumentException)
            {
                return false;
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        /// <summary>
        /// Only persistent calls run here, as this class has no AddListener or RemoveListener;
        /// Unity's UnityEvent also invokes listeners added in code.
        /// </summary>
        public void Invoke()
        {
            InvokePersistent(Array.Empty<object>());
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => AddCall(call);

        public void Invoke(T0 arg0)
        {
            // Code listeners run before persistent calls here; Unity invokes the persistent calls
            // first.
            foreach (var d in m_Calls.ToArray())
                ((UnityAction<T0>)d)(arg0);
            InvokePersistent(new object[] { arg0 });
        }
    }
}

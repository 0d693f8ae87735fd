// Stand-in for the Unity engine: UnityEvent, its persistent (inspector) calls and UnityAction delegates.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    // A call wired in a view: target, method name and an optional stored argument (mode says which field holds it).
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string method;
        public int mode; // 0 none, 1 Object, 2 int, 3 float, 4 string, 5 bool
        public Object objectArg;
        public int intArg;
        public float floatArg;
        public string stringArg;
        public bool boolArg;

        public object Arg => mode switch { 1 => objectArg, 2 => intArg, 3 => floatArg, 4 => stringArg, 5 => boolArg, _ => null };
    }

    public abstract class UnityEventBase
    {
        [SerializeField] private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        [NonSerialized] private List<Delegate> m_Calls = new List<Delegate>();

        public void AddPersistentListener(Object target, string methodName, object argument)
        {
            var c = new PersistentCall { target = target, method = methodName };
            if (argument is Object o) { c.mode = 1; c.objectArg = o; }
            else if (argument is IConvertible v)
                switch (v.GetTypeCode())
                {
                    case TypeCode.Boolean: c.mode = 5; c.boolArg = v.ToBoolean(null); break;
                    case TypeCode.String: case TypeCode.Char: c.mode = 4; c.stringArg = v.ToString(null); break;
                    case TypeCode.Single: case TypeCode.Double: case TypeCode.Decimal: c.mode = 3; c.floatArg = v.ToSingle(null); break;
                    case TypeCode.Empty: case TypeCode.DBNull: break;
                    default: c.mode = 2; c.intArg = v.ToInt32(null); break;
                }
            else if (argument != null) { c.mode = 4; c.stringArg = argument.ToString(); }
            (m_PersistentCalls ??= new List<PersistentCall>()).Add(c);
        }

        public void RemoveAllListeners() => m_Calls?.Clear();
        protected void AddCall(Delegate d) { if (d != null) (m_Calls ??= new List<Delegate>()).Add(d); }

        // Persistent calls first, then runtime listeners (a snapshot, so listeners may change the lists).
        protected void InvokeAll(object[] args, Action<Delegate> run)
        {
            if (m_PersistentCalls != null)
                foreach (var c in m_PersistentCalls.ToArray())
                    if (c.target != null && !string.IsNullOrEmpty(c.method)) RunPersistent(c, args);
            if (m_Calls != null)
                foreach (var d in m_Calls.ToArray()) run(d);
        }

        // Method by name, 0 or 1 parameter: the stored argument, else the event's value, else none/default.
        static void RunPersistent(PersistentCall c, object[] args)
        {
            bool has = c.mode != 0 || args.Length == 1;
            object val = c.mode != 0 ? c.Arg : args.Length == 1 ? args[0] : null;
            MethodInfo fit = null, zero = null, any = null;
            for (var t = c.target.GetType(); t != null; t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != c.method) continue;
                    var ps = m.GetParameters();
                    if (ps.Length == 0) zero ??= m;
                    else if (ps.Length == 1) { any ??= m; if (fit == null && has && Fits(ps[0].ParameterType, val)) fit = m; }
                }
            var use = fit ?? (c.mode != 0 ? any ?? zero : zero ?? any);
            if (use == null) { Debug.LogError("UnityEvent: no method " + c.method + " on " + c.target); return; }
            var pars = use.GetParameters();
            try { use.Invoke(c.target, pars.Length == 0 ? null : new[] { Coerce(pars[0].ParameterType, val) }); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }

        static bool Fits(Type p, object v) => v == null ? !p.IsValueType : p.IsInstanceOfType(v);

        static object Coerce(Type p, object v)
        {
            if (v == null || p.IsInstanceOfType(v))
                return v == null && p.IsValueType ? Activator.CreateInstance(p) : v;
            if (v is GameObject go && typeof(Component).IsAssignableFrom(p)) return go.GetComponent(p);
            if (v is Component co && p == typeof(GameObject)) return co.gameObject;
            if (p.IsEnum) return v is string s ? Enum.Parse(p, s) : Enum.ToObject(p, System.Convert.ToInt32(v));
            try { return System.Convert.ChangeType(v, p, System.Globalization.CultureInfo.InvariantCulture); }
            catch (Exception) { return p.IsValueType ? Activator.CreateInstance(p) : null; }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        /// <summary>
        /// Unlike Unity's UnityEvent, this one has no RemoveListener, so a listener leaves only
        /// through RemoveAllListeners.
        /// </summary>
        public void AddListener(UnityAction call) => AddCall(call);
        public void Invoke() => InvokeAll(Array.Empty<object>(), d => ((UnityAction)d)());
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        /// <summary>
        /// Unlike Unity's UnityEvent&lt;T0&gt;, this class offers no AddListener or RemoveListener,
        /// so code outside it can attach only persistent calls.
        /// </summary>
        public void Invoke(T0 arg0) => InvokeAll(new object[] { arg0 }, d => ((UnityAction<T0>)d)(arg0));
    }
}

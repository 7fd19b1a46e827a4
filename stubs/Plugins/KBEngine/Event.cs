// Stand-in of the KBEngine client plug-in: Event (in-events to the plug-in, out-events to the scripts)
namespace KBEngine
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Reflection;

    public class Event
    {
        class Pair
        {
            public object obj;
            public string method;
        }

        static Dictionary<string, List<Pair>> outs = new Dictionary<string, List<Pair>>();
        static Dictionary<string, List<Pair>> ins = new Dictionary<string, List<Pair>>();

        static void register(Dictionary<string, List<Pair>> map, string eventname, object obj, string funcname)
        {
            List<Pair> lst;
            if (!map.TryGetValue(eventname, out lst))
                map[eventname] = lst = new List<Pair>();
            if (!lst.Exists(p => p.obj == obj && p.method == funcname))
                lst.Add(new Pair { obj = obj, method = funcname });
        }

        static void deregister(Dictionary<string, List<Pair>> map, object obj)
        {
            foreach (List<Pair> lst in map.Values)
                lst.RemoveAll(p => p.obj == obj);
        }

        static void fire(Dictionary<string, List<Pair>> map, string eventname, object[] args)
        {
            List<Pair> lst;
            if (!map.TryGetValue(eventname, out lst))
                return;
            // Handlers run at once inside fireOut or fireIn, on the caller's thread, unlike the
            // KBEngine plug-in, which queues fired events and runs them only when it next
            // processes its event queue.
            foreach (Pair p in lst.ToArray())
                invoke(p.obj, p.method, args ?? new object[0]);
        }

        public static void registerOut(string eventname, object obj, string funcname) { register(outs, eventname, obj, funcname); }
        public static void registerIn(string eventname, object obj, string funcname) { register(ins, eventname, obj, funcname); }
        public static void deregisterOut(object obj) { deregister(outs, obj); }
        public static void deregisterIn(object obj) { deregister(ins, obj); }
        public static void fireOut(string eventname, params object[] args) { fire(outs, eventname, args); }
        public static void fireIn(string eventname, params object[] args) { fire(ins, eventname, args); }

        // Calls obj.name(args) with each argument converted to the parameter's type; errors are logged, as the plug-in does.
        internal static object invoke(object obj, string name, object[] args)
        {
            MethodInfo m = null;
            foreach (MethodInfo c in obj.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (c.Name == name && (m == null || c.GetParameters().Length == args.Length))
                    m = c;
            if (m == null)
            {
                Dbg.ERROR_MSG("Event: " + obj.GetType().Name + " has no method " + name);
                return null;
            }
            ParameterInfo[] ps = m.GetParameters();
            object[] a = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++)
                a[i] = i < args.Length ? convert(args[i], ps[i].ParameterType) : ps[i].DefaultValue;
            try
            {
                return m.Invoke(obj, a);
            }
            catch (TargetInvocationException e)
            {
                Dbg.ERROR_MSG("Event: " + obj.GetType().Name + "." + name + ": " + e.InnerException);
                return null;
            }
        }

        internal static object convert(object v, Type t)
        {
            if (v == null || t.IsInstanceOfType(v))
                return v;
            if (t.IsEnum)
                return Enum.ToObject(t, Convert.ChangeType(v, Enum.GetUnderlyingType(t), CultureInfo.InvariantCulture));
            if (v is IConvertible && typeof(IConvertible).IsAssignableFrom(t))
                return Convert.ChangeType(v, t, CultureInfo.InvariantCulture);
            return v;
        }
    }
}

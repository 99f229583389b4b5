// Part of the UnityEngine stand-in (no Unity counterpart class): finds script message methods (Awake, Update,
// OnTriggerEnter(Collider), GotHitBy(string)...) by name with reflection, cached per type, and delivers them
// for the engine and for SendMessage / SendMessageUpwards / BroadcastMessage.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace StandIn
{
    internal static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

        // Public and non-public instance methods with that name declared in the script's classes (below
        // MonoBehaviour), most derived first.
        internal static MethodInfo[] Named(Type type, string name)
        {
            MethodInfo[] found;
            if (cache.TryGetValue((type, name), out found)) return found;
            var list = new List<MethodInfo>();
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(flags))
                    if (m.Name == name && !m.IsGenericMethodDefinition && !m.IsAbstract) list.Add(m);
            found = list.ToArray();
            cache[(type, name)] = found;
            return found;
        }

        static readonly Dictionary<(Type, string, int), MethodInfo> byCount = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo Find(Type type, string name, int parameterCount)
        {
            MethodInfo found;
            if (byCount.TryGetValue((type, name, parameterCount), out found)) return found;
            foreach (MethodInfo m in Named(type, name))
                if (m.GetParameters().Length == parameterCount) { found = m; break; }
            byCount[(type, name, parameterCount)] = found;
            return found;
        }

        // Calls a method; an exception is logged as an error line. An IEnumerator result runs as a coroutine.
        internal static object Invoke(MonoBehaviour target, MethodInfo m, object[] args, string name)
        {
            try
            {
                object r = m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
                IEnumerator routine = r as IEnumerator;
                if (routine != null) Engine.StartCoroutine(target, routine, name);
                return r;
            }
            catch (Exception ex)
            {
                Engine.LogException(ex, target, name);
                return null;
            }
        }

        // An engine callback without parameters (Awake, Start, Update, OnGUI...), when the script declares it.
        internal static bool Call(MonoBehaviour target, string name)
        {
            MethodInfo m = Find(target.GetType(), name, 0);
            if (m == null) return false;
            Invoke(target, m, null, name);
            return true;
        }

        // One receiver: a one-parameter method that accepts the value, else one without parameters (it
        // ignores the value); with no value given, a one-parameter method gets its type's default.
        internal static bool CallWith(MonoBehaviour target, string name, object value, bool hasValue)
        {
            MethodInfo[] ms = Named(target.GetType(), name);
            if (ms.Length == 0) return false;
            if (hasValue)
                foreach (MethodInfo m in ms)
                {
                    ParameterInfo[] ps = m.GetParameters();
                    object arg;
                    if (ps.Length == 1 && Accepts(ps[0].ParameterType, value, out arg))
                    {
                        Invoke(target, m, new[] { arg }, name);
                        return true;
                    }
                }
            foreach (MethodInfo m in ms)
                if (m.GetParameters().Length == 0)
                {
                    Invoke(target, m, null, name);
                    return true;
                }
            if (!hasValue)
                foreach (MethodInfo m in ms)
                {
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 1)
                    {
                        Type pt = ps[0].ParameterType;
                        Invoke(target, m, new[] { pt.IsValueType ? Activator.CreateInstance(pt) : null }, name);
                        return true;
                    }
                }
            return false;
        }

        static bool Accepts(Type pt, object value, out object arg)
        {
            arg = value;
            if (value == null) return !pt.IsValueType || Nullable.GetUnderlyingType(pt) != null;
            if (pt.IsInstanceOfType(value)) return true;
            if (value is IConvertible && (pt.IsPrimitive || pt == typeof(string)))
            {
                try { arg = Convert.ChangeType(value, pt); return true; }
                catch (Exception) { return false; }
            }
            return false;
        }

        static int Deliver(GameObject go, string name, object value, bool hasValue)
        {
            int receivers = 0;
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if ((object)mb != null && !mb.destroyed && CallWith(mb, name, value, hasValue)) receivers++;
            }
            return receivers;
        }

        static void NoReceiver(int receivers, string name, SendMessageOptions options)
        {
            // Unity reports a missing receiver as an error in its log, while this stub writes an
            // ordinary log line that begins with "Error:".
            if (receivers == 0 && options == SendMessageOptions.RequireReceiver)
                Engine.Write("Error: SendMessage " + name + " has no receiver!");
        }

        // Messages are not sent to inactive objects.
        internal static void Send(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
        {
            if (!go.activeInHierarchy) return;
            NoReceiver(Deliver(go, name, value, hasValue), name, options);
        }

        internal static void SendUpwards(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
        {
            int receivers = 0;
            for (Transform t = go.transform; (object)t != null; t = t.parentTransform)
                if (t.gameObject.activeInHierarchy) receivers += Deliver(t.gameObject, name, value, hasValue);
            NoReceiver(receivers, name, options);
        }

        internal static void Broadcast(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
        {
            var all = new List<GameObject>();
            go.Collect(all);
            int receivers = 0;
            foreach (GameObject g in all)
                if (g.activeInHierarchy) receivers += Deliver(g, name, value, hasValue);
            NoReceiver(receivers, name, options);
        }
    }
}

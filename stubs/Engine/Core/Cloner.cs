// Part of the UnityEngine stand-in (no Unity counterpart class): what Object.Instantiate does. It clones a
// whole hierarchy, named "Name(Clone)" at the root, with fresh component instances (constructors and field
// initialisers run). Scripts get their public and [SerializeField] fields copied, engine components every
// field of their own classes; references into the original hierarchy are pointed at the clone, and arrays,
// List<> and Dictionary<,> are copied into new containers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UObject = UnityEngine.Object;

namespace StandIn
{
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static UObject Instantiate(UObject original, Vector3 position, Quaternion rotation)
        {
            GameObject source = original as GameObject;
            if ((object)source == null && original is Component) source = ((Component)original).gameObject;
            if ((object)source == null)
            {
                UObject copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return copy;
            }

            var map = new Dictionary<UObject, UObject>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject clone;
            Engine.suspend++;
            try
            {
                clone = CloneTree(source, null, map, pairs);
                clone.name = source.name + "(Clone)";
                clone.transform.localPos = position;
                clone.transform.localRot = rotation;
                foreach (KeyValuePair<Component, Component> p in pairs) CopyFields(p.Key, p.Value, map);
            }
            finally
            {
                Engine.suspend--;
            }
            // While a scene builder is running, ActivateTree wakes nothing here. The clone's Awake
            // and OnEnable therefore wait until the builder returns, unlike Unity, where
            // Instantiate runs them before it returns.
            if (Engine.suspend == 0) Engine.ActivateTree(clone);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<UObject, UObject> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var g = new GameObject(src.name);
            g.tag = src.tag;
            g.activeSelfFlag = src.activeSelfFlag;
            map[src] = g;
            map[src.transform] = g.transform;
            Transform t = g.transform;
            if ((object)parent != null)
            {
                t.parentTransform = parent;
                parent.children.Add(t);
            }
            t.localPos = src.transform.localPos;
            t.localRot = src.transform.localRot;
            t.localScl = src.transform.localScl;
            foreach (Component c in src.components.ToArray())
            {
                if (c is Transform || c.destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                g.Attach(n);
                map[c] = n;
                pairs.Add(new KeyValuePair<Component, Component>(c, n));
            }
            foreach (Transform child in src.transform.children.ToArray())
                CloneTree(child.gameObject, t, map, pairs);
            return g;
        }

        static void CopyFields(Component src, Component dst, Dictionary<UObject, UObject> map)
        {
            Behaviour bs = src as Behaviour;
            if ((object)bs != null) ((Behaviour)dst).enabledFlag = bs.enabledFlag;
            if (src is MonoBehaviour)
            {
                for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(Fields))
                    {
                        if (f.IsLiteral || f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0) continue;
                        if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                        f.SetValue(dst, Map(f.GetValue(src), map));
                    }
            }
            else
            {
                for (Type t = src.GetType(); t != null && t != typeof(Component) && t != typeof(Behaviour); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(Fields))
                    {
                        if (f.IsLiteral) continue;
                        f.SetValue(dst, Map(f.GetValue(src), map));
                    }
            }
        }

        static object Map(object value, Dictionary<UObject, UObject> map)
        {
            if (value == null) return null;
            UObject o = value as UObject;
            if ((object)o != null)
            {
                UObject mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            Array a = value as Array;
            if (a != null)
            {
                if (a.Rank != 1) return a.Clone();
                Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(Map(a.GetValue(i), map), i);
                return n;
            }
            Type type = value.GetType();
            if (type.IsGenericType)
            {
                Type def = type.GetGenericTypeDefinition();
                if (def == typeof(List<>))
                {
                    var n = (IList)Activator.CreateInstance(type);
                    foreach (object x in (IList)value) n.Add(Map(x, map));
                    return n;
                }
                // A Dictionary field is copied into the clone here. Unity does not serialize
                // Dictionary, so in Unity the clone keeps whatever its field initialiser made.
                if (def == typeof(Dictionary<,>))
                {
                    var n = (IDictionary)Activator.CreateInstance(type);
                    foreach (DictionaryEntry e in (IDictionary)value) n[Map(e.Key, map)] = Map(e.Value, map);
                    return n;
                }
            }
            // Any other reference value, such as an instance of a [System.Serializable] class, is
            // shared between the original and the clone here, whereas Unity's Instantiate gives
            // the clone its own serialized copy.
            return value;
        }
    }
}

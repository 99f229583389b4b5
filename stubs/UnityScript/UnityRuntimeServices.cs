// Stand-in for Unity's UnityScript runtime class UnityScript.Lang.UnityRuntimeServices (late-bound
// member access emitted by the UnityScript compiler): real reflection over fields and properties,
// public or not; Invoke starts an IEnumerator result as a coroutine on a MonoBehaviour.
using System;
using System.Collections;
using System.Reflection;

namespace UnityScript.Lang
{
    /// <summary>
    /// Resolves members and methods by name at run time through reflection, searching the target's
    /// own type and then each base type, with public and non-public instance members. GetProperty
    /// and SetMember try a property before a field. Invoke takes the first method with the right
    /// name whose parameters accept the arguments after TryConvert, rethrows the called method's
    /// own exception, and hands an IEnumerator result to StartCoroutine when both scriptBaseType
    /// and the target are MonoBehaviours. PropagateValueTypeChanges writes each recorded change
    /// back through SetMember.
    /// </summary>
    public static class UnityRuntimeServices
    {
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public abstract class ValueTypeChange
        {
            public readonly object Target;
            public readonly object Value;
            protected ValueTypeChange(object target, object value) { Target = target; Value = value; }
            internal abstract void Propagate();
        }

        // target.member = value, written back after the value was changed through a copy.
        public class MemberValueTypeChange : ValueTypeChange
        {
            public readonly string Member;
            public MemberValueTypeChange(object target, string member, object value) : base(target, value) { Member = member; }
            internal override void Propagate() => SetMember(Target, Member, Value);
        }

        public static object GetProperty(object target, string name)
        {
            if (target == null) throw new NullReferenceException("Object reference not set to an instance of an object (reading " + name + ").");
            if (target is System.Array builtin && name == "length") return builtin.Length;
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                PropertyInfo p = t.GetProperty(name, Members);
                if (p != null && p.GetIndexParameters().Length == 0 && p.CanRead) return p.GetValue(target);
                FieldInfo f = t.GetField(name, Members);
                if (f != null) return f.GetValue(target);
            }
            throw new MissingMemberException(target.GetType().Name, name);
        }

        public static IEnumerator GetEnumerator(object obj)
        {
            if (obj == null) throw new NullReferenceException("Object reference not set to an instance of an object (iterating).");
            if (obj is IEnumerator e) return e;
            if (obj is IEnumerable en) return en.GetEnumerator();
            throw new ArgumentException("Cannot iterate over " + obj.GetType().Name);
        }

        // UnityScript writes a changed value-type loop variable back into the collection here; the
        // scripts only iterate over references, so there is nothing to write back.
        public static void Update(IEnumerator e, object newValue) { }

        public static object Invoke(object target, string name, object[] args, Type scriptBaseType)
        {
            if (target == null) throw new NullReferenceException("Object reference not set to an instance of an object (calling " + name + ").");
            args = args ?? new object[0];
            MethodInfo method = null;
            object[] converted = null;
            for (Type t = target.GetType(); t != null && method == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(Members))
                    if (m.Name == name && TryConvert(m.GetParameters(), args, out converted)) { method = m; break; }
            if (method == null) throw new MissingMethodException(target.GetType().Name, name);
            object result;
            try { result = method.Invoke(target, converted); }
            catch (TargetInvocationException ex) when (ex.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
            if (result is IEnumerator routine && scriptBaseType != null
                && typeof(UnityEngine.MonoBehaviour).IsAssignableFrom(scriptBaseType)
                && target is UnityEngine.MonoBehaviour behaviour)
                return behaviour.StartCoroutine(routine);
            return result;
        }

        public static void PropagateValueTypeChanges(ValueTypeChange[] changes)
        {
            if (changes == null) return;
            foreach (var c in changes) c?.Propagate();
        }

        // Sets a field or writable property; a read-only property (e.g. Component.rigidbody) already
        // holds the same reference, so there is nothing to set.
        static void SetMember(object target, string name, object value)
        {
            if (target == null) return;
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                PropertyInfo p = t.GetProperty(name, Members);
                if (p != null && p.GetIndexParameters().Length == 0)
                {
                    if (p.CanWrite) p.SetValue(target, Coerce(value, p.PropertyType));
                    return;
                }
                FieldInfo f = t.GetField(name, Members);
                if (f != null)
                {
                    if (!f.IsInitOnly) f.SetValue(target, Coerce(value, f.FieldType));
                    return;
                }
            }
            throw new MissingMemberException(target.GetType().Name, name);
        }

        static bool TryConvert(ParameterInfo[] ps, object[] args, out object[] converted)
        {
            converted = null;
            if (ps.Length != args.Length) return false;
            var r = new object[args.Length];
            for (int i = 0; i < ps.Length; i++)
            {
                Type pt = ps[i].ParameterType;
                object a = args[i];
                if (a == null) { if (pt.IsValueType && Nullable.GetUnderlyingType(pt) == null) return false; r[i] = null; }
                else if (pt.IsInstanceOfType(a)) r[i] = a;
                else if (a is IConvertible && (pt.IsPrimitive || pt.IsEnum)) { try { r[i] = Coerce(a, pt); } catch (Exception) { return false; } }
                else return false;
            }
            converted = r;
            return true;
        }

        static object Coerce(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value)) return value;
            if (type.IsEnum) return Enum.ToObject(type, value);
            return Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}

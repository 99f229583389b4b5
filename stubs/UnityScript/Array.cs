// Stand-in for Unity's UnityScript runtime class UnityScript.Lang.Array: a dynamic JavaScript-style
// array (a CollectionBase of objects) as the converted scripts use it.
using System;
using System.Collections;

namespace UnityScript.Lang
{
    public class Array : CollectionBase
    {
        public Array() { }
        public Array(int capacity) : base(capacity) { }
        internal Array(IEnumerable items) { foreach (object o in items) InnerList.Add(o); }

        // (UnityScript.Lang.Array)someBuiltinArray copies its elements.
        public static explicit operator Array(System.Array builtin) => builtin == null ? null : new Array(builtin);

        public int length => Count;

        public object this[int index]
        {
            get { return InnerList[index]; }
            set { InnerList[index] = value; }
        }

        public int Add(object value) => InnerList.Add(value);

        // A typed built-in array (e.g. Vector3[]) holding the elements.
        public System.Array ToBuiltin(Type type)
        {
            System.Array a = System.Array.CreateInstance(type, Count);
            for (int i = 0; i < Count; i++) a.SetValue(InnerList[i], i);
            return a;
        }

        public override string ToString()
        {
            var parts = new string[Count];
            for (int i = 0; i < Count; i++) parts[i] = InnerList[i] == null ? "null" : InnerList[i].ToString();
            return string.Join(",", parts);
        }
    }
}

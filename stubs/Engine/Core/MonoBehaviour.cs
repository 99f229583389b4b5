// Stand-in for Unity 4's UnityEngine.MonoBehaviour: the base of every script. Coroutines, Invoke and print;
// the engine finds the message methods (Awake, Start, Update, OnGUI, OnTriggerEnter...) by name.
using System;
using System.Collections;
using System.Reflection;
using StandIn;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool started;   // Start has been called

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }

        public Coroutine StartCoroutine_Auto(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }

        // Calls the named method (an IEnumerator method without parameters) and runs it as a coroutine.
        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = Messages.Find(GetType(), methodName, 0);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Engine.Write("Error: Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            if (!Engine.CanRunCoroutine(this)) return Engine.StartCoroutine(this, null, methodName);
            IEnumerator routine;
            try { routine = (IEnumerator)m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null); }
            catch (Exception ex) { Engine.LogException(ex, this, methodName); return null; }
            return Engine.StartCoroutine(this, routine, methodName);
        }

        public void Invoke(string methodName, float time) { Engine.ScheduleInvoke(this, methodName, time); }

        public bool IsInvoking(string methodName) { return Engine.IsInvoking(this, methodName); }

        public static void print(object message) { Debug.Log(message); }
    }
}

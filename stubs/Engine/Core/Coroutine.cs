// Stand-in for Unity 4's UnityEngine.YieldInstruction, WaitForSeconds and Coroutine: what a script's
// coroutine can yield. StandIn.Engine runs the coroutines once per frame, after Update.
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    // Resumes the coroutine once this many seconds of scaled game time have passed.
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    // A running coroutine; yielding it waits until it has finished.
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string method;
        internal bool done;
        internal int resumeFrame;        // not before this frame
        internal double resumeTime = -1; // WaitForSeconds: not before this game time
        internal Coroutine waitFor;      // yielded Coroutine
        internal int steppedFrame = -1;

        internal Coroutine() { }
    }
}

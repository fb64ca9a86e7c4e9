// Stand-in for UnityEngine's coroutine and yield types (Coroutine, WaitForSeconds, AsyncOperation...), run by the Driver.
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object waitingFor;     // what the routine last yielded
        internal double resumeTime;     // WaitForSeconds: scaled time to resume at
        internal int resumeFrame;       // never resumes before this frame
        internal bool done;

        internal Coroutine()
        {
        }
    }

    // Scaled time.
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    // Unscaled time, counted from when it is made.
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly double _until;

        public WaitForSecondsRealtime(float time)
        {
            _until = Time.s_unscaledTime + time;
        }

        public override bool keepWaiting { get { return Time.s_unscaledTime < _until; } }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool done;

        public bool isDone { get { return done; } }
    }
}

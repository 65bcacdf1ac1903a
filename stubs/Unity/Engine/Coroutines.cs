// Stand-in for Unity's coroutine and yield types (Coroutine, YieldInstruction, WaitForSeconds, WaitUntil, AsyncOperation, ...) (headless; stepped by Runtime.cs).
using System;
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_owner;
        internal IEnumerator m_routine;
        internal object m_wait;
        internal double m_until;
        internal int m_frame;
        internal bool m_done;
        /// <summary>The coroutine that yielded this one and resumes when it ends.</summary>
        internal Coroutine m_waiter;

        internal Coroutine() { }
    }

    /// <summary>Waits in scaled time; never ends in the frame it starts, nor while timeScale is 0.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;
        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_predicate;
        public WaitUntil(Func<bool> predicate) { m_predicate = predicate; }
        public override bool keepWaiting { get { return !m_predicate(); } }
    }

    /// <summary>Waits in unscaled time.</summary>
    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly double m_until;
        public WaitForSecondsRealtime(float time) { m_until = Time.s_unscaledTime + time; }
        public override bool keepWaiting { get { return Time.s_unscaledTime < m_until; } }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }
}

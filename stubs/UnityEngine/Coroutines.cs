// Stand-in for Unity's engine (UnityEngine): Coroutine, the yield instructions and
// AsyncOperation, which the stand-in's frame loop (StandIn) waits on.
using System;
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal string m_MethodName;
        internal object m_Wait;          // what the routine last yielded
        internal int m_WaitFrame;        // the frame in which it yielded
        internal float m_ResumeTime;     // for WaitForSeconds
        internal bool m_Done;
        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float m_WaitUntil = -1f;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (m_WaitUntil < 0f) m_WaitUntil = Time.realtimeSinceStartup + waitTime;
                if (Time.realtimeSinceStartup < m_WaitUntil) return true;
                m_WaitUntil = -1f;
                return false;
            }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool m_IsDone;
        internal float m_Progress;
        public bool isDone { get { if (!m_IsDone) Poll(); return m_IsDone; } }
        public float progress { get { if (!m_IsDone) Poll(); return m_IsDone ? 1f : m_Progress; } }
        /// <summary>An operation that finishes outside the frame loop (a web request) completes here
        /// when its work is done; the frame loop polls it each frame.</summary>
        internal virtual void Poll() { }
        public bool allowSceneActivation { get; set; } = true;
        public event Action<AsyncOperation> completed;
        internal void Complete()
        {
            m_IsDone = true;
            m_Progress = 1f;
            completed?.Invoke(this);
        }
    }
}

// Stand-in for UnityEngine's Coroutine, YieldInstruction, WaitForSeconds, WaitForEndOfFrame, AsyncOperation and
// ResourceRequest (Unity engine, not available here): what a coroutine can wait for. The engine (Engine.cs) runs them.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    // A running coroutine: a stack of enumerators (a yielded IEnumerator runs to its end before the outer one goes on).
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_owner;
        internal readonly IEnumerator m_routine;
        internal readonly string m_methodName;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal bool m_finished;
        // What the coroutine waits for and the first frame it may go on in.
        internal object m_waitFor;
        internal int m_readyFrame;
        internal double m_resumeTime;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            m_owner = owner;
            m_routine = routine;
            m_methodName = methodName;
            m_stack.Push(routine);
        }
    }

    // Waits for the given seconds of game time.
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;

        public WaitForSeconds(float seconds)
        {
            m_seconds = seconds;
        }
    }

    // Goes on after LateUpdate of this frame.
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    // A load that finishes at the end of a later frame; a coroutine that yields it goes on once it is done.
    public class AsyncOperation : YieldInstruction
    {
        internal int m_readyFrame;
        internal System.Action m_onDone;

        public bool isDone { get; private set; }
        public float progress { get { return isDone ? 1f : 0f; } }

        internal void Finish()
        {
            if (m_onDone != null)
                m_onDone();
            isDone = true;
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object m_asset;

        public Object asset { get { return m_asset; } }
    }
}

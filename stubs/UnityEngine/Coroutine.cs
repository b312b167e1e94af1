// Stand-in for the Unity engine's coroutines: a started enumerator that the frame loop resumes
// when what it yielded is done (null: next frame; WaitForSeconds; WaitForEndOfFrame; WaitUntil;
// another Coroutine; any IEnumerator, run nested).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        private static readonly List<Coroutine> s_running = new List<Coroutine>();

        internal readonly MonoBehaviour m_owner;
        internal readonly IEnumerator m_root;
        internal readonly string m_methodName;
        private readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        private Func<bool> m_waitDone;
        private bool m_endOfFrame;
        internal bool m_finished;

        private Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            m_owner = owner;
            m_root = routine;
            m_methodName = methodName;
            m_stack.Push(routine);
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
                return null;
            var c = new Coroutine(owner, routine, methodName);
            s_running.Add(c);
            c.Step();
            return c;
        }

        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            foreach (Coroutine c in s_running)
                if (c.m_owner == (object)owner && which(c))
                    c.m_finished = true;
            s_running.RemoveAll(c => c.m_finished);
        }

        internal static void StopAll()
        {
            foreach (Coroutine c in s_running)
                c.m_finished = true;
            s_running.Clear();
        }

        /// <summary>Resumes the coroutines whose wait is over: the frame's pass, or the end-of-frame pass.</summary>
        internal static void Resume(bool endOfFrame)
        {
            foreach (Coroutine c in s_running.ToArray())
            {
                if (c.m_finished || c.m_endOfFrame != endOfFrame)
                    continue;
                if (c.m_waitDone != null && !c.m_waitDone())
                    continue;
                c.Step();
            }
            s_running.RemoveAll(c => c.m_finished);
        }

        private void Step()
        {
            m_waitDone = null;
            m_endOfFrame = false;
            while (!m_finished)
            {
                IEnumerator top = m_stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    m_finished = true;
                    return;
                }
                if (!more)
                {
                    m_stack.Pop();
                    if (m_stack.Count == 0)
                        m_finished = true;
                    continue;
                }
                object yielded = top.Current;
                if (yielded == null)
                    return;
                if (yielded is WaitForSeconds)
                {
                    float until = Time.time + ((WaitForSeconds)yielded).m_Seconds;
                    m_waitDone = () => Time.time >= until - 1e-5f;
                    return;
                }
                if (yielded is WaitForEndOfFrame)
                {
                    m_endOfFrame = true;
                    return;
                }
                if (yielded is Coroutine)
                {
                    Coroutine other = (Coroutine)yielded;
                    m_waitDone = () => other.m_finished;
                    return;
                }
                if (yielded is CustomYieldInstruction)
                {
                    CustomYieldInstruction wait = (CustomYieldInstruction)yielded;
                    m_waitDone = () => !wait.keepWaiting;
                    return;
                }
                if (yielded is IEnumerator)
                {
                    m_stack.Push((IEnumerator)yielded);
                    continue;
                }
                return;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>
    /// Unlike Unity's CustomYieldInstruction, this class does not implement IEnumerator, so it
    /// cannot be stepped by hand; Step only polls keepWaiting.
    /// </summary>
    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> m_predicate;

        public WaitUntil(Func<bool> predicate)
        {
            m_predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return !m_predicate(); }
        }
    }
}

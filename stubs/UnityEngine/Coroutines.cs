// Stands in for the Unity engine: coroutines and yield instructions on the simulated clock.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class YieldInstruction { }

    public partial class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed partial class WaitForEndOfFrame : YieldInstruction { }

    public sealed partial class WaitForFixedUpdate : YieldInstruction { }

    // Loading here is done at once: nothing waits for it.
    public partial class AsyncOperation : YieldInstruction { }

    public sealed partial class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Finished;
        internal Coroutines.Phase m_Phase;
        internal float m_ResumeTime;
        internal int m_Frame;
        internal WWW m_WaitFor;
        internal readonly List<Coroutine> m_Waiters = new List<Coroutine>();
    }

    static class Coroutines
    {
        internal enum Phase { Update, FixedUpdate, EndOfFrame, Waiting }

        static readonly List<Coroutine> s_Running = new List<Coroutine>();

        internal static void Reset()
        {
            s_Running.Clear();
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy || !owner.gameObject.IsInScene)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { m_Owner = owner };
            co.m_Stack.Push(routine);
            s_Running.Add(co);
            owner.m_Coroutines++;
            Advance(co);
            return co;
        }

        // Runs a coroutine until its next yield, and notes what it waits for.
        static void Advance(Coroutine co)
        {
            while (!co.m_Finished)
            {
                if (co.m_Owner.m_Destroyed) { Finish(co); return; }
                IEnumerator top = co.m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    return;
                }
                if (co.m_Finished) return;
                if (!more)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                object y = top.Current;
                co.m_WaitFor = null;
                co.m_Frame = Time.frameCount;
                if (y is IEnumerator)
                {
                    co.m_Stack.Push((IEnumerator)y);
                    continue;
                }
                if (y is Coroutine)
                {
                    Coroutine other = (Coroutine)y;
                    if (other.m_Finished) { co.m_Phase = Phase.Update; return; }
                    // Several coroutines may wait on one coroutine here. Unity lets only one wait
                    // on it and logs an error for any other.
                    other.m_Waiters.Add(co);
                    co.m_Phase = Phase.Waiting;
                    return;
                }
                if (y is WaitForSeconds)
                {
                    co.m_Phase = Phase.Update;
                    co.m_ResumeTime = Time.time + ((WaitForSeconds)y).m_Seconds;
                    return;
                }
                co.m_ResumeTime = 0f;
                if (y is WaitForEndOfFrame) { co.m_Phase = Phase.EndOfFrame; return; }
                if (y is WaitForFixedUpdate) { co.m_Phase = Phase.FixedUpdate; return; }
                // Any other yielded value, an AsyncOperation included, resumes on the next frame;
                // only a WWW is waited for. Unity holds back a yielded AsyncOperation until it is
                // done.
                co.m_WaitFor = y as WWW;
                co.m_Phase = Phase.Update;
                return;
            }
        }

        static void Finish(Coroutine co)
        {
            if (co.m_Finished) return;
            co.m_Finished = true;
            s_Running.Remove(co);
            co.m_Owner.m_Coroutines--;
            Coroutine[] waiters = co.m_Waiters.ToArray();
            co.m_Waiters.Clear();
            foreach (Coroutine w in waiters)
                if (!w.m_Finished) Advance(w);
        }

        static bool Ready(Coroutine co)
        {
            if (co.m_Phase != Phase.EndOfFrame && co.m_Frame >= Time.frameCount) return false;
            if (co.m_ResumeTime > 0f && Time.time < co.m_ResumeTime) return false;
            return co.m_WaitFor == null || co.m_WaitFor.isDone;
        }

        internal static void Resume(Phase phase)
        {
            foreach (Coroutine co in s_Running.ToArray())
            {
                if (co.m_Finished || co.m_Phase != phase || !Ready(co)) continue;
                co.m_ResumeTime = 0f;
                co.m_WaitFor = null;
                Advance(co);
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            if (owner.m_Coroutines == 0) return;
            foreach (Coroutine co in s_Running.ToArray())
                if (ReferenceEquals(co.m_Owner, owner)) Finish(co);
        }
    }
}

// Stand-in for Unity's coroutine scheduler and yield instructions (the Unity engine is not here).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal object m_Wait;
        internal int m_WaitFrame;
        internal float m_WaitUntil;
        internal bool m_Done;
        internal Coroutine m_Waiter;   // coroutine waiting for this one
        internal Coroutine() { }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    internal static class Coroutines
    {
        static readonly List<Coroutine> s_All = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { m_Owner = owner, m_Routine = routine };
            s_All.Add(co);
            Advance(co);
            return co;
        }

        internal static void Stop(MonoBehaviour owner, Coroutine co, IEnumerator routine)
        {
            foreach (var c in s_All)
                if (c.m_Owner == (object)owner && (co == null || c == co) && (routine == null || c.m_Routine == routine)) c.m_Done = true;
        }


        static void Advance(Coroutine co)
        {
            co.m_Wait = null;
            try
            {
                if (!co.m_Routine.MoveNext()) { Finish(co); return; }
            }
            catch (Exception e) { Log.Exception(e); Finish(co); return; }
            object y = co.m_Routine.Current;
            co.m_WaitFrame = EngineLoop.FrameCount + 1;
            co.m_WaitUntil = 0;
            if (y is WaitForSeconds w) co.m_WaitUntil = Time.time + w.m_Seconds;
            else if (y is IEnumerator e && !(y is CustomYieldInstruction))
            {
                var inner = Start(co.m_Owner, e);
                if (!inner.m_Done) { inner.m_Waiter = co; co.m_Wait = inner; }
                else Advance(co);
                return;
            }
            else if (y is Coroutine c && !c.m_Done) c.m_Waiter = co;
            co.m_Wait = y;
        }

        static void Finish(Coroutine co)
        {
            co.m_Done = true;
            var w = co.m_Waiter;
            co.m_Waiter = null;
            if (w != null && !w.m_Done && Alive(w)) Advance(w);
        }

        static bool Alive(Coroutine co) => !co.m_Owner.m_Destroyed && co.m_Owner.m_GameObject.activeInHierarchy;

        static bool Ready(Coroutine co)
        {
            if (EngineLoop.FrameCount < co.m_WaitFrame || Time.time < co.m_WaitUntil) return false;
            switch (co.m_Wait)
            {
                case Coroutine c: return c.m_Done;
                case AsyncOperation op: return op.isDone;
                case CustomYieldInstruction cy: return !cy.keepWaiting;
                default: return true;
            }
        }

        // Resumes the coroutines that are ready.
        internal static void Run()
        {
            foreach (var co in s_All.ToArray())
            {
                if (co.m_Done) continue;
                if (!Alive(co)) { co.m_Done = true; continue; }
                if (Ready(co)) Advance(co);
            }
            s_All.RemoveAll(c => c.m_Done);
        }
    }
}

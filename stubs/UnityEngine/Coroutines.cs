// Stand-in for Unity's coroutines and yield instructions (engine not available).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string name;
        internal IEnumerator routine;
        internal bool done;
        internal Coroutine waiter;
        // Resumes in the frame resumeFrame (or later) once the clock reaches resumeTime; or at the end of frame eofFrame.
        internal int resumeFrame = int.MaxValue, eofFrame = int.MaxValue;
        internal double resumeTime;
    }

    internal static class Coroutines
    {
        static readonly List<Coroutine> running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, name = name, routine = routine };
            running.Add(co);
            Resume(co);
            return co;
        }

        static void Resume(Coroutine co)
        {
            object yielded;
            try
            {
                if (!co.routine.MoveNext()) { Finish(co); return; }
                yielded = co.routine.Current;
            }
            catch (Exception e)
            {
                Engine.LogException(e);
                Finish(co);
                return;
            }
            if (!co.done) Wait(co, yielded);
        }

        static void Wait(Coroutine co, object yielded)
        {
            int frame = Engine.frame;
            co.resumeFrame = co.eofFrame = int.MaxValue;
            co.resumeTime = 0;
            if (yielded is IEnumerator nested) yielded = Start(co.owner, nested, null);
            switch (yielded)
            {
                case WaitForSeconds w:
                    co.resumeFrame = frame + 1;
                    co.resumeTime = Engine.Now + w.seconds;
                    break;
                case WaitForEndOfFrame _:
                    co.eofFrame = Engine.inFrame && !Engine.inEndOfFrame ? frame : frame + 1;
                    break;
                case Coroutine child when !child.done:
                    child.waiter = co;
                    break;
                // The whole frame stalls until the request ends, up to 15 seconds; Unity keeps
                // running frames and resumes once the download is done.
                case WWW www:
                    www.WaitDone();
                    co.resumeFrame = frame + 1;
                    break;
                default:
                    co.resumeFrame = frame + 1;
                    break;
            }
        }

        static void Finish(Coroutine co)
        {
            co.done = true;
            running.Remove(co);
            Coroutine waiter = co.waiter;
            co.waiter = null;
            if (waiter != null && !waiter.done) Resume(waiter);
        }

        internal static void RunDue()
        {
            foreach (Coroutine co in running.ToArray())
                if (!co.done && Engine.frame >= co.resumeFrame && Engine.Now + 1e-9 >= co.resumeTime) Resume(co);
        }

        internal static void RunEndOfFrame()
        {
            foreach (Coroutine co in running.ToArray())
                if (!co.done && Engine.frame >= co.eofFrame) Resume(co);
        }

        internal static void Stop(MonoBehaviour owner, string name)
        {
            foreach (Coroutine co in running.ToArray())
                if (ReferenceEquals(co.owner, owner) && (name == null || co.name == name))
                {
                    co.done = true;
                    running.Remove(co);
                }
        }

        internal static void Clear() { running.Clear(); }
    }
}

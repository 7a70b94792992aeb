// Stand-in for Unity's coroutine scheduler: steps IEnumerators each frame and honours the yield instructions the game uses.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Coroutines
    {
        internal enum Wait { None, Frame, Seconds, EndOfFrame, Condition }

        internal sealed class State
        {
            public MonoBehaviour owner;
            public string methodName;
            public IEnumerator root;
            public readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public Wait wait;
            public float resumeAt;
            public Func<bool> condition;
            public bool done;
            public Coroutine handle;
        }

        static readonly List<State> running = new List<State>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            State s = new State { owner = owner, methodName = methodName, root = routine };
            s.handle = new Coroutine { state = s };
            s.stack.Push(routine);
            running.Add(s);
            Step(s);
            return s.handle;
        }

        internal static void Stop(MonoBehaviour owner, Coroutine c)
        {
            if (c != null && c.state.owner == owner) c.state.done = true;
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (State s in running)
            {
                if (s.owner == owner && s.root == routine) s.done = true;
            }
        }

        internal static void Stop(MonoBehaviour owner, string methodName)
        {
            foreach (State s in running)
            {
                if (s.owner == owner && s.methodName == methodName) s.done = true;
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (State s in running)
            {
                if (s.owner == owner) s.done = true;
            }
        }

        internal static void StopAll(GameObject go)
        {
            foreach (State s in running)
            {
                if (ReferenceEquals(s.owner.gameObject, go)) s.done = true;
            }
        }

        /// <summary>Resumes the coroutines whose wait is over; endOfFrame picks those waiting for WaitForEndOfFrame.</summary>
        internal static void Resume(bool endOfFrame)
        {
            float now = Time.time;
            foreach (State s in running.ToArray())
            {
                if (s.done) continue;
                if (s.owner.destroyed || !s.owner.gameObject.activeInHierarchy)
                {
                    s.done = true;
                    continue;
                }
                bool ready;
                switch (s.wait)
                {
                    case Wait.EndOfFrame: ready = endOfFrame; break;
                    case Wait.Frame: ready = !endOfFrame; break;
                    case Wait.Seconds: ready = !endOfFrame && now >= s.resumeAt; break;
                    case Wait.Condition: ready = !endOfFrame && s.condition(); break;
                    default: ready = !endOfFrame; break;
                }
                if (ready) Step(s);
            }
            running.RemoveAll(s => s.done);
        }

        static void Step(State s)
        {
            while (!s.done)
            {
                IEnumerator top = s.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Runtime.LogException(e);
                    s.done = true;
                    return;
                }
                if (!moved)
                {
                    s.stack.Pop();
                    if (s.stack.Count == 0)
                    {
                        s.done = true;
                        return;
                    }
                    continue;
                }
                object current = top.Current;
                s.condition = null;
                switch (current)
                {
                    case null:
                        s.wait = Wait.Frame;
                        return;
                    case WaitForSeconds w:
                        s.wait = Wait.Seconds;
                        s.resumeAt = Time.time + w.seconds;
                        return;
                    case WaitForSecondsRealtime w:
                        s.wait = Wait.Seconds;
                        // Realtime waits are measured on Time.time in this stub, the same as
                        // WaitForSeconds, while Unity measures them in unscaled real time.
                        s.resumeAt = Time.time + w.seconds;
                        return;
                    case WaitForEndOfFrame _:
                        s.wait = Wait.EndOfFrame;
                        return;
                    case AsyncOperation op:
                        s.wait = Wait.Condition;
                        s.condition = () => op.isDone;
                        return;
                    case Coroutine c:
                        s.wait = Wait.Condition;
                        s.condition = () => c.state.done;
                        return;
                    case IEnumerator nested:
                        s.stack.Push(nested);
                        continue;
                    default:
                        s.wait = Wait.Frame;
                        return;
                }
            }
        }
    }
}

// Stand-in for UnityEngine (Unity engine): coroutine scheduling and Invoke timers (engine internals).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Coroutines
    {
        private static readonly List<Coroutine> running = new List<Coroutine>();

        public static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (owner.destroyed || !owner.gameObjectValue.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(owner, routine, methodName);
            running.Add(c);
            Step(c);
            return c;
        }

        public static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (c.Owner == owner && match(c))
                {
                    c.Finish();
                    running.Remove(c);
                }
            }
        }

        public static void Clear()
        {
            running.Clear();
        }

        // Runs the coroutine until its next yield and records what it waits for.
        private static void Step(Coroutine c)
        {
            bool pushedNow = false;
            while (!c.Done)
            {
                IEnumerator top = c.Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    c.Finish();
                    break;
                }
                if (c.Done)
                {
                    break;
                }
                if (!more)
                {
                    c.Stack.Pop();
                    if (c.Stack.Count == 0)
                    {
                        c.Finish();
                        break;
                    }
                    if (pushedNow)
                    {
                        c.Wait(null);
                        return;
                    }
                    continue;
                }
                object current = top.Current;
                IEnumerator nested = current as IEnumerator;
                if (nested != null)
                {
                    c.Stack.Push(nested);
                    pushedNow = true;
                    continue;
                }
                c.Wait(current);
                return;
            }
            running.Remove(c);
            // Whoever yielded this coroutine goes on in the same frame, as in Unity.
            foreach (Coroutine waiter in running.ToArray())
            {
                if (waiter.WaitingFor == c && !waiter.Done)
                {
                    Step(waiter);
                }
            }
        }

        // Coroutine phase (after Update), WaitForFixedUpdate phase and end-of-frame phase.
        public static void Resume(Coroutine.Phase phase)
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (c.Done || !running.Contains(c))
                {
                    continue;
                }
                if (c.Owner.destroyed || !c.Owner.gameObjectValue.activeInHierarchy)
                {
                    c.Finish();
                    running.Remove(c);
                    continue;
                }
                if (c.Ready(phase))
                {
                    Step(c);
                }
            }
        }
    }

    internal static class Invokes
    {
        private sealed class Entry
        {
            public MonoBehaviour Owner;
            public string Method;
            public double Due;
            public float Repeat;
        }

        private static readonly List<Entry> entries = new List<Entry>();

        public static void Add(MonoBehaviour owner, string method, float time, float repeat)
        {
            entries.Add(new Entry { Owner = owner, Method = method, Due = Time.timeValue + time, Repeat = repeat });
        }

        public static void Cancel(MonoBehaviour owner, string method)
        {
            entries.RemoveAll(e => e.Owner == owner && (method == null || e.Method == method));
        }

        public static void Clear()
        {
            entries.Clear();
        }

        public static void RunDue()
        {
            foreach (Entry e in entries.ToArray())
            {
                if (!entries.Contains(e))
                {
                    continue;
                }
                if (e.Owner.destroyed)
                {
                    entries.Remove(e);
                    continue;
                }
                if (e.Due > Time.timeValue + 1e-6)
                {
                    continue;
                }
                if (e.Repeat > 0f)
                {
                    e.Due += e.Repeat;
                }
                else
                {
                    entries.Remove(e);
                }
                object result = Lifecycle.CallByName(e.Owner, e.Method, null);
                IEnumerator routine = result as IEnumerator;
                if (routine != null)
                {
                    Coroutines.Start(e.Owner, routine, e.Method);
                }
            }
        }
    }
}

// Stand-in for UnityEngine.Events (Unity engine): UnityEventBase, UnityEvent and UnityEvent<T0>.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    // Listeners are called in the order they were added. Invoke works on a copy of the list, so a
    // listener added (or removed) while the event runs takes effect from the next Invoke on.
    // Runtime listeners are not serialized, as in Unity.
    [Serializable]
    public abstract class UnityEventBase
    {
        private List<Delegate> calls;

        protected void AddCall(Delegate call)
        {
            if (calls == null)
            {
                calls = new List<Delegate>();
            }
            calls.Add(call);
        }

        protected void RemoveCall(Delegate call)
        {
            if (calls != null)
            {
                calls.RemoveAll(c => Equals(c, call));
            }
        }

        protected Delegate[] GetCalls()
        {
            return calls == null ? new Delegate[0] : calls.ToArray();
        }

        public void RemoveAllListeners()
        {
            if (calls != null)
            {
                calls.Clear();
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            AddCall(call);
        }

        public void Invoke()
        {
            foreach (Delegate call in GetCalls())
            {
                ((UnityAction)call)();
            }
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            AddCall(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            RemoveCall(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate call in GetCalls())
            {
                ((UnityAction<T0>)call)(arg0);
            }
        }
    }
}

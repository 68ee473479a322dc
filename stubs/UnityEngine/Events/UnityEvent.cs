// Stands in for Unity's engine: UnityEngine.Events (UnityAction, UnityEvent and its generic forms): listeners added in code, called in order.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        // Listeners added at run time are not serialized, so a clone of an object starts without them.
        [NonSerialized] private List<Delegate> calls;

        protected void AddCall(Delegate call) => (calls ??= new List<Delegate>()).Add(call);

        protected void RemoveCall(Delegate call) => calls?.Remove(call);

        public void RemoveAllListeners() => calls?.Clear();

        // A copy, so a listener may add or remove listeners while the event runs.
        protected Delegate[] Calls() => calls == null ? Array.Empty<Delegate>() : calls.ToArray();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddCall(call);
        public void RemoveListener(UnityAction call) => RemoveCall(call);

        public void Invoke()
        {
            foreach (Delegate call in Calls()) ((UnityAction)call)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0> call) => RemoveCall(call);

        public void Invoke(T0 arg0)
        {
            foreach (Delegate call in Calls()) ((UnityAction<T0>)call)(arg0);
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => AddCall(call);

        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (Delegate call in Calls()) ((UnityAction<T0, T1>)call)(arg0, arg1);
        }
    }
}

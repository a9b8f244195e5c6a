// Stand-in for Unity's UnityEngine.Events: actions and the events that call them.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase<TAction> where TAction : Delegate
    {
        /// <summary>
        /// Only listeners added in code are kept; Unity's events also call persistent listeners set
        /// in the inspector.
        /// </summary>
        protected readonly List<TAction> calls = new List<TAction>();

        public void AddListener(TAction call) => calls.Add(call);

        public void RemoveListener(TAction call) => calls.Remove(call);
    }

    [Serializable]
    public class UnityEvent : UnityEventBase<UnityAction>
    {
        public void Invoke()
        {
            foreach (var call in calls.ToArray())
                call();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase<UnityAction<T0>>
    {
        public void Invoke(T0 arg0)
        {
            foreach (var call in calls.ToArray())
                call(arg0);
        }
    }
}

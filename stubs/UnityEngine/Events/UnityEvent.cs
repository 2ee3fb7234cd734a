// Stand-in for Unity's events (UnityEngine.Events.UnityEvent, UnityEvent<T0>, UnityAction): listeners run in the order added.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] private List<Delegate> calls;
        // Listeners set as in the inspector: a method of an object, called by name (with the string argument set there, if any);
        // Instantiate points them at the copy.
        [SerializeField] private List<Object> persistentTargets = new List<Object>();
        [SerializeField] private List<string> persistentMethods = new List<string>();
        [SerializeField] private List<string> persistentArguments = new List<string>();

        private List<Delegate> Calls => calls ??= new List<Delegate>();

        protected void Add(Delegate call) { if (call != null) Calls.Add(call); }
        protected void Remove(Delegate call) => Calls.Remove(call);
        protected Delegate[] Snapshot() => Calls.ToArray();

        protected void AddPersistent(Delegate call, string argument = null)
        {
            if (!(call?.Target is Object target)) throw new ArgumentException("A persistent listener is a method of a UnityEngine.Object.");
            persistentTargets.Add(target);
            persistentMethods.Add(call.Method.Name);
            persistentArguments.Add(argument);
        }

        protected void InvokePersistent()
        {
            for (int i = 0; i < persistentTargets.Count; i++)
            {
                if (Object.IsNull(persistentTargets[i])) continue;
                string argument = persistentArguments[i];
                MethodInfo method = argument == null ? PlayerLoopRunner.FindMethod(persistentTargets[i].GetType(), persistentMethods[i])
                    : persistentTargets[i].GetType().GetMethod(persistentMethods[i], new[] { typeof(string) });
                try { method?.Invoke(persistentTargets[i], argument == null ? null : new object[] { argument }); }
                catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            }
        }

        public void RemoveAllListeners() => Calls.Clear();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);
        /// <summary>
        /// Unity's UnityEvent has no such method: there, persistent listeners are added in the
        /// editor, for example through UnityEventTools.AddPersistentListener.
        /// </summary>
        public void AddPersistentListener(UnityAction call) => AddPersistent(call);
        public void AddPersistentListener(UnityAction<string> call, string argument) => AddPersistent(call, argument);

        public void Invoke()
        {
            InvokePersistent();
            foreach (Delegate call in Snapshot())
                ((UnityAction)call)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);
        // A persistent listener that takes no argument, as the inspector allows.
        public void AddPersistentListener(UnityAction call) => AddPersistent(call);

        public void Invoke(T0 arg0)
        {
            InvokePersistent();
            foreach (Delegate call in Snapshot())
                ((UnityAction<T0>)call)(arg0);
        }
    }
}

// Stand-in for Unity's Component, Behaviour and MonoBehaviour: lookups, enabling, coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject gameObjectValue;

        public GameObject gameObject => gameObjectValue;
        public Transform transform => gameObjectValue?.transform;
        public override string name { get => gameObjectValue != null ? gameObjectValue.name : base.name; set { if (gameObjectValue != null) gameObjectValue.name = value; else base.name = value; } }
        public string tag { get => gameObjectValue.tag; set => gameObjectValue.tag = value; }

        /// <summary>
        /// This is a plain string comparison, so a tag that is not defined just gives false, unlike
        /// Unity, which reports an error for an undefined tag.
        /// </summary>
        public bool CompareTag(string tag) => gameObjectValue.tag == tag;
        public T GetComponent<T>() => gameObjectValue.GetComponent<T>();
        public Component GetComponent(Type type) => gameObjectValue.GetComponent(type);
        public Component GetComponent(string type) => gameObjectValue.GetComponent(type);
        public bool TryGetComponent<T>(out T component) => gameObjectValue.TryGetComponent(out component);
        public T[] GetComponents<T>() => gameObjectValue.GetComponents<T>();
        public Component[] GetComponents(Type type) => gameObjectValue.GetComponents(type);
        public T GetComponentInChildren<T>() => gameObjectValue.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => gameObjectValue.GetComponentInChildren<T>(includeInactive);
        public Component GetComponentInChildren(Type type) => gameObjectValue.GetComponentInChildren(type);
        public T[] GetComponentsInChildren<T>() => gameObjectValue.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObjectValue.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObjectValue.GetComponentInParent<T>();
        public T[] GetComponentsInParent<T>() => gameObjectValue.GetComponentsInParent<T>();
        public T[] GetComponentsInParent<T>(bool includeInactive) => gameObjectValue.GetComponentsInParent<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                PlayerLoopRunner.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled => m_Enabled && gameObjectValue != null && gameObjectValue.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        [NonSerialized] internal readonly List<PlayerLoopRunner.Invocation> invocations = new List<PlayerLoopRunner.Invocation>();
        [NonSerialized] internal bool awoken, started, enabledCalled;

        public bool useGUILayout { get; set; }

        public Coroutine StartCoroutine(IEnumerator routine) => PlayerLoopRunner.StartCoroutine(this, routine);

        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

        public Coroutine StartCoroutine(string methodName, object value)
        {
            // An unknown method name leaves method null here, so the Invoke call throws, whereas
            // Unity logs that the coroutine couldn't be started.
            var method = PlayerLoopRunner.FindMethod(GetType(), methodName, value == null ? 0 : 1);
            object result = method.Invoke(this, value == null ? null : new[] { value });
            return StartCoroutine((IEnumerator)result);
        }

        public void StopCoroutine(IEnumerator routine) => coroutines.FindAll(c => c.Routine == routine).ForEach(c => c.Stop());
        public void StopCoroutine(Coroutine routine) => routine?.Stop();
        public void StopCoroutine(string methodName) => coroutines.FindAll(c => c.MethodName == methodName).ForEach(c => c.Stop());
        public void StopAllCoroutines() => new List<Coroutine>(coroutines).ForEach(c => c.Stop());

        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => invocations.Add(new PlayerLoopRunner.Invocation { methodName = methodName, dueTime = Time.time + time, repeatRate = repeatRate });
        public void CancelInvoke() => invocations.Clear();
        public void CancelInvoke(string methodName) => invocations.RemoveAll(i => i.methodName == methodName);
        public bool IsInvoking() => invocations.Count > 0;
        public bool IsInvoking(string methodName) => invocations.Exists(i => i.methodName == methodName);

        public static void print(object message) => Debug.Log(message);
    }
}

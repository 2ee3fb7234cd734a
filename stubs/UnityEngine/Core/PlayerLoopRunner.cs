// Stand-in for Unity's player loop: the live objects, the frame with its messages in Unity's order, coroutines, Invoke, Destroy and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoopRunner
    {
        internal sealed class Invocation
        {
            public string methodName;
            public float dueTime;
            public float repeatRate;
        }

        private static readonly object NextFrame = new object();
        internal static readonly List<GameObject> GameObjects = new List<GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> running = new List<Coroutine>();
        private static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        private static readonly HashSet<GameObject> constructing = new HashSet<GameObject>();
        private static string pendingScene;
        private static bool loadingScene;

        // Runs frames until Application.Quit is called or maxFrames have run (a negative count runs until Quit).
        public static int Run(int maxFrames)
        {
            int frames = 0;
            while (!Application.quitRequested && (maxFrames < 0 || frames < maxFrames))
            {
                RunFrame();
                frames++;
            }
            return frames;
        }

        // Destroys every object and resets the clock: a fresh start for the next scene a test loads.
        public static void Reset()
        {
            foreach (GameObject g in GameObjects.ToArray())
                if (g.transform.parent == null) DestroyNow(g);
            GameObjects.Clear();
            behaviours.Clear();
            running.Clear();
            destroyQueue.Clear();
            pendingScene = null;
            Time.Reset();
            Input.Reset();
            Application.quitRequested = false;
        }

        public static void RunFrame()
        {
            LoadPendingScene();
            Time.frameCount++;
            // Each frame advances the clocks by the fixed Time.FrameStep rather than by measured
            // wall time as in Unity, so runs repeat exactly.
            Time.unscaledDeltaTime = Time.FrameStep;
            Time.unscaledTime += Time.FrameStep;
            Time.deltaTime = Time.FrameStep * Time.timeScale;
            Time.time += Time.deltaTime;
            RunStarts();
            // Inside a fixed step (FixedUpdate, physics, code after WaitForFixedUpdate) deltaTime is the fixed step.
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time && Time.fixedDeltaTime > 0f)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                SendToAll("FixedUpdate");
                Rigidbody2D.Simulate(Time.fixedDeltaTime);
                Resume(c => c.waitingOn is WaitForFixedUpdate);
            }
            Time.deltaTime = Time.FrameStep * Time.timeScale;
            RunStarts();
            SendToAll("Update");
            Resume(c => c.waitingOn == NextFrame || c.waitingOn is WaitForSeconds && Time.time >= c.resumeTime
                || c.waitingOn is Coroutine other && other.finished || c.waitingOn is CustomYieldInstruction y && !y.keepWaiting);
            RunInvocations();
            SendToAll("LateUpdate");
            // No rendering or OnGUI pass runs in this loop, so WaitForEndOfFrame resumes right
            // after LateUpdate, while in Unity it waits for the frame's rendering and GUI.
            Resume(c => c.waitingOn is WaitForEndOfFrame);
            foreach (var entry in destroyQueue.ToArray())
                if (entry.Value <= Time.time)
                {
                    destroyQueue.Remove(entry);
                    DestroyNow(entry.Key);
                }
            LoadPendingScene();
        }

        // A scene is loaded once the work that asked for it is done: at the end of the frame, or, when asked for between frames
        // (the Player's start, a test's click), before the next frame begins.
        internal static void RequestScene(string sceneName) => pendingScene = sceneName;

        private static void LoadPendingScene()
        {
            if (pendingScene == null) return;
            string scene = pendingScene;
            pendingScene = null;
            LoadNow(scene);
        }

        private static void LoadNow(string sceneName)
        {
            foreach (GameObject g in GameObjects.ToArray())
                if (g.transform.parent == null && !g.keptOnLoad) DestroyNow(g);
            Time.levelLoadTime = Time.time;
            loadingScene = true;
            try
            {
                SceneManagement.SceneManager.Build(sceneName);
            }
            finally
            {
                loadingScene = false;
            }
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
                if (!behaviour.destroyed && behaviour.gameObject.activeInHierarchy) Activate(behaviour);
        }

        internal static void Register(GameObject gameObject)
        {
            if (!constructing.Contains(gameObject)) GameObjects.Add(gameObject);
        }

        internal static void ComponentAdded(Component component)
        {
            if (component is MonoBehaviour behaviour && !constructing.Contains(component.gameObject))
            {
                behaviours.Add(behaviour);
                if (!loadingScene && behaviour.gameObject.activeInHierarchy) Activate(behaviour);
            }
        }

        private static void Activate(MonoBehaviour behaviour)
        {
            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                Send(behaviour, "Awake");
            }
            if (behaviour.enabled && !behaviour.enabledCalled && !behaviour.destroyed && behaviour.gameObject.activeInHierarchy)
            {
                behaviour.enabledCalled = true;
                Send(behaviour, "OnEnable");
            }
        }

        private static void Deactivate(MonoBehaviour behaviour, bool stopCoroutines)
        {
            if (behaviour.enabledCalled)
            {
                behaviour.enabledCalled = false;
                Send(behaviour, "OnDisable");
            }
            if (stopCoroutines) behaviour.StopAllCoroutines();
        }

        internal static void ActivationChanged(GameObject gameObject, bool becameActive)
        {
            if (constructing.Contains(gameObject) || loadingScene) return;
            foreach (GameObject g in gameObject.SelfAndDescendants(true).Where(g => g.activeSelf).ToArray())
                foreach (MonoBehaviour behaviour in g.components.OfType<MonoBehaviour>().ToArray())
                {
                    if (becameActive && g.activeInHierarchy) Activate(behaviour);
                    else if (!becameActive) Deactivate(behaviour, true);
                }
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            if (behaviour is MonoBehaviour mono && mono.awoken && mono.gameObject.activeInHierarchy)
            {
                if (mono.enabled) Activate(mono);
                else Deactivate(mono, false);
            }
        }

        private static bool IsLive(MonoBehaviour b) => !b.destroyed && b.enabled && b.gameObject != null && b.gameObject.activeInHierarchy;

        private static void RunStarts()
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (!b.started && b.awoken && IsLive(b))
                {
                    b.started = true;
                    Send(b, "Start");
                }
        }

        private static void SendToAll(string message)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.started && FindMethod(b.GetType(), message) != null && IsLive(b)) Send(b, message);
        }

        internal static MethodInfo FindMethod(Type type, string name, int parameterCount = 0)
        {
            if (methods.TryGetValue((type, name, parameterCount), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameterCount);
            return methods[(type, name, parameterCount)] = found;
        }

        private static void Send(MonoBehaviour behaviour, string message)
        {
            MethodInfo method = FindMethod(behaviour.GetType(), message);
            if (method == null) return;
            try
            {
                if (method.Invoke(behaviour, null) is IEnumerator routine) StartCoroutine(behaviour, routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        private static void RunInvocations()
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
                foreach (Invocation invocation in b.invocations.ToArray())
                {
                    if (b.destroyed || invocation.dueTime > Time.time || !b.invocations.Contains(invocation)) continue;
                    if (invocation.repeatRate > 0f) invocation.dueTime += invocation.repeatRate;
                    else b.invocations.Remove(invocation);
                    MethodInfo method = FindMethod(b.GetType(), invocation.methodName);
                    try
                    {
                        // A method name that matches no method is skipped silently here, whereas
                        // Unity logs that the invoked method couldn't be called.
                        method?.Invoke(b, null);
                    }
                    catch (TargetInvocationException e)
                    {
                        Debug.LogException(e.InnerException);
                    }
                }
        }

        internal static string RoutineMethodName(IEnumerator routine)
        {
            string typeName = routine?.GetType().Name ?? "";
            int start = typeName.IndexOf('<'), end = typeName.IndexOf('>');
            return start >= 0 && end > start ? typeName.Substring(start + 1, end - start - 1) : typeName;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(owner, routine);
            owner.coroutines.Add(coroutine);
            running.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        private static void Resume(Func<Coroutine, bool> ready)
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (c.finished || c.owner.destroyed) { running.Remove(c); continue; }
                if (c.yieldFrame < Time.frameCount && ready(c)) Step(c);
            }
        }

        private static void Step(Coroutine c)
        {
            while (!c.finished)
            {
                IEnumerator top = c.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    c.Stop();
                    break;
                }
                if (c.finished) break;
                if (!moved)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) c.Stop();
                    continue;
                }
                object current = top.Current;
                c.yieldFrame = Time.frameCount;
                switch (current)
                {
                    case WaitForSeconds wait:
                        c.resumeTime = Time.time + wait.seconds;
                        c.waitingOn = wait;
                        return;
                    case WaitForEndOfFrame _:
                    case WaitForFixedUpdate _:
                        c.waitingOn = current;
                        c.yieldFrame = -1;
                        return;
                    case Coroutine _:
                    case CustomYieldInstruction _:
                        c.waitingOn = current;
                        return;
                    case IEnumerator nested:
                        c.stack.Push(nested);
                        continue;
                    default:
                        c.waitingOn = NextFrame;
                        return;
                }
            }
            running.Remove(c);
        }

        internal static void Destroy(Object obj, float delay)
        {
            if (Object.IsNull(obj)) return;
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            switch (obj)
            {
                case GameObject gameObject:
                    foreach (GameObject g in gameObject.SelfAndDescendants(true).ToArray())
                        foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToArray())
                            Deactivate(b, true);
                    foreach (GameObject g in gameObject.SelfAndDescendants(true).ToArray())
                    {
                        foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToArray())
                        {
                            if (b.awoken) Send(b, "OnDestroy");
                            behaviours.Remove(b);
                        }
                        g.components.ForEach(c => c.destroyed = true);
                        g.destroyed = true;
                        GameObjects.Remove(g);
                    }
                    gameObject.transform.parentValue?.children.Remove(gameObject.transform);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not allowed.");
                    break;
                case Component component:
                    if (component is MonoBehaviour behaviour)
                    {
                        Deactivate(behaviour, true);
                        if (behaviour.awoken) Send(behaviour, "OnDestroy");
                        behaviours.Remove(behaviour);
                    }
                    component.gameObject.components.Remove(component);
                    component.destroyed = true;
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }

        internal static void KeepOnLoad(Object target)
        {
            GameObject gameObject = target as GameObject ?? (target as Component)?.gameObject;
            // For a child object this marks its root as kept, while Unity warns that
            // DontDestroyOnLoad only works on root objects.
            if (gameObject != null) gameObject.transform.root.gameObject.keptOnLoad = true;
        }

        internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object copy = original.CloneAsset();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject root = CloneTree(source, map);
            foreach (var pair in map.ToArray())
                if (pair.Key is Component from && !(from is Transform))
                    CopyFields(from, pair.Value, map);
            root.name = source.name + "(Clone)";
            if (parent != null)
            {
                root.transform.parentValue = parent;
                parent.children.Add(root.transform);
                if (worldSpace && position == null)
                {
                    root.transform.position = source.transform.position;
                    root.transform.rotation = source.transform.rotation;
                }
            }
            if (position != null) root.transform.position = position.Value;
            if (rotation != null) root.transform.rotation = rotation.Value;
            foreach (GameObject g in root.SelfAndDescendants(true).ToArray())
            {
                constructing.Remove(g);
                GameObjects.Add(g);
                behaviours.AddRange(g.components.OfType<MonoBehaviour>());
            }
            if (root.activeInHierarchy) ActivationChanged(root, true);
            return map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(source.name, false) { tag = source.tag, layer = source.layer };
            constructing.Add(clone);
            clone.activeSelfValue = source.activeSelfValue;
            map[source] = clone;
            if (source.transform is RectTransform) clone.AddComponent(typeof(RectTransform));
            CopyFields(source.transform, clone.transform, map);
            map[source.transform] = clone.transform;
            foreach (Component component in source.components.Skip(1))
            {
                var copy = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.gameObjectValue = clone;
                clone.components.Add(copy);
                map[component] = copy;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childClone = CloneTree(child.gameObject, map);
                childClone.transform.parentValue = clone.transform;
                clone.transform.children.Add(childClone.transform);
            }
            return clone;
        }

        private static bool IsEngineType(Type type) => type.Assembly == typeof(Object).Assembly;

        private static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth = 0)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsNotSerialized || field.IsInitOnly || typeof(Delegate).IsAssignableFrom(field.FieldType)) continue;
                    bool engine = IsEngineType(t);
                    if (!engine && !field.IsPublic && !field.IsDefined(typeof(SerializeField), true)) continue;
                    if (!engine && !IsSerializable(field.FieldType)) continue;
                    field.SetValue(to, CopyValue(field.GetValue(from), map, depth));
                }
        }

        private static bool IsSerializable(Type type)
        {
            if (type.IsArray) return IsSerializable(type.GetElementType());
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(type.GetGenericArguments()[0]);
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)
                || IsEngineType(type) || type.IsDefined(typeof(SerializableAttribute), false) && !type.IsGenericType;
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case string _:
                case Delegate _:
                    return value is Delegate ? null : value;
                case Array array:
                    var arrayCopy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) arrayCopy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                    return arrayCopy;
                case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var listCopy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list)
                        if (!(item is Delegate)) listCopy.Add(CopyValue(item, map, depth + 1));
                    return listCopy;
            }
            Type type = value.GetType();
            // Past depth 7 a nested object is handed back as the same instance, so the clone
            // shares it with the original, unlike Unity, which copies serialized classes to a
            // depth of 10.
            if (type.IsPrimitive || type.IsEnum || depth > 7) return value;
            if (!type.IsValueType && !type.IsDefined(typeof(SerializableAttribute), false) && !IsEngineType(type)) return value;
            object copy = type.IsValueType ? value : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            if (!type.IsValueType || !IsEngineType(type)) CopyFields(value, copy, map, depth + 1);
            return copy;
        }
    }
}

// Stand-in for Unity's object model (UnityEngine.Object): names, ids, Instantiate, Destroy and the destroyed-equals-null rule.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Only some of Unity's flags are declared here. The numeric values of those that are match
    /// Unity's.
    /// </summary>
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSave = 52, HideAndDontSave = 61 }

    public class Object
    {
        private static int nextInstanceID = 1;
        [NonSerialized] internal int instanceID = nextInstanceID++;
        [NonSerialized] internal bool destroyed;
        private string objectName = "";
        public HideFlags hideFlags;

        public virtual string name { get => objectName; set => objectName = value; }

        public int GetInstanceID() => instanceID;

        internal static bool IsNull(Object o) => o is null || o.destroyed;

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x), yNull = IsNull(y);
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public static implicit operator bool(Object o) => !IsNull(o);

        public override bool Equals(object other) => other is Object o ? this == o : other is null && IsNull(this);

        public override int GetHashCode() => instanceID;

        public override string ToString() => name + " (" + GetType().FullName + ")";

        internal Object CloneAsset()
        {
            var copy = (Object)MemberwiseClone();
            copy.instanceID = nextInstanceID++;
            copy.destroyed = false;
            return copy;
        }

        public static T Instantiate<T>(T original) where T : Object => (T)PlayerLoopRunner.Clone(original, null, false, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);
        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object => (T)PlayerLoopRunner.Clone(original, parent, instantiateInWorldSpace, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)PlayerLoopRunner.Clone(original, null, true, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)PlayerLoopRunner.Clone(original, parent, true, position, rotation);
        public static Object Instantiate(Object original) => PlayerLoopRunner.Clone(original, null, false, null, null);
        public static Object Instantiate(Object original, Transform parent) => PlayerLoopRunner.Clone(original, parent, false, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => PlayerLoopRunner.Clone(original, null, true, position, rotation);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => PlayerLoopRunner.Clone(original, parent, true, position, rotation);

        public static void Destroy(Object obj) => PlayerLoopRunner.Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) => PlayerLoopRunner.Destroy(obj, t);
        public static void DestroyImmediate(Object obj) => PlayerLoopRunner.DestroyNow(obj);
        public static void DontDestroyOnLoad(Object target) => PlayerLoopRunner.KeepOnLoad(target);

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        /// <summary>
        /// Only components on active game objects are searched, so loaded assets such as
        /// ScriptableObject instances are never found, unlike Unity's FindObjectsOfType.
        /// </summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            if (typeof(GameObject).IsAssignableFrom(type))
                return PlayerLoopRunner.GameObjects.Where(g => g.activeInHierarchy).ToArray();
            return PlayerLoopRunner.GameObjects.Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components).Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
        }
    }
}

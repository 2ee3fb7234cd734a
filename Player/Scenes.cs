// The game's two scenes, built in code: the GameObjects the game looks up on its start path, with
// the game's own components on them. No scene files, no art.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace AirportCEO.Player
{
    public static partial class Scenes
    {
        private static Transform prefabs;

        public static void Register()
        {
            SceneManager.RegisterSceneBuilder("MainMenuWorld", BuildMainMenuWorld);
            SceneManager.RegisterSceneBuilder("SandboxWorld", BuildSandboxWorld);
        }

        // A GameObject with the given components, under parent (null: a root object).
        public static GameObject Create(string name, Transform parent, params Type[] components)
        {
            var gameObject = new GameObject(name);
            gameObject.transform.SetParent(parent, false);
            foreach (Type type in components)
                gameObject.AddComponent(type);
            return gameObject;
        }

        // A prefab: a template that is active itself but sits under an inactive holder, so that it runs
        // no messages and is found by no lookup, while Instantiate gives an active copy.
        public static GameObject Prefab(string name, params Type[] components)
        {
            if (prefabs == null)
            {
                var holder = new GameObject("Prefabs");
                holder.SetActive(false);
                prefabs = holder.transform;
            }
            return Create(name, prefabs, components);
        }

        // Gives the MonoBehaviours under root the state a scene or prefab file gives them when Unity loads it: every serialized
        // field (public or [SerializeField]) that is still null holds an empty string, array or list, or a new instance of its
        // [Serializable] class, as Unity's deserializer leaves them. Run it on built objects before they wake.
        public static void Deserialize(GameObject root)
        {
            foreach (MonoBehaviour behaviour in root.GetComponentsInChildren<MonoBehaviour>(true))
                DeserializeFields(behaviour, 0);
        }

        private static void DeserializeFields(object target, int depth)
        {
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type type = target.GetType(); type != null && type.Assembly != typeof(MonoBehaviour).Assembly; type = type.BaseType)
                foreach (FieldInfo field in type.GetFields(all))
                {
                    if (field.IsInitOnly || field.IsNotSerialized || !field.IsPublic && !field.IsDefined(typeof(SerializeField), true)) continue;
                    if (field.FieldType.IsValueType || !IsSerialized(field.FieldType)) continue;
                    object value = field.GetValue(target);
                    if (value == null)
                        field.SetValue(target, value = field.FieldType == typeof(string) ? "" : field.FieldType.IsArray ? Array.CreateInstance(field.FieldType.GetElementType(), 0)
                            : field.FieldType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                                ? Activator.CreateInstance(field.FieldType, true) : RuntimeHelpers.GetUninitializedObject(field.FieldType));
                    if (depth < 7 && !(value is string) && !(value is IList)) DeserializeFields(value, depth + 1);
                }
        }

        private static bool IsSerialized(Type type)
        {
            if (type == typeof(string)) return true;
            if (typeof(UnityEngine.Object).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface || typeof(Delegate).IsAssignableFrom(type)) return false;
            if (type.IsArray) return type.GetArrayRank() == 1 && IsElement(type.GetElementType());
            if (type.IsGenericType) return type.GetGenericTypeDefinition() == typeof(List<>) && IsElement(type.GetGenericArguments()[0]);
            return type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly;
        }

        private static bool IsElement(Type type) => type.IsPrimitive || type.IsEnum || type.IsValueType || type == typeof(string)
            || typeof(UnityEngine.Object).IsAssignableFrom(type) || !type.IsArray && !type.IsGenericType && IsSerialized(type);

        // A blank placeholder for missing art.
        public static Sprite BlankSprite() => Sprite.Create(new Texture2D(4, 4), new Rect(0f, 0f, 4f, 4f), new Vector2(0.5f, 0.5f));

        public static Sprite[] BlankSprites(int count)
        {
            var sprites = new Sprite[count];
            for (int i = 0; i < count; i++) sprites[i] = BlankSprite();
            return sprites;
        }
    }
}

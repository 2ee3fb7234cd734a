// The game's two scenes, built in code: the GameObjects the game looks up on its start path, with
// the game's own components on them. No scene files, no art.
using System;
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

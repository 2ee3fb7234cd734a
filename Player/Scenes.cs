// The game's two scenes, built in code: the GameObjects the game looks up on its start path, with
// the game's own components on them. No scene files, no art.
using UnityEngine;
using UnityEngine.SceneManagement;

namespace AirportCEO.Player
{
    public static partial class Scenes
    {
        public static void Register()
        {
            SceneManager.RegisterSceneBuilder("MainMenuWorld", BuildMainMenuWorld);
            SceneManager.RegisterSceneBuilder("SandboxWorld", BuildSandboxWorld);
        }

        public static void BuildMainMenuWorld()
        {
            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            camera.AddComponent<Camera>().orthographic = true;
        }

        public static void BuildSandboxWorld()
        {
            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            camera.AddComponent<Camera>().orthographic = true;
        }
    }
}

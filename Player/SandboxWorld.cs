// The SandboxWorld scene, built in code.
using UnityEngine;

namespace AirportCEO.Player
{
    public static partial class Scenes
    {
        public static void BuildSandboxWorld()
        {
            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            camera.AddComponent<Camera>().orthographic = true;
        }
    }
}

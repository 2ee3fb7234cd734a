// Stand-in for Unity's 2D physics and gizmos (UnityEngine.Rigidbody2D, LayerMask, Gizmos): no simulation, no drawing; values are kept.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public bool simulated = true;
        public void AddForce(Vector2 force) { }
        public void AddRelativeForce(Vector2 relativeForce) { }
        public void AddTorque(float torque) { }
    }

    public struct LayerMask
    {
        private static readonly List<string> layerNames = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int intVal) => new LayerMask { value = intVal };

        // Layers the game names are given the next free index the first time they are asked for.
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            int index = layerNames.IndexOf(layerName);
            if (index >= 0) return index;
            if (layerNames.Count >= 32) return -1;
            layerNames.Add(layerName);
            return layerNames.Count - 1;
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}

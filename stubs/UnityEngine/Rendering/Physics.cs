// Stand-in for Unity's 2D physics and gizmos (UnityEngine.Rigidbody2D, LayerMask, Gizmos): bodies move by their forces, no collisions, no drawing.
using System.Collections.Generic;

namespace UnityEngine
{
    // Each fixed step a simulated body in an active object turns the forces and torque added since the last step into velocity
    // (over its mass, slowed by its drag) and its velocity into position and rotation. No gravity (the game is seen from above).
    public class Rigidbody2D : Component
    {
        private static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        public Vector2 velocity;
        public float angularVelocity;
        public float mass = 1f;
        public float drag;
        public float angularDrag;
        public bool simulated = true;
        private Vector2 force;
        private float torque;

        public Rigidbody2D() { bodies.Add(this); }

        public void AddForce(Vector2 force) { this.force += force; }
        public void AddRelativeForce(Vector2 relativeForce) { force += (Vector2)(transform.rotation * relativeForce); }
        public void AddTorque(float torque) { this.torque += torque; }

        internal static void Simulate(float step)
        {
            bodies.RemoveAll(b => b.destroyed);
            foreach (Rigidbody2D body in bodies.ToArray())
            {
                if (!body.simulated || body.gameObject == null || !body.gameObject.activeInHierarchy) { body.force = Vector2.zero; body.torque = 0f; continue; }
                body.velocity = (body.velocity + body.force / body.mass * step) / (1f + body.drag * step);
                body.angularVelocity = (body.angularVelocity + body.torque / body.mass * step) / (1f + body.angularDrag * step);
                body.force = Vector2.zero;
                body.torque = 0f;
                Transform t = body.transform;
                t.position += (Vector3)(body.velocity * step);
                if (body.angularVelocity != 0f) t.rotation = Quaternion.Euler(0f, 0f, t.eulerAngles.z + body.angularVelocity * step);
            }
        }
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

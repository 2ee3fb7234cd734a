// Stand-in for Unity's camera (UnityEngine.Camera, RenderingPath): keeps its settings; screen/world conversions come from its transform, projection and the Screen size.
using System;

namespace UnityEngine
{
    public enum RenderingPath { UsePlayerSettings = -1, VertexLit = 0, Forward = 1, DeferredShading = 3 }

    public class Camera : Behaviour
    {
        public RenderingPath renderingPath = RenderingPath.UsePlayerSettings;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;

        /// <summary>
        /// Takes the camera of the object the tag search returns without checking it is enabled;
        /// Unity's picks an enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

        /// <summary>
        /// Always the Screen ratio and not settable, unlike Unity's Camera.aspect.
        /// </summary>
        private float aspect => (float)Screen.width / Screen.height;
        private float halfHeightAtDistance(float distance) => orthographic ? orthographicSize : distance * (float)Math.Tan(fieldOfView * 0.5f * Math.PI / 180.0);

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = halfHeightAtDistance(local.z);
            if (halfHeight == 0f) return new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, local.z);
            return new Vector3((local.x / (halfHeight * aspect) * 0.5f + 0.5f) * Screen.width, (local.y / halfHeight * 0.5f + 0.5f) * Screen.height, local.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            float nx = position.x / Screen.width * 2f - 1f, ny = position.y / Screen.height * 2f - 1f;
            if (orthographic)
            {
                Vector3 origin = transform.position + transform.rotation * new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, nearClipPlane);
                return new Ray(origin, transform.rotation * Vector3.forward);
            }
            float t = halfHeightAtDistance(1f);
            Vector3 direction = new Vector3(nx * t * aspect, ny * t, 1f);
            return new Ray(transform.position + transform.rotation * direction * nearClipPlane, (transform.rotation * direction).normalized);
        }
    }
}

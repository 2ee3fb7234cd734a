// Stand-in for Unity's renderers (UnityEngine.Renderer, SpriteRenderer, MeshRenderer, LineRenderer, TrailRenderer, ParticleSystemRenderer, MeshFilter, Mesh, Material): they keep the values set on them.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        public Vector2 mainTextureScale = Vector2.one;
        public Material() { }
        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            mainTexture = source.mainTexture;
            mainTextureScale = source.mainTextureScale;
        }
    }

    public class Renderer : Component
    {
        private Material materialValue;
        public bool enabled = true;
        public string sortingLayerName = "Default";
        public int sortingOrder;
        /// <summary>
        /// Gives the kept material or a new blank one, never a copy; Unity's gives the renderer its
        /// own instance.
        /// </summary>
        public Material material { get => materialValue ??= new Material(); set => materialValue = value; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX, flipY;
    }

    public class MeshRenderer : Renderer { }

    public class ParticleSystemRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        private List<Vector3> positions = new List<Vector3> { Vector3.zero, Vector3.zero };
        public Color startColor = Color.white, endColor = Color.white;
        public int positionCount
        {
            get => positions.Count;
            set { while (positions.Count < value) positions.Add(Vector3.zero); if (positions.Count > value) positions.RemoveRange(value, positions.Count - value); }
        }
        public void SetPosition(int index, Vector3 position)
        {
            // Grows the line to fit, whereas Unity's SetPosition leaves positionCount as is.
            if (index >= positions.Count) positionCount = index + 1;
            positions[index] = position;
        }
        public Vector3 GetPosition(int index) => positions[index];
    }

    public class TrailRenderer : Renderer { }

    public class Mesh : Object { }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }
}

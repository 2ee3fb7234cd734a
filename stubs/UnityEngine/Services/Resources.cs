// Stand-in for Unity's resource loading (UnityEngine.Resources, UnityEngine.TextAsset): reads files under <dataPath>/Resources.
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] data;
        public TextAsset() : this("") { }
        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text => new UTF8Encoding(false).GetString(data).TrimStart('\uFEFF');
        public byte[] bytes => data;
        public override string ToString() => text;
    }

    public static class Resources
    {
        private static readonly string[] textExtensions = { ".json", ".txt", ".bytes", ".xml", ".csv" };
        private static readonly string[] imageExtensions = { ".png", ".jpg", ".jpeg" };

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        /// <summary>
        /// Only text and image files are found here, and other asset kinds give null, while Unity's
        /// Resources.Load also loads prefabs, audio clips and other assets.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            string basePath = Path.Combine(Application.dataPath, "Resources", path);
            string name = Path.GetFileName(path);
            bool wantsImage = systemTypeInstance == typeof(Sprite) || systemTypeInstance == typeof(Texture2D) || systemTypeInstance == typeof(Texture);
            if (!wantsImage)
            {
                string file = textExtensions.Select(e => basePath + e).FirstOrDefault(File.Exists);
                if (file != null && systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return new TextAsset(File.ReadAllBytes(file)) { name = name };
            }
            string image = imageExtensions.Select(e => basePath + e).FirstOrDefault(File.Exists);
            if (image == null) return null;
            var texture = new Texture2D(2, 2) { name = name };
            texture.LoadImage(File.ReadAllBytes(image));
            if (systemTypeInstance == typeof(Sprite))
            {
                var sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                sprite.name = name;
                return sprite;
            }
            return systemTypeInstance.IsAssignableFrom(typeof(Texture2D)) ? texture : null;
        }
    }
}

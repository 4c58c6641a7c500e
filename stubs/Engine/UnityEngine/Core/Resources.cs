// Stand-in for UnityEngine.Resources and the plain asset classes (the Unity engine is not here): files, view files, placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly string m_Text;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Text = text ?? ""; }
        public string text => m_Text;
        public override string ToString() => m_Text;
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class RenderTexture : Texture
    {
    }

    public class Sprite : Object
    {
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public Texture2D texture { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { texture = texture, rect = rect, pivot = pivot, m_Name = texture != null ? texture.name : "" };
    }

    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Gives a new shader for any name, while Unity returns null when no shader has that name.
        /// </summary>
        public static Shader Find(string name) => new Shader { m_Name = name };
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();
        internal Material() { }
        public Material(Shader shader) { this.shader = shader; m_Name = shader != null ? shader.name : ""; }
        public Shader shader { get; set; }
        public float GetFloat(string name) => m_Props.TryGetValue(name, out var v) && v is float f ? f : 0f;
        public void SetFloat(string name, float value) => m_Props[name] = value;
        public void SetInt(string name, int value) => m_Props[name] = value;
        public void SetVector(string name, Vector4 value) => m_Props[name] = value;
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type type)
        {
            string key = type.FullName + ":" + path;
            if (s_Cache.TryGetValue(key, out var hit) && !Object.IsNull(hit)) return hit;
            Object r = null;
            string file = Path.Combine(EngineLoop.ResourcesRoot, path);
            // With no matching file, a GameObject or other asset type still comes back as a new
            // empty object, while Unity's Load returns null for a missing path.
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                foreach (var ext in new[] { ".json", ".txt" })
                    if (File.Exists(file + ext)) { r = new TextAsset(File.ReadAllText(file + ext)) { m_Name = LastSegment(path) }; break; }
                if (r == null && type == typeof(Object)) r = Load(path, typeof(GameObject));
            }
            else if (type == typeof(GameObject))
                r = File.Exists(file + ".prefab.json") ? ViewFile.Load(file + ".prefab.json") : new GameObject(LastSegment(path), true, true);
            else if (typeof(Component).IsAssignableFrom(type))
                r = ((GameObject)Load(path, typeof(GameObject))).GetComponent(type);
            else if (typeof(Object).IsAssignableFrom(type) && !type.IsAbstract && SerialRules.New(type) is Object asset)
            {
                asset.m_Name = LastSegment(path);
                r = asset;
            }
            if (r != null) s_Cache[key] = r;
            return r;
        }

        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true, progress = 1f };

        internal static string LastSegment(string path) { int i = path.LastIndexOf('/'); return i < 0 ? path : path.Substring(i + 1); }
    }
}

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        /// <summary>
        /// Gives a new, textureless sprite for any name, while Unity returns null when the atlas
        /// holds no sprite of that name.
        /// </summary>
        public Sprite GetSprite(string name) => new Sprite { m_Name = name };
    }
}

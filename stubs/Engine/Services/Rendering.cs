// Stand-in for Unity 4's rendering types: UnityEngine.Renderer, MeshRenderer, ClothRenderer, MeshFilter, Mesh,
// Material, Shader, Texture, Texture2D, Cubemap, TextureFormat, Camera, Light, LightType, LightShadows, Projector,
// ParticleSystem, TextMesh, GUITexture, Gizmos, GL and RenderSettings.
// Nothing is drawn; the types store what the scripts set so that the host (and the scripts) can read it back.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

        internal Shader(string name) { this.name = name; }

        // The same instance per name, so shaders compare with ==.
        public static Shader Find(string name)
        {
            // Any name, known or not, gives a shader here, while Unity's Find gives null for a
            // shader it cannot find.
            if (name == null) return null;
            Shader s;
            if (!found.TryGetValue(name, out s) || s == null) { s = new Shader(name); found[name] = s; }
            return s;
        }

        internal static void ResetCache() { found.Clear(); }
    }

    public class Material : Object
    {
        public Shader shader;
        // Property values by name; mainTexture, mainTextureOffset and color are "_MainTex" and "_Color".
        public Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        public Dictionary<string, Vector2> textureOffsets = new Dictionary<string, Vector2>();
        public Dictionary<string, float> floats = new Dictionary<string, float>();
        public Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
        public Dictionary<string, Color> colors = new Dictionary<string, Color>();
        internal Renderer owner;     // the renderer this is an instance of (Renderer.material)

        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }

        // Unity 4 compiles shader source; here only the name in `Shader "Name" { ... }` is taken.
        public Material(string contents)
        {
            string shaderName = "";
            int q1 = contents != null ? contents.IndexOf('"') : -1;
            int q2 = q1 >= 0 ? contents.IndexOf('"', q1 + 1) : -1;
            if (q2 > q1) shaderName = contents.Substring(q1 + 1, q2 - q1 - 1);
            shader = new Shader(shaderName);
            name = shaderName;
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            textures = new Dictionary<string, Texture>(source.textures);
            textureOffsets = new Dictionary<string, Vector2>(source.textureOffsets);
            floats = new Dictionary<string, float>(source.floats);
            vectors = new Dictionary<string, Vector4>(source.vectors);
            colors = new Dictionary<string, Color>(source.colors);
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }

        public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }
        public Texture GetTexture(string propertyName) { Texture t; return textures.TryGetValue(propertyName, out t) ? t : null; }
        public void SetTextureOffset(string propertyName, Vector2 offset) { textureOffsets[propertyName] = offset; }
        public Vector2 GetTextureOffset(string propertyName) { Vector2 v; return textureOffsets.TryGetValue(propertyName, out v) ? v : new Vector2(0f, 0f); }
        public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
        public float GetFloat(string propertyName) { float v; return floats.TryGetValue(propertyName, out v) ? v : 0f; }
        public void SetVector(string propertyName, Vector4 vector) { vectors[propertyName] = vector; }
        public Vector4 GetVector(string propertyName) { Vector4 v; return vectors.TryGetValue(propertyName, out v) ? v : new Vector4(0f, 0f, 0f, 0f); }
        public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }
        public Color GetColor(string propertyName) { Color c; return colors.TryGetValue(propertyName, out c) ? c : Color.white; }

        /// <summary>
        /// This always gives true and prepares nothing to draw with, unlike Unity's SetPass, which
        /// sets up the pass for GL drawing and can return false.
        /// </summary>
        public bool SetPass(int pass) { return true; }
    }

    public class Texture : Object
    {
        internal int widthField, heightField;
        public int width { get { return widthField; } }
        public int height { get { return heightField; } }
    }

    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12 }

    // Pixels are not kept.
    public class Texture2D : Texture
    {
        public TextureFormat format = TextureFormat.ARGB32;

        public Texture2D(int width, int height) { widthField = width; heightField = height; name = ""; }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { this.format = format; }

        public void SetPixel(int x, int y, Color color) { }
        public void Apply() { }
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }
    }

    public class Cubemap : Texture
    {
        public Cubemap() { name = ""; }
    }

    public class Mesh : Object
    {
        /// <summary>
        /// These are plain fields, so writing an element changes this mesh directly, while Unity's
        /// vertices and triangles give copied arrays that must be assigned back.
        /// </summary>
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Mesh() { name = ""; }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        // As in Unity, a filter without a mesh gets a new empty one.
        public Mesh mesh
        {
            // This gives sharedMesh itself, so edits reach every filter sharing that mesh, while
            // Unity's getter gives this filter its own copy of an assigned shared mesh.
            get { if (sharedMesh == null) sharedMesh = new Mesh(); return sharedMesh; }
            set { sharedMesh = value; }
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] sharedMaterials = new Material[0];

        public Material sharedMaterial
        {
            get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
            set
            {
                if (sharedMaterials.Length == 0) sharedMaterials = new Material[1];
                sharedMaterials[0] = value;
            }
        }

        // The renderer's own copy, made from the shared material on first access ("Name (Instance)").
        public Material material
        {
            get
            {
                if (sharedMaterials.Length == 0 || sharedMaterials[0] == null) return null;
                sharedMaterials[0] = Own(sharedMaterials[0]);
                return sharedMaterials[0];
            }
            set
            {
                if (value != null && value.owner == null) value.owner = this;
                sharedMaterial = value;
            }
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < sharedMaterials.Length; i++)
                    if (sharedMaterials[i] != null) sharedMaterials[i] = Own(sharedMaterials[i]);
                return (Material[])sharedMaterials.Clone();
            }
            set { sharedMaterials = value != null ? (Material[])value.Clone() : new Material[0]; }
        }

        Material Own(Material m)
        {
            if (m.owner == this) return m;
            var copy = new Material(m);
            copy.name = m.name + " (Instance)";
            copy.owner = this;
            return copy;
        }
    }

    public class MeshRenderer : Renderer { }
    public class ClothRenderer : Renderer { }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;

        // The first enabled Camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (GameObject go in StandIn.Engine.ActiveObjects)
                {
                    if (go.tag != "MainCamera") continue;
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }
    }

    public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3 }
    public enum LightShadows { None = 0, Hard = 1, Soft = 2 }

    public class Light : Behaviour
    {
        public LightType type = LightType.Point;
        public LightShadows shadows = LightShadows.None;
        public float intensity = 1f;
    }

    public class Projector : Behaviour { }

    public class ParticleSystem : Component
    {
        bool playing;
        public bool isPlaying { get { return playing; } }
        /// <summary>
        /// isPlaying stays true from here on, since nothing plays or ends the system, while Unity's
        /// turns false when a non-looping system finishes or is stopped.
        /// </summary>
        public void Play() { playing = true; }
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    // GUIElement in Unity 4; shown by nothing here.
    public class GUITexture : Behaviour
    {
        public Texture texture;
        public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
    }

    /// <summary>
    /// Gizmos and GL draw nothing here, unlike Unity's, which draw in the editor's views or in
    /// immediate mode.
    /// </summary>
    public static class Gizmos
    {
        public static Color color = Color.white;
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public static class GL
    {
        public const int LINES = 1;
        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void MultMatrix(Matrix4x4 mat) { }
        public static void Begin(int mode) { }
        public static void End() { }
        public static void Color(Color c) { }
        public static void Vertex(Vector3 v) { }
    }
}

namespace UnityEngine
{
    // Stand-in for Unity's RenderSettings: the scene's sky and fog colour, stored only (GM.InitNight).
    public static class RenderSettings
    {
        public static Material skybox;
        public static Color fogColor;
    }
}

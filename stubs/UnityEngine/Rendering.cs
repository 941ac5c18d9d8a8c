// Plain stand-in for part of the Unity engine: rendering and animation components that only hold their values (renderers, sprites, textures, camera, screen, particles, animator, canvas, IMGUI).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Shader : Object { public static Shader Find(string name) => new Shader { name = name }; }
    public class Material : Object { public Shader shader; public Color color = Color.white; public Material(Shader shader) { this.shader = shader; name = shader?.name ?? ""; } }

    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }
    public class Texture2D : Texture
    {
        Color[] px;
        public TextureFormat format { get; }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) { base.width = Math.Max(1, width); base.height = Math.Max(1, height); format = textureFormat; px = new Color[base.width * base.height]; Array.Fill(px, new Color(0.804f, 0.804f, 0.804f, 0.804f)); } // a new texture is grey (205 a channel), as Unity's
        public Color GetPixel(int x, int y) => px[Math.Clamp(y, 0, height - 1) * width + Math.Clamp(x, 0, width - 1)];
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) px[y * width + x] = c; }
        public void Apply() { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false) { }
    }
    public enum SpriteMeshType { FullRect, Tight }
    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100;
        public Vector4 border { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture?.name ?? "" };
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType = SpriteMeshType.Tight, Vector4 border = default) => new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, border = border, name = texture?.name ?? "" };
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0], normals = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public int[] triangles = new int[0];
        public Color[] colors = new Color[0];
        public void Clear() { vertices = new Vector3[0]; normals = new Vector3[0]; uv = new Vector2[0]; triangles = new int[0]; colors = new Color[0]; }
        public void RecalculateNormals() => normals = vertices.Select(v => Vector3.back).ToArray();
    }
    public class MeshFilter : Component { public Mesh mesh = new Mesh(); public Mesh sharedMesh { get => mesh; set => mesh = value; } }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder, sortingLayerID;
    }
    public class MeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public Vector2 size = Vector2.one;
    }
    public class LineRenderer : Renderer
    {
        Vector3[] pts = new Vector3[0];
        public bool useWorldSpace = true, loop;
        public int positionCount { get => pts.Length; set => Array.Resize(ref pts, value); }
        public void SetPosition(int index, Vector3 p) => pts[index] = p;
    }
    public class TrailRenderer : Renderer
    {
        public bool autodestruct, emitting = true;
        public void Clear() { }
    }
    [Serializable]

    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public bool isPaused { get; private set; }
        public float time { get; set; }
        IEnumerable<ParticleSystem> All(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        public void Play() => Play(true);
        public void Play(bool withChildren) { foreach (var p in All(withChildren)) { p.isPlaying = true; p.isPaused = false; } }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting) { foreach (var p in All(withChildren)) { p.isPlaying = false; p.isPaused = false; } }
        public void Clear(bool withChildren = true) { }
        public void Simulate(float t, bool withChildren = true, bool restart = true) { }
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public float length => 1;
    }
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public readonly HashSet<string> triggers = new HashSet<string>();
        public string currentState;
        public void Play(string stateName) => Play(stateName, -1, 0);
        public void Play(string stateName, int layer, float normalizedTime = 0) => currentState = stateName;
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = 0) { }
        public void SetTrigger(string name) => triggers.Add(name);
        public void SetBool(string name, bool v) => parameters[name] = v;
        public void SetFloat(string name, float v) => parameters[name] = v;
        public float GetFloat(string name) => parameters.TryGetValue(name, out var v) ? (float)v : 0;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { state = currentState };
    }

    // An orthographic camera: world and screen are related by a plain affine map.
    public class Camera : Behaviour
    {
        public float orthographicSize = 5, fieldOfView = 60, depth, nearClipPlane = 0.3f, farClipPlane = 1000;
        public static Camera main => Host.Scene().Where(g => g.tag == "MainCamera" && g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
        public float aspect { get => (float)Screen.width / Screen.height; set { } }
        float Scale => Screen.height / (2 * orthographicSize);
        public Vector3 WorldToScreenPoint(Vector3 p) { var c = transform.position; return new Vector3((p.x - c.x) * Scale + Screen.width / 2f, (p.y - c.y) * Scale + Screen.height / 2f, p.z - c.z); }
        public Vector3 ScreenToWorldPoint(Vector3 p) { var c = transform.position; return new Vector3((p.x - Screen.width / 2f) / Scale + c.x, (p.y - Screen.height / 2f) / Scale + c.y, c.z + p.z); }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }

    public sealed class Canvas : Behaviour
    {
    }
    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool interactable = true, blocksRaycasts = true, ignoreParentGroups;
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public class GUIStyleState { public Color textColor = Color.black; public Texture2D background; }
    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }
    public class GUILayoutOption { }
    public static class GUI
    {
        public static Color color = Color.white, backgroundColor = Color.white, contentColor = Color.white;
        public static void Label(Rect position, string text) { }
        public static void Label(Rect position, string text, GUIStyle style) { }
    }
    public static class GUILayout
    {
        public static void Label(string text, params GUILayoutOption[] options) { }
        public static string TextArea(string text, params GUILayoutOption[] options) => text;
    }
    public static class GUILayoutUtility
    {
    }
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawSphere(Vector3 center, float radius) { }
    }
}

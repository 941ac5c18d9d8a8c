// Plain stand-in for part of the Unity engine: rendering and animation components that only hold their values (renderers, sprites, textures, camera, screen, particles, animator, canvas, IMGUI).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Shader : Object
    {
        public static Shader Find(string name) => new Shader { name = name };
    }
    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public Shader shader;
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public void SetColor(string n, Color c) => props[n] = c;
        public Color GetColor(string n) => props.TryGetValue(n, out var v) ? (Color)v : Color.white;
        public void SetFloat(string n, float f) => props[n] = f;
        public float GetFloat(string n) => props.TryGetValue(n, out var v) ? (float)v : 0;
        public void SetInt(string n, int i) => props[n] = (float)i;
        public int GetInt(string n) => (int)GetFloat(n);
    }

    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp }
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
        public Bounds bounds;
        public void Clear() { vertices = new Vector3[0]; normals = new Vector3[0]; uv = new Vector2[0]; triangles = new int[0]; colors = new Color[0]; }
        public void RecalculateNormals() => normals = vertices.Select(v => Vector3.back).ToArray();
    }
    public class MeshFilter : Component { public Mesh mesh = new Mesh(); public Mesh sharedMesh { get => mesh; set => mesh = value; } }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder, sortingLayerID;
        public string sortingLayerName = "Default";
        public Material sharedMaterial;
    }
    public class MeshRenderer : Renderer { }
    public enum SpriteDrawMode { Simple, Sliced, Tiled }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX, flipY;
        public SpriteDrawMode drawMode;
        public Vector2 size = Vector2.one;
    }
    public enum LineTextureMode { Stretch, Tile }
    public class LineRenderer : Renderer
    {
        Vector3[] pts = new Vector3[0];
        public float startWidth = 1, endWidth = 1, widthMultiplier = 1;
        public Color startColor = Color.white, endColor = Color.white;
        public bool useWorldSpace = true, loop;
        public Gradient colorGradient = new Gradient();
        public AnimationCurve widthCurve = new AnimationCurve();
        public LineTextureMode textureMode;
        public int numCornerVertices, numCapVertices;
        public int positionCount { get => pts.Length; set => Array.Resize(ref pts, value); }
        public void SetPosition(int index, Vector3 p) => pts[index] = p;
    }
    public class TrailRenderer : Renderer
    {
        public float time = 5, startWidth = 1, endWidth = 1, widthMultiplier = 1, minVertexDistance = 0.1f;
        public bool autodestruct, emitting = true;
        public Color startColor = Color.white, endColor = Color.white;
        public Gradient colorGradient = new Gradient();
        public void Clear() { }
    }
    public enum GradientMode { Blend, Fixed }
    public struct GradientColorKey { public Color color; public float time; public GradientColorKey(Color col, float time) { color = col; this.time = time; } }
    public struct GradientAlphaKey { public float alpha, time; public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; } }
    [Serializable]
    public class Gradient
    {
        public GradientColorKey[] colorKeys = { new GradientColorKey(Color.white, 0), new GradientColorKey(Color.white, 1) };
        public GradientAlphaKey[] alphaKeys = { new GradientAlphaKey(1, 0), new GradientAlphaKey(1, 1) };
        public GradientMode mode;
        public Color Evaluate(float t)
        {
            Color c = Color.white; float al = 1;
            for (int i = 0; i < colorKeys.Length; i++) if (colorKeys[i].time <= t) c = i + 1 < colorKeys.Length ? Color.Lerp(colorKeys[i].color, colorKeys[i + 1].color, (t - colorKeys[i].time) / Math.Max(1e-6f, colorKeys[i + 1].time - colorKeys[i].time)) : colorKeys[i].color;
            for (int i = 0; i < alphaKeys.Length; i++) if (alphaKeys[i].time <= t) al = i + 1 < alphaKeys.Length ? Mathf.Lerp(alphaKeys[i].alpha, alphaKeys[i + 1].alpha, (t - alphaKeys[i].time) / Math.Max(1e-6f, alphaKeys[i + 1].time - alphaKeys[i].time)) : alphaKeys[i].alpha;
            c.a = al; return c;
        }
    }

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
    public class RuntimeAnimatorController : Object { }
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public readonly HashSet<string> triggers = new HashSet<string>();
        public string currentState;
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1;
        public bool applyRootMotion;
        public void Play(string stateName) => Play(stateName, -1, 0);
        public void Play(string stateName, int layer, float normalizedTime = 0) => currentState = stateName;
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = 0) { }
        public void SetTrigger(string name) => triggers.Add(name);
        public void SetBool(string name, bool v) => parameters[name] = v;
        public void SetFloat(string name, float v) => parameters[name] = v;
        public float GetFloat(string name) => parameters.TryGetValue(name, out var v) ? (float)v : 0;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { state = currentState };
    }

    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
    // An orthographic camera: world and screen are related by a plain affine map.
    public class Camera : Behaviour
    {
        public float orthographicSize = 5, fieldOfView = 60, depth, nearClipPlane = 0.3f, farClipPlane = 1000;
        public bool orthographic = true;
        public Color backgroundColor = Color.black;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public int cullingMask = -1;
        public Rect rect = new Rect(0, 0, 1, 1);
        public static Camera main => Host.Scene().Where(g => g.tag == "MainCamera" && g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
        public float aspect { get => (float)Screen.width / Screen.height; set { } }
        float Scale => Screen.height / (2 * orthographicSize);
        public Vector3 WorldToScreenPoint(Vector3 p) { var c = transform.position; return new Vector3((p.x - c.x) * Scale + Screen.width / 2f, (p.y - c.y) * Scale + Screen.height / 2f, p.z - c.z); }
        public Vector3 ScreenToWorldPoint(Vector3 p) { var c = transform.position; return new Vector3((p.x - Screen.width / 2f) / Scale + c.x, (p.y - Screen.height / 2f) / Scale + c.y, c.z + p.z); }
    }

    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }
    public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }
    public struct Resolution { public int width, height, refreshRate; }
    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static bool autorotateToPortrait = true, autorotateToPortraitUpsideDown, autorotateToLandscapeLeft, autorotateToLandscapeRight;
    }
    public static class SleepTimeout { public const int NeverSleep = -1, SystemSetting = -2; }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public float scaleFactor = 1, planeDistance = 100, referencePixelsPerUnit = 100;
        public int sortingOrder, sortingLayerID;
        public string sortingLayerName = "Default";
        public bool overrideSorting, pixelPerfect;
        public Camera worldCamera;
    }
    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool interactable = true, blocksRaycasts = true, ignoreParentGroups;
    }
    public class CanvasRenderer : Component
    {
        public Color color = Color.white;
        public bool cull;
        public void SetColor(Color c) => color = c;
        public Color GetColor() => color;
    }

    public class Font : Object { }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public class GUIStyleState { public Color textColor = Color.black; public Texture2D background; }
    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public FontStyle fontStyle;
        public bool wordWrap, richText = true;
        public GUIStyleState normal = new GUIStyleState();
    }
    public class GUIContent { public string text; public GUIContent(string text) { this.text = text; } }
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

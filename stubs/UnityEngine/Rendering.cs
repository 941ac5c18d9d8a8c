// Plain stand-in for part of the Unity engine: rendering and animation components that only hold their values (renderers, sprites, textures, camera, screen, particles, animator, canvas, IMGUI).
using System;
using System.Linq;

namespace UnityEngine
{
    public enum TextureFormat { RGBA32 = 4 }
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }
    public class Texture2D : Texture
    {
        Color[] px;
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) { base.width = Math.Max(1, width); base.height = Math.Max(1, height); px = new Color[base.width * base.height]; Array.Fill(px, new Color(0.804f, 0.804f, 0.804f, 0.804f)); } // a new texture is grey (205 a channel), as Unity's
        public Color GetPixel(int x, int y) => px[Math.Clamp(y, 0, height - 1) * width + Math.Clamp(x, 0, width - 1)];
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) px[y * width + x] = c; }
        /// <summary>
        /// Apply does nothing in this stub, since the pixels live only in the array, while Unity's
        /// Apply uploads the changed pixels to the GPU.
        /// </summary>
        public void Apply() { }
    }
    public class Sprite : Object
    {
        /// <summary>
        /// The rect and pivot are ignored and no texture is kept, unlike Unity's sprite, which
        /// exposes its texture, rect and pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { name = texture?.name ?? "" };
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Color[] colors = new Color[0];
        public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; colors = new Color[0]; }
        public void RecalculateNormals() { }
    }
    public class MeshFilter : Component { public Mesh mesh = new Mesh(); }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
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
        public int positionCount { get => pts.Length; set => Array.Resize(ref pts, value); }
        public void SetPosition(int index, Vector3 p) => pts[index] = p;
    }
    public class TrailRenderer : Renderer
    {
        public bool autodestruct;
    }
    public class ParticleSystem : Component { }

    public struct AnimatorStateInfo
    {
        /// <summary>
        /// length is fixed at 1 in this stub, while Unity reports the current state's length in
        /// seconds.
        /// </summary>
        public float length => 1;
    }
    public class Animator : Behaviour
    {
        public void Play(string stateName) { }
        public void Update(float deltaTime) { }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo();
    }

    // An orthographic camera: world and screen are related by a plain affine map.
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public static Camera main => Host.Scene().Where(g => g.tag == "MainCamera" && g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
        public float aspect { set { } }
        float Scale => Screen.height / (2 * orthographicSize);
        public Vector3 WorldToScreenPoint(Vector3 p) { var c = transform.position; return new Vector3((p.x - c.x) * Scale + Screen.width / 2f, (p.y - c.y) * Scale + Screen.height / 2f, p.z - c.z); }
        public Vector3 ScreenToWorldPoint(Vector3 p) { var c = transform.position; return new Vector3((p.x - Screen.width / 2f) / Scale + c.x, (p.y - Screen.height / 2f) / Scale + c.y, c.z + p.z); }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed in this stub, while Unity reports the size of the actual
        /// window.
        /// </summary>
        public static int width { get; } = 1080;
        public static int height { get; } = 1920;
    }

    public sealed class Canvas : Behaviour
    {
    }
    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool interactable = true, blocksRaycasts = true;
    }

    public enum TextAnchor { UpperLeft, UpperCenter }
    public class GUIStyleState { public Color textColor = Color.black; }
    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }
    public class GUILayoutOption { }
    public static class GUI
    {
        public static void Label(Rect position, string text, GUIStyle style) { }
    }
    public static class GUILayout
    {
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

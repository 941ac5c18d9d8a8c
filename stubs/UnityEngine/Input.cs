// Plain stand-in for part of the Unity engine: Input (touches, mouse, keys) as the host sets them for a frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        LeftShift = 304, LeftControl = 306, Menu = 319, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }

    public static class Input
    {
        internal class State
        {
            public bool anyDown;
            public readonly List<Touch> touches = new List<Touch>();
            public readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
            public readonly bool[] mouseDown = new bool[3], mouseUp = new bool[3];
        }
        internal static State next = new State(), cur = new State();
        static readonly bool[] mouseHeld = new bool[3], nextHeld = new bool[3];
        static readonly HashSet<KeyCode> releaseNext = new HashSet<KeyCode>();
        static Vector3 mouse, nextMouse;
        internal static void AddTouch(Vector2 pos, TouchPhase phase)
        {
            // fingerId is the touch's order within its frame; in Unity it stays with one finger
            // across frames.
            var id = next.touches.Count;
            next.touches.Add(new Touch { fingerId = id, position = pos, phase = phase });
            if (id != 0) return;
            nextMouse = pos;
            if (phase == TouchPhase.Began) { SetMouse(0, true); next.anyDown = true; }
            else if (phase == TouchPhase.Ended || phase == TouchPhase.Canceled) SetMouse(0, false);
        }
        internal static void SetMouse(int b, bool down)
        {
            if (down) { next.mouseDown[b] = true; next.anyDown = true; } else next.mouseUp[b] = true;
            nextHeld[b] = down;
        }
        internal static void PressKey(KeyCode k) { next.down.Add(k); next.anyDown = true; }
        internal static void BeginFrame()
        {
            cur = next; next = new State();
            mouse = nextMouse;
            for (int i = 0; i < 3; i++) mouseHeld[i] = nextHeld[i] || cur.mouseDown[i];
            foreach (var k in releaseNext) { cur.up.Add(k); }
            releaseNext.Clear();
            // Each pressed key is released one frame later, so GetKeyUp always follows GetKeyDown
            // by one frame; Unity reports a key up only when the key is released.
            foreach (var k in cur.down) { releaseNext.Add(k); }
        }
        internal static void EndFrame() { for (int i = 0; i < 3; i++) if (cur.mouseUp[i]) mouseHeld[i] = false; cur = new State(); }
        internal static void Reset() { next = new State(); cur = new State(); releaseNext.Clear(); mouse = nextMouse = Vector3.zero; for (int i = 0; i < 3; i++) mouseHeld[i] = nextHeld[i] = false; }
        public static Vector3 mousePosition => mouse;
        public static int touchCount => cur.touches.Count;
        public static Touch GetTouch(int index) => cur.touches[index];
        public static bool anyKeyDown => cur.anyDown;
        public static bool GetMouseButton(int button) => mouseHeld[button] || cur.mouseDown[button];
        public static bool GetKeyDown(KeyCode key) => cur.down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => cur.up.Contains(key);
    }
}

// Stand-in for UnityEngine.Input: the host sets the mouse and keys; one touch mirrors the mouse's left button.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only these three members exist, and GetTouch fills just position and deltaTime; Unity's
    /// Touch also carries phase, deltaPosition, tapCount and more.
    /// </summary>
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public float deltaTime { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Delete = 127,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        LeftShift = 304, LeftControl = 306, Menu = 319, Mouse0 = 323, Mouse1, Mouse2
    }

    public static class Input
    {
        // Host-set state, and the edges seen at the start of the current frame.
        static readonly HashSet<int> held = new HashSet<int>(), downPending = new HashSet<int>(), upPending = new HashSet<int>();
        static HashSet<int> down = new HashSet<int>(), up = new HashSet<int>();
        static Vector3 mouse;

        public static bool multiTouchEnabled { get; set; } = true;
        public static Vector3 mousePosition => mouse;

        // Host setters.
        public static void SetMousePosition(Vector3 position) => mouse = position;
        public static void SetMouseButton(int button, bool isDown) => Set((int)KeyCode.Mouse0 + button, isDown);
        public static void SetKey(KeyCode key, bool isDown) => Set((int)key, isDown);

        static void Set(int code, bool isDown)
        {
            if (isDown ? held.Add(code) : held.Remove(code))
            {
                (isDown ? downPending : upPending).Add(code);
            }
        }

        internal static void BeginFrame()
        {
            down = new HashSet<int>(downPending);
            up = new HashSet<int>(upPending);
            downPending.Clear();
            upPending.Clear();
        }

        internal static void Reset()
        {
            foreach (var s in new[] { held, downPending, upPending, down, up }) s.Clear();
            mouse = Vector3.zero;
            multiTouchEnabled = true;
        }

        public static bool GetMouseButton(int button) => held.Contains((int)KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => down.Contains((int)KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => up.Contains((int)KeyCode.Mouse0 + button);
        public static bool GetKeyDown(KeyCode key) => down.Contains((int)key);

        /// <summary>
        /// The mouse's left button counts as one touch here; in Unity, mouse clicks on a desktop do
        /// not add to touchCount.
        /// </summary>
        public static int touchCount => GetMouseButton(0) || GetMouseButtonDown(0) || GetMouseButtonUp(0) ? 1 : 0;

        public static Touch GetTouch(int index)
        {
            if (index != 0 || touchCount == 0)
            {
                throw new ArgumentException("Index out of bounds.");
            }
            return new Touch
            {
                position = new Vector2(mouse.x, mouse.y), deltaTime = Time.unscaledDeltaTime,
            };
        }
    }
}

// Stand-in for UnityEngine.Input, KeyCode, Touch and TouchPhase: keys fed by the start, no pointer.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static HashSet<KeyCode> next = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();

        /// <summary>The key is down during the next frame and up in the frame after.</summary>
        public static void Press(KeyCode key) { next.Add(key); }

        internal static void Clear() { next.Clear(); down.Clear(); up.Clear(); }

        internal static void Frame()
        {
            up = down;
            down = next;
            next = new HashSet<KeyCode>();
        }

        public static bool GetKey(KeyCode key) { return down.Contains(key); }
        /// <summary>
        /// The same test as GetKey, because a key fed by Press is down for one frame only; in Unity
        /// GetKey stays true while the key is held.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key) && !down.Contains(key); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
        public static Vector3 mousePosition { get { return Vector3.zero; } }
        public static int touchCount { get { return 0; } }
        public static Touch GetTouch(int index) { return new Touch(); }
        public static string inputString { get { return ""; } }
    }

    public enum KeyCode
    {
        Space = 32, Escape = 27, Mouse0 = 323,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, D = 100, F = 102, G = 103, H = 104, Q = 113, S = 115, W = 119, X = 120,
        Home = 278, F1 = 282, F2 = 283
    }

    public enum TouchPhase { Moved = 1, Ended = 3 }

    public struct Touch
    {
        public Vector2 position { get; }
        public Vector2 deltaPosition { get; }
        public TouchPhase phase { get; }
    }
}

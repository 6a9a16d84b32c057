// Stand-in for UnityEngine (Unity engine): Input (keys pressed through Engine.PressKey, tilt from Engine.Acceleration, the pointer at Engine.Pointer) and KeyCode.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        X = 120,
        UpArrow = 273,
        DownArrow = 274
    }

    public static class Input
    {
        private static readonly object gate = new object();
        private static HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        private static HashSet<KeyCode> down = new HashSet<KeyCode>();
        private static HashSet<KeyCode> up = new HashSet<KeyCode>();

        public static Vector3 acceleration
        {
            get { return Engine.Acceleration; }
        }

        public static Vector3 mousePosition
        {
            get { return Engine.Pointer; }
        }

        public static bool GetKey(KeyCode key)
        {
            return down.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return up.Contains(key);
        }

        internal static void Press(KeyCode key)
        {
            lock (gate)
            {
                pressed.Add(key);
            }
        }

        // Start of a frame: last frame's keys come up, the newly pressed ones go down.
        internal static void BeginFrame()
        {
            lock (gate)
            {
                up = down;
                down = pressed;
                pressed = new HashSet<KeyCode>();
            }
        }

        internal static void ResetAll()
        {
            lock (gate)
            {
                pressed = new HashSet<KeyCode>();
                down = new HashSet<KeyCode>();
                up = new HashSet<KeyCode>();
            }
        }
    }
}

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

        public static Vector3 acceleration
        {
            get { return Engine.Acceleration; }
        }

        public static Vector3 mousePosition
        {
            get { return Engine.Pointer; }
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }

        internal static void Press(KeyCode key)
        {
            lock (gate)
            {
                pressed.Add(key);
            }
        }

        // Start of a frame: the keys pressed since the last frame go down for this one.
        internal static void BeginFrame()
        {
            lock (gate)
            {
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
            }
        }
    }
}

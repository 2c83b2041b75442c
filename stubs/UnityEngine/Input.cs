// Stand-in for Unity's UnityEngine.Input. Nothing is read from a device: no key, mouse button or
// touch is ever down, and the pointer stays where it starts.
using System;

namespace UnityEngine
{
    public static class Input
    {
        public static Vector3 mousePosition { get; private set; }

        public static Vector2 mouseScrollDelta
        {
            get { return Vector2.zero; }
        }

        public static bool touchSupported { get; set; } = true;

        public static Touch[] touches
        {
            get { return new Touch[0]; }
        }

        public static Touch GetTouch(int index)
        {
            throw new ArgumentException("Index out of bounds.");
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return false;
        }

        public static bool GetMouseButton(int button)
        {
            return false;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return false;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return false;
        }
    }
}

// Stand-in for Unity's UnityEngine.Input. Nothing is read from a device: the caller (a test or the
// host) moves the pointer, presses and releases mouse buttons and keys with the stand-in methods
// (SetMousePosition, PressMouseButton, ReleaseMouseButton, PressKey, ReleaseKey; not Unity API).
// As in Unity, "down" and "up" answer for the one frame that sees the change: the next frame
// stepped. No touch is ever on the screen and the scroll wheel stays still.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        // The held mouse buttons (boxed ints) and keys, and the frame that sees each one's last change.
        private static readonly HashSet<object> _held = new HashSet<object>();
        private static readonly Dictionary<object, int> _changeFrame = new Dictionary<object, int>();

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
            return Changed(key, false);
        }

        public static bool GetMouseButton(int button)
        {
            return _held.Contains(button);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return Changed(button, true);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return Changed(button, false);
        }

        /// <summary>Stand-in: moves the pointer (screen pixels, origin bottom left).</summary>
        public static void SetMousePosition(Vector3 position)
        {
            mousePosition = position;
        }

        /// <summary>Stand-in: presses a mouse button (0 left, 1 right, 2 middle).</summary>
        public static void PressMouseButton(int button)
        {
            Set(button, true);
        }

        public static void ReleaseMouseButton(int button)
        {
            Set(button, false);
        }

        public static void PressKey(KeyCode key)
        {
            Set(key, true);
        }

        public static void ReleaseKey(KeyCode key)
        {
            Set(key, false);
        }

        /// <summary>Nothing held, the pointer at the origin: EngineLoop.Reset starts the clock again.</summary>
        internal static void Reset()
        {
            _held.Clear();
            _changeFrame.Clear();
            mousePosition = Vector3.zero;
        }

        private static void Set(object input, bool down)
        {
            if (down ? _held.Add(input) : _held.Remove(input))
            {
                _changeFrame[input] = Time.frameCount + 1;
            }
        }

        private static bool Changed(object input, bool down)
        {
            return _held.Contains(input) == down && _changeFrame.TryGetValue(input, out var frame) && frame == Time.frameCount;
        }
    }
}

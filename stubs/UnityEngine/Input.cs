// Stand-in for Unity's UnityEngine.Input. Nothing is read from a device: the host or a test sets
// the state with the stand-in methods (PressKey, ReleaseKey, SetMousePosition, PressMouseButton,
// ReleaseMouseButton, SetMouseScrollDelta, SetTouches, ResetState; not Unity API). A press or
// release counts as "down"/"up" from the moment it is set until the end of the next frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private const int MouseButtons = 7;
        private static readonly HashSet<KeyCode> _heldKeys = new HashSet<KeyCode>();
        private static readonly Dictionary<KeyCode, int> _keyDownFrame = new Dictionary<KeyCode, int>();
        private static readonly Dictionary<KeyCode, int> _keyUpFrame = new Dictionary<KeyCode, int>();
        private static readonly bool[] _heldButtons = new bool[MouseButtons];
        private static readonly int[] _buttonDownFrame = NoFrames();
        private static readonly int[] _buttonUpFrame = NoFrames();
        private static Vector2 _scrollDelta;
        private static int _scrollFrame = int.MinValue;
        private static Touch[] _touches = new Touch[0];

        public static Vector3 mousePosition { get; private set; }

        public static Vector2 mouseScrollDelta
        {
            get { return ThisFrame(_scrollFrame) ? _scrollDelta : Vector2.zero; }
        }

        public static bool touchSupported { get; set; } = true;

        public static bool multiTouchEnabled { get; set; } = true;

        public static Touch[] touches
        {
            get { return (Touch[])_touches.Clone(); }
        }

        public static int touchCount
        {
            get { return _touches.Length; }
        }

        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= _touches.Length)
            {
                throw new ArgumentException("Index out of bounds.");
            }
            return _touches[index];
        }

        public static bool GetKey(KeyCode key)
        {
            return _heldKeys.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return _keyDownFrame.TryGetValue(key, out var frame) && ThisFrame(frame);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return _keyUpFrame.TryGetValue(key, out var frame) && ThisFrame(frame);
        }

        public static bool GetMouseButton(int button)
        {
            return ValidButton(button) && _heldButtons[button];
        }

        public static bool GetMouseButtonDown(int button)
        {
            return ValidButton(button) && ThisFrame(_buttonDownFrame[button]);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return ValidButton(button) && ThisFrame(_buttonUpFrame[button]);
        }

        /// <summary>Stand-in: the key goes down (GetKeyDown this frame and the next, GetKey until released).</summary>
        public static void PressKey(KeyCode key)
        {
            if (_heldKeys.Add(key))
            {
                _keyDownFrame[key] = Time.frameCount;
            }
        }

        /// <summary>Stand-in: the key goes up (GetKeyUp this frame and the next).</summary>
        public static void ReleaseKey(KeyCode key)
        {
            if (_heldKeys.Remove(key))
            {
                _keyUpFrame[key] = Time.frameCount;
            }
        }

        /// <summary>Stand-in: moves the mouse (screen pixels, origin bottom left).</summary>
        public static void SetMousePosition(Vector3 position)
        {
            mousePosition = position;
        }

        /// <summary>Stand-in: presses a mouse button (0 left, 1 right, 2 middle).</summary>
        public static void PressMouseButton(int button)
        {
            if (ValidButton(button) && !_heldButtons[button])
            {
                _heldButtons[button] = true;
                _buttonDownFrame[button] = Time.frameCount;
            }
        }

        /// <summary>Stand-in: releases a mouse button.</summary>
        public static void ReleaseMouseButton(int button)
        {
            if (ValidButton(button) && _heldButtons[button])
            {
                _heldButtons[button] = false;
                _buttonUpFrame[button] = Time.frameCount;
            }
        }

        /// <summary>Stand-in: the scroll wheel moves by this much this frame and the next.</summary>
        public static void SetMouseScrollDelta(Vector2 delta)
        {
            _scrollDelta = delta;
            _scrollFrame = Time.frameCount;
        }

        /// <summary>Stand-in: the touches now on the screen (none when called with nothing).</summary>
        public static void SetTouches(params Touch[] touches)
        {
            _touches = touches == null ? new Touch[0] : (Touch[])touches.Clone();
        }

        /// <summary>Stand-in: nothing pressed, no touches, mouse at the origin.</summary>
        public static void ResetState()
        {
            _heldKeys.Clear();
            _keyDownFrame.Clear();
            _keyUpFrame.Clear();
            for (int i = 0; i < MouseButtons; i++)
            {
                _heldButtons[i] = false;
                _buttonDownFrame[i] = int.MinValue;
                _buttonUpFrame[i] = int.MinValue;
            }
            _scrollFrame = int.MinValue;
            _touches = new Touch[0];
            mousePosition = Vector3.zero;
        }

        private static bool ThisFrame(int frame)
        {
            return frame != int.MinValue && Time.frameCount - frame <= 1 && Time.frameCount >= frame;
        }

        private static bool ValidButton(int button)
        {
            if (button < 0 || button >= MouseButtons)
            {
                throw new ArgumentException("Invalid mouse button index.");
            }
            return true;
        }

        private static int[] NoFrames()
        {
            var frames = new int[MouseButtons];
            for (int i = 0; i < frames.Length; i++)
            {
                frames[i] = int.MinValue;
            }
            return frames;
        }
    }
}

// Stand-in for UnityEngine's Input and KeyCode (Unity engine, not available here): the mouse and keys as the host sets them
// before a frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27,
    }

    public static class Input
    {
        static bool s_mouse;
        static bool s_prevMouse;
        static Vector3 s_prevMousePosition;
        static readonly HashSet<KeyCode> s_keys = new HashSet<KeyCode>();

        // Host: the mouse in screen pixels.
        public static Vector3 mousePosition { get; set; }

        public static bool multiTouchEnabled { get; set; } = true;

        // Host: the left button held down or not from the next frame on.
        public static void SetMouseButton(bool down)
        {
            s_mouse = down;
        }

        // Host: the key counts as pressed during the next frame.
        public static void PressKey(KeyCode key)
        {
            s_keys.Add(key);
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && s_mouse;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && s_mouse && !s_prevMouse;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && !s_mouse && s_prevMouse;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return s_keys.Contains(key);
        }

        // "Mouse X"/"Mouse Y": the mouse's movement since the last frame, with Unity's default sensitivity 0.1; others are 0.
        public static float GetAxis(string axisName)
        {
            if (axisName == "Mouse X")
                return (mousePosition.x - s_prevMousePosition.x) * 0.1f;
            if (axisName == "Mouse Y")
                return (mousePosition.y - s_prevMousePosition.y) * 0.1f;
            return 0f;
        }

        internal static void EndFrame()
        {
            s_prevMouse = s_mouse;
            s_prevMousePosition = mousePosition;
            s_keys.Clear();
        }

        internal static void Clear()
        {
            s_mouse = false;
            s_prevMouse = false;
            mousePosition = Vector3.zero;
            s_prevMousePosition = Vector3.zero;
            s_keys.Clear();
        }
    }
}

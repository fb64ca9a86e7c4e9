// Stand-in for UnityEngine's Input (no device: axes, keys and mouse buttons are set by the driver).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();
        static readonly HashSet<KeyCode> _pressedThisFrame = new HashSet<KeyCode>();

        public static Vector3 mousePosition
        {
            get { return Vector3.zero; }
        }

        public static float GetAxis(string axisName)
        {
            float value;
            return _axes.TryGetValue(axisName, out value) ? value : 0f;
        }

        // A key pressed by the driver is down and released within the one frame that follows.
        public static bool GetKeyDown(KeyCode key)
        {
            return _pressedThisFrame.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return _pressedThisFrame.Contains(key);
        }

        public static bool GetMouseButton(int button)
        {
            return _pressedThisFrame.Contains(MouseKey(button));
        }

        static KeyCode MouseKey(int button)
        {
            return KeyCode.Mouse0 + button;
        }

        internal static void SetAxisValue(string axis, float value)
        {
            _axes[axis] = value;
        }

        internal static void PressKey(KeyCode key)
        {
            _pressedThisFrame.Add(key);
        }

        internal static void EndFrame()
        {
            _pressedThisFrame.Clear();
        }

        internal static void ResetState()
        {
            _axes.Clear();
            _pressedThisFrame.Clear();
        }
    }
}

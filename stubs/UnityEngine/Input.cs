// Stand-in for UnityEngine's Input (no device: axes, keys and mouse buttons are set by the driver).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();
        static readonly HashSet<KeyCode> _downThisFrame = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> _upThisFrame = new HashSet<KeyCode>();

        public static Vector3 mousePosition
        {
            get { return Vector3.zero; }
        }

        public static float GetAxis(string axisName)
        {
            float value;
            return _axes.TryGetValue(axisName, out value) ? value : 0f;
        }

        // A key pressed by the driver is down in the frame that follows and released in the next one.
        public static bool GetKeyDown(KeyCode key)
        {
            return _downThisFrame.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return _upThisFrame.Contains(key);
        }

        public static bool GetMouseButton(int button)
        {
            return _downThisFrame.Contains(MouseKey(button));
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
            _downThisFrame.Add(key);
        }

        internal static void EndFrame()
        {
            _upThisFrame.Clear();
            _upThisFrame.UnionWith(_downThisFrame);
            _downThisFrame.Clear();
        }

        internal static void ResetState()
        {
            _axes.Clear();
            _downThisFrame.Clear();
            _upThisFrame.Clear();
        }
    }
}

using System;
using UnityEngine;

namespace Host
{
    // The player's finger: a click lands during a frame's Update, as the event system delivers it,
    // so what the click destroys is gone at the end of that frame.
    internal sealed class Pointer : MonoBehaviour
    {
        static Pointer _current;

        Action _click;

        // Runs one frame with the click delivered in it.
        public static void Click(Action click)
        {
            if (_current == null)
            {
                var go = new GameObject("Pointer");
                DontDestroyOnLoad(go);
                _current = go.AddComponent<Pointer>();
            }
            _current._click = click;
            Driver.Frame();
            if (_current != null)
            {
                _current._click = null;
            }
        }

        void Update()
        {
            Action click = _click;
            _click = null;
            if (click == null)
            {
                return;
            }
            try
            {
                click();
            }
            catch (Exception e)
            {
                // As the event system does: the listener's exception is logged, the frame goes on.
                Debug.LogException(e);
            }
        }
    }
}

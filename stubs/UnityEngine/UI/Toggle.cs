// Stand-in for UnityEngine.UI's Toggle (a stored on/off state that reports its changes).
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Toggle : Selectable
    {
        [SerializeField]
        bool _isOn = true;
        [SerializeField]
        ToggleEvent _onValueChanged = new ToggleEvent();

        public ToggleEvent onValueChanged
        {
            get { return _onValueChanged; }
        }

        // Setting a new value fires onValueChanged with it.
        public bool isOn
        {
            get { return _isOn; }
            // No toggle group or checkmark graphic, unlike Unity's Toggle.
            set
            {
                if (_isOn == value)
                {
                    return;
                }
                _isOn = value;
                onValueChanged.Invoke(value);
            }
        }

        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }
    }
}

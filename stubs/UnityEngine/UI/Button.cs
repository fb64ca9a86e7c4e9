// Stand-in for UnityEngine.UI's Button (a click is its onClick being invoked).
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : Selectable
    {
        [SerializeField]
        ButtonClickedEvent _onClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get
            {
                if (_onClick == null)
                {
                    _onClick = new ButtonClickedEvent();
                }
                return _onClick;
            }
            set { _onClick = value; }
        }

        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }
    }
}

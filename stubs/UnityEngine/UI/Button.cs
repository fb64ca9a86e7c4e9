// Stand-in for UnityEngine.UI's Button (a click is its onClick being invoked).
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : Selectable
    {
        [SerializeField]
        ButtonClickedEvent _onClick = new ButtonClickedEvent();

        /// <summary>
        /// Get only here; Unity's Button also has a setter.
        /// </summary>
        public ButtonClickedEvent onClick
        {
            get { return _onClick; }
        }

        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }
    }
}

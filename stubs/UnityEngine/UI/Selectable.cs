// Stand-in for UnityEngine.UI's Selectable (no navigation: the neighbours are none; selecting sets the event system's selection).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [SerializeField]
        bool _interactable = true;

        public bool interactable
        {
            get { return _interactable; }
            set { _interactable = value; }
        }

        public virtual bool IsInteractable()
        {
            return _interactable;
        }

        public virtual void Select()
        {
            // Unity does nothing when there is no current event system; this stub throws in that
            // case.
            EventSystem.current.SetSelectedGameObject(gameObject);
        }

        public virtual Selectable FindSelectableOnLeft()
        {
            return null;
        }

        public virtual Selectable FindSelectableOnRight()
        {
            return null;
        }

        public virtual Selectable FindSelectableOnUp()
        {
            return null;
        }

        public virtual Selectable FindSelectableOnDown()
        {
            return null;
        }
    }
}

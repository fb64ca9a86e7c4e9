// Stand-in for UnityEngine.EventSystems' EventSystem (no pointer: keeps the selection; raycasts hit nothing).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        static EventSystem _current;
        GameObject _selected;

        static EventSystem()
        {
            Driver.ResetHooks += () => _current = null;
        }

        // Never null: the enabled one in the scene, else one made on an object kept across scene loads.
        public static EventSystem current
        {
            get
            {
                if (_current == null)
                {
                    foreach (var system in FindObjectsOfType<EventSystem>())
                    {
                        if (system.isActiveAndEnabled)
                        {
                            _current = system;
                            break;
                        }
                    }
                }
                if (_current == null)
                {
                    // Unity never creates an EventSystem here; its current is null when no system
                    // is enabled.
                    var holder = new GameObject("EventSystem");
                    DontDestroyOnLoad(holder);
                    _current = holder.AddComponent<EventSystem>();
                }
                return _current;
            }
        }

        public GameObject currentSelectedGameObject
        {
            get { return _selected; }
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            // Only stores the object; Unity also sends deselect and select events to the old and
            // new selection.
            _selected = selected;
        }

        public bool IsPointerOverGameObject()
        {
            return false;
        }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
        }

        void OnEnable()
        {
            if (_current == null)
            {
                _current = this;
            }
        }

        void OnDisable()
        {
            if (_current == this)
            {
                _current = null;
            }
        }
    }
}

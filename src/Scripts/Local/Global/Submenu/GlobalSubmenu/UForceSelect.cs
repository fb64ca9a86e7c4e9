/*
 * On non-mobile platforms, pins the selection to this object's Selectable. After enabling, it
 * selects itself through a zero-delay Invoke, and each frame it reselects whenever another object
 * holds the selection. It skips frames where it is not interactable or the left mouse button is
 * held. Disabling clears the selection, and on mobile the component disables itself.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UForceSelect : MonoBehaviour
{
    EventSystem _eventSystem;
    Selectable _selectable;

    void Start()
    {
        _eventSystem = EventSystem.current;
        _selectable = GetComponent<Selectable>();
    }

    void OnEnable()
    {
        if (Application.isMobilePlatform)
        {
            enabled = false;
            return;
        }

        Invoke("SelectMe", 0f);
    }

    void OnDisable()
    {
        if (_eventSystem)
        {
            _eventSystem.SetSelectedGameObject(null);
        }
    }

    void Update()
    {
        if(!_selectable.IsInteractable())
        {
            return;
        }

        if (Input.GetMouseButton(0))
        {
            return;
        }

        GameObject current = _eventSystem.currentSelectedGameObject;
        if (current != gameObject)
        {
            SelectMe();
        }
    }

    void SelectMe()
    {
        if(_selectable)
        {
            _selectable.Select();
        }
        else
        {
            Debug.LogError("Missing         _selectable.Select(); " + name);
        }
    }

}

/*
 * On non-mobile platforms, keeps keyboard or gamepad focus on some UI element. Whenever nothing is
 * selected, or the selected object is inactive in the hierarchy, this object's Selectable is
 * selected, unless the left mouse button is held. With forceSelect it also selects itself on a
 * deferred Invoke when enabled, and disabling clears the selection.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UFirstSelect : MonoBehaviour
{
    public bool forceSelect;
    EventSystem _eventSystem;
    Selectable _selectable;

    void Awake()
    {
        _eventSystem = EventSystem.current;
        _selectable = GetComponent<Selectable>();
    }

    void OnEnable()
    {
        if (Application.isMobilePlatform)
        {
            // Disabling the component on mobile also stops Update from running.
            enabled = false;
            return;
        }

        if (forceSelect)
        {
            //Not invoke immediately due to input logic is not clear processed in button.
            Invoke("SelectMe", 0f);
        }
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
        if(Input.GetMouseButton(0))
        {
            return;
        }

        if (!_eventSystem)
        {
            _eventSystem = EventSystem.current;
        }

        GameObject current = _eventSystem.currentSelectedGameObject;
        if (!current || !current.activeInHierarchy)
        {
            SelectMe();
        }
    }

    void SelectMe()
    {
        _selectable.Select();
    }

}

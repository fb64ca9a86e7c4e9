/*
 * Clicking asks the UI manager to display the target submenu, passing true as the second argument.
 */
using UnityEngine;

public class UActivateSubmenuButton : UBaseButton
{
    public UISubmenu target;

    protected override void OnClickActionLogic()
    {
        PrefabSingleton<UIManager>.GetInstance.OrderDisplaySubmenu(target, true);
    }

    protected override void UpdateVisualsActionLogic()
    {
    }
}

/*
 * Button that flips the shop root's active state, showing it when hidden and hiding it when shown.
 */
using UnityEngine;

public class UShopButton : UBaseButton {
    public RectTransform shopRoot;

    protected override void OnClickActionLogic()
    {
        shopRoot.gameObject.SetActive(!shopRoot.gameObject.activeSelf);
    }

    protected override void UpdateVisualsActionLogic()
    {
        return;
    }
}

/*
 * Button that opens the IAP popup with a null argument and has no visuals to update.
 */
using UnityEngine;

public class UShowIAPPopup : UBaseButton
{
	protected override void OnClickActionLogic()
	{
		PrefabSingleton<UIManager>.GetInstance.DisplayIAPPopup(null);
	}

	protected override void UpdateVisualsActionLogic()
	{
	}
}

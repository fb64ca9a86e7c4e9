/*
 * Button that opens the pause UI through UIManager when clicked; it has no visual state to update.
 */
using UnityEngine;

public class UPauseGameButton : UBaseButton
{
    protected override void OnClickActionLogic()
    {
        PrefabSingleton<UIManager>.GetInstance.PauseGameUI();
    }

    protected override void UpdateVisualsActionLogic()
    {
            
    }
}

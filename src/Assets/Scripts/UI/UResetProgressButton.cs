/*
 * Button that resets the player's progress on the PlayerAccount singleton, obtained through
 * GetOrCreateInstance; it has no visual state to update.
 */
using UnityEngine;

public class UResetProgressButton : UBaseButton
{
    protected override void OnClickActionLogic()
    {
        UnitySingleton<PrireRel.Account.PlayerAccount>.GetOrCreateInstance.ResetProgress();
    }

    protected override void UpdateVisualsActionLogic()
    {
    }
}

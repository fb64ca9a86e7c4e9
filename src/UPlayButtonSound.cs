/*
 * Button with no click or visual logic of its own; any behaviour comes from UBaseButton.
 */
using UnityEngine;

public class UPlayButtonSound : UBaseButton {

    protected override void OnClickActionLogic()
    {
        
    }

    protected override void UpdateVisualsActionLogic()
    {
        return;
    }

}

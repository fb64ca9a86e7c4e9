/*
 * Button with no click action that plays the base click sound only when playSound is set.
 */
using PrireRel.Account;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UButtonWatchVideo : UBaseButton
{
    public bool playSound = false;
    protected override void OnClickActionLogic()
    {   

    }

    protected override void PlayButtonSound() 
    {
        if(playSound)
        {
            base.PlayButtonSound();
        }
    }

    protected override void UpdateVisualsActionLogic()
    {
    }
}

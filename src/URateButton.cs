/*
 * Button that records the app as rated, then opens a rating URL taken from its inspector fields;
 * the click sound plays only when playSound is set.
 */
using PrireRel.Account;
using UnityEngine;

/// <summary>
/// This should be placed on the RateButton
/// </summary>
public class URateButton : UBaseButton {
    public string Android_RateURL = "google.com";
    public string Amazon_RateURL = "google.com";
    public string iOS_RateURL = "google.com";

    public bool playSound = true;

    protected override void OnClickActionLogic()
    {
        // Setting AppRated keeps UIManager.CheckDisplayUnityPopup from offering the rate popup
        // again.
        PlayerAccount.GetInstance.AppRated.Value = true;
        string url = iOS_RateURL;
        url = Android_RateURL;

        Application.OpenURL(url);
    }

    protected override void PlayButtonSound()
    {
        if (playSound)
            base.PlayButtonSound();
    }

    protected override void UpdateVisualsActionLogic()
    {
        return;
    }
}

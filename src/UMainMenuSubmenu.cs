/*
 * Main-menu submenu where the back button closes an open rate popup instead of exiting the game.
 */
using UnityEngine;

public class UMainMenuSubmenu : UISubmenu {

    public URatePopup ratePopup;
    public GameObject startGameButtonGO;

    protected override void OnBackButtonPressed()
    {
        if (ratePopup.IsOpen)
        {
            ratePopup.ClosePopup();
        }
    }

    protected override bool ShouldExitGameOnBackButtonClick()
    {
        if (ratePopup.IsOpen) return false;

        return true;
    }

    /// <summary>
    /// The start button is hidden as soon as deactivation begins.
    /// </summary>
    protected override void OnDeactivateStarted()
    {
        base.OnDeactivateStarted();
        startGameButtonGO.SetActive(false);
    }
}

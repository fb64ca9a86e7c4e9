/*
 * The settings menu, whose back key opens the main menu instead of quitting the game.
 */
using UnityEngine;

public class USettingsSubmenu : UISubmenu
{
    protected override void OnBackButtonPressed()
    {
        PrefabSingleton<UIManager>.GetInstance.OpenMainMenu();
    }

    protected override bool ShouldExitGameOnBackButtonClick()
    {
        return false;
    }
}

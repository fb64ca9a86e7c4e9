/*
 * Button that switches the localization system to the language set in the inspector, English by
 * default.
 */
using UnityEngine;

public class USetLanguageButton : UBaseButton
{
    public AutoLocalization.AvailableLanguage targetLanguage = AutoLocalization.AvailableLanguage.English;

    protected override void OnClickActionLogic()
    {
        AutoLocalization.LocalizationData.Entity.ChangeLanguage(targetLanguage);
    }

    protected override void UpdateVisualsActionLogic()
    {
        return;
    }
}

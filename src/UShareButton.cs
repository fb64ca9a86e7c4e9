/*
 * Shares a screenshot with localized text; shareTextId is a localization key, and the player's
 * score fills any format placeholder.
 */
using UnityEngine;

public class UShareButton : UBaseButton {

    public NativeShare NativeShare;
    public string androidURL;
    public string iosURL;
    public string shareTextId = "Hell yeah, i'm sharing screen!";

    protected override void OnClickActionLogic()
    {
        string text = AutoLocalization.LocalizationData.Entity.GetLocalizedText(shareTextId);

        // Any failure while formatting is swallowed, so the unformatted localized text is shared
        // instead.
        try
        {
            var score = PlayerCar.GetInstance.Score;
            text = string.Format(text, score);
        }
        catch (System.Exception)
        {
        }

        this.NativeShare.ShareScreenshotWithText(text);
    }

    protected override void UpdateVisualsActionLogic()
    {
    }
}

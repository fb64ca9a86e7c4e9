/*
 * On each enable, fills its Text with a localized ad notice, or hides itself when ads are disabled
 * or interstitials are turned off in the remote settings. If
 * ShouldShowInterstitialAdBySessionCount is true, the play-after-ad text is shown. Otherwise the
 * crashes-to-next-ad text is formatted with the remaining count and the localized font is applied.
 */
using AutoLocalization;
using UnityEngine;
using UnityEngine.UI;

public class UCrashesToNextAd : MonoBehaviour
{

    Text _text;
    string CrashesToNextAd_Key = "Crashes_To_Next_Ad";
    string PlayGameAfterAd_Key = "Play_Game_After_Ad";

    void OnEnable()
    {
        if (GameConfig.GetInstance.AdsDisabled)
        {
            gameObject.SetActive(false);
            return;
        }

        if (!GameConfig.GetInstance.RemoteSettings.InterstitialEnabled)
        {
            gameObject.SetActive(false);
            return;
        }
        
        if (_text == null)
        {
            _text = GetComponent<Text>();
        }

        if (!_text)
        {
            Debug.LogError("Missing text: " + gameObject.name);
            return;
        }

        AdsManager ad = AdsManager.GetInstance;
        string localized;
        if (ad.ShouldShowInterstitialAdBySessionCount())
        {
            localized = LocalizationData.Entity.GetLocalizedText(PlayGameAfterAd_Key);
        }
        else
        {
            localized = LocalizationData.Entity.GetLocalizedText(CrashesToNextAd_Key);
            int crashes = ad.GetCrashesToNextAd();
            // The crash count fills the {0} placeholder; with 3 crashes left, {0} becomes 3.
            localized = string.Format(localized, crashes);
        }

        _text.text = localized;
        _text.font = LocalizationData.Entity.GetLocalizedFont();
    }
}

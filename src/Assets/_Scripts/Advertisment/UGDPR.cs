/*
 * Runs the consent flow at startup and keeps the consent popups in step with the values stored on
 * the player account. Awake wires every button, copies the stored choices into the toggles, and
 * then either shows the start popup or, once consent is stored, goes straight to the game scene.
 * Accepting saves consent and loads the game scene. The settings popup writes the toggles back to
 * the account on save. Escape closes it and discards any unsaved toggle changes.
 */
using PrireRel.Account;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// This MonoBehaviour handles the complete GDPR approval process
/// </summary>
public class UGDPR: MonoBehaviour
{
    public GameObject popupStart;
    public Button acceptButton;
    public Button settingsButton;

    public GameObject popupSettings;
    public Button saveSettingsButton;
    public GameObject popupWarning;
    public Button closeWarningButton;

    public Button buttonLearnMore;
    public Button buttonPrivacyPolicy;

    /// <summary>
    /// Opened in the external browser by the two link buttons.
    /// </summary>
    public string linkLearnMore = "https://www.publisher.example/mobile-user-privacy/";
    public string linkPrivacyPolicy = "http://www.publisher.example/mobile-apps-privacy-policy/";

    public Toggle togglePersonalizedContent;
    public Toggle toggleInterestBasedAds;

    private PlayerAccount _playerAccount;

    private bool _warningEnabled = false;

    /// <summary>
    /// Compared against the active scene name so the game scene is not reloaded when this component
    /// already runs inside it.
    /// </summary>
    private string GAME_SCENE_NAME = "_GameScene";

    void Awake()
    {
        _playerAccount = PlayerAccount.GetOrCreateInstance;

        acceptButton.onClick.AddListener(AcceptStartPopup);
        settingsButton.onClick.AddListener(DisplaySettings);
        saveSettingsButton.onClick.AddListener(SaveSettings);
        closeWarningButton.onClick.AddListener(CloseWarning);

        // Runs after the account is fetched, so the toggles start from the saved values rather
        // than their inspector defaults.
        ResetSettings();

        buttonLearnMore.onClick.AddListener(ButtonClick_LearnMore);
        buttonPrivacyPolicy.onClick.AddListener(ButtonClick_PrivacyPolicy);

        // Consent is stored on the account, so a player who accepted once skips the start popup on
        // later launches.
        if (!_playerAccount.GDPR_Accepted.Value)
        {
            DisplayStartPopup();
        }
        else
        {
            HandleAlreadyAcceptedGDPR();
        }
    }

    private void ResetSettings()
    {
        togglePersonalizedContent.isOn = _playerAccount.GDPR_PersonalizedContent.Value;
        toggleInterestBasedAds.isOn = _playerAccount.GDPR_InterestBasedAds.Value;
    }

    private void CloseWarning()
    {
        popupWarning.gameObject.SetActive(false);
    }

    private void ButtonClick_LearnMore()
    {
        Application.OpenURL(linkLearnMore);
    }

    private void ButtonClick_PrivacyPolicy()
    {
        Application.OpenURL(linkPrivacyPolicy);
    }

    private void DisplaySettings()
    {
        // The settings button always opens without the warning, so saving from here never shows
        // the warning popup.
        DisplaySettings(false);
    }

    public void DisplaySettings(bool warningEnabled)
    {
        popupSettings.gameObject.SetActive(true);
        _warningEnabled = warningEnabled;
    }

    private void SaveSettings()
    {
        // Computed before the writes below; comparing afterwards would always report no change.
        var personalizedContentChanged = _playerAccount.GDPR_PersonalizedContent.Value != togglePersonalizedContent.isOn ||
        _playerAccount.GDPR_InterestBasedAds.Value != toggleInterestBasedAds.isOn;

        _playerAccount.GDPR_PersonalizedContent.Value = togglePersonalizedContent.isOn;
        _playerAccount.GDPR_InterestBasedAds.Value = toggleInterestBasedAds.isOn;


        popupSettings.gameObject.SetActive(false);

        // The warning appears only when the popup was opened with warningEnabled true and at least
        // one of the two toggles differs from its stored value.
        if (_warningEnabled && personalizedContentChanged)
        {
            popupWarning.gameObject.SetActive(true);
        }
    }

    public void DisplayStartPopup()
    {
        popupStart.gameObject.SetActive(true);
    }

    private void HandleAlreadyAcceptedGDPR()
    {
        // Outside the game scene the scene is loaded; inside it, only the start popup is hidden.
        if (SceneManager.GetActiveScene().name != GAME_SCENE_NAME)
        {
            LoadGameScene();
        }
        else
        {
            popupStart.gameObject.SetActive(false);
        }
    }

    private void LoadGameScene()
    {
        SceneManager.LoadScene(GAME_SCENE_NAME);
    }

    private void AcceptStartPopup()
    {
        _playerAccount.GDPR_Accepted.Value = true;
        popupStart.gameObject.SetActive(false);
        LoadGameScene();
    }

    /// <summary>
    /// Escape reverts the toggles to the stored values, so changes made without pressing save are
    /// dropped.
    /// </summary>
    private void LateUpdate()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            popupSettings.gameObject.SetActive(false);
            ResetSettings();
        }
    }
}

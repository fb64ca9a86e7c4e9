/*
 * Popup submenu whose back button and Hide both deactivate it through Deactivate(false), without
 * exiting the game. Every frame it hides removeAdsRoot once the player account reports ads
 * removed.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class UIAPPopup : UISubmenu, IPopup
{
    private IAPButton[] _iaps;
    public GameObject removeAdsRoot;

    private void Start()
    {
        Init();
    }

    public void Hide()
    {
        Deactivate(false);
    }

    protected override void OnDeactivateStarted()
    {
        base.OnDeactivateStarted();
    }

    protected override void OnBackButtonPressed()
    {
        Hide();
    }

    protected override bool ShouldExitGameOnBackButtonClick()
    {
        return false;
    }

    private void Update()
    {
        // Checked every frame, so the remove-ads option disappears as soon as the account flag
        // turns true while the popup is open.
        if (_playerAccount.AdsRemoved.Value)
        {
            removeAdsRoot.gameObject.SetActive(false);
        }
    }
}

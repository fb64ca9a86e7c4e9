/*
 * Popup that awards a given coin amount. Activate(int, action) sets the amount and the completion
 * callback. TakeMoney plays the coin animation, then invokes the callback and deactivates the
 * popup. The parameterless Activate logs an error and falls back to 666 coins.
 */
using UnityEngine;
using UnityEngine.UI;

public class UReceiveCoinsPopup : UISubmenu, IPopup
{
    public UCoinAnimationManager coinAnimationController;

    public Text _moneyReceivedText;
    public Button getRewardButton;

    private UnityEngine.Events.UnityAction _action;
    private int _targetMoney = 666;

    public void Activate(int targetMoney, UnityEngine.Events.UnityAction action)
    {
        _action = action;
        _targetMoney = targetMoney;
        // The button is re-enabled on every activation because TakeMoney disables it.
        getRewardButton.interactable = true;
        getRewardButton.gameObject.SetActive(true);

        _moneyReceivedText.text = string.Empty + targetMoney;

        base.Activate();
    }
    public override void Activate()
    {
        _targetMoney = 666;
        getRewardButton.interactable = true;
        getRewardButton.gameObject.SetActive(true);

        Debug.LogError("Should not be called!");

        base.Activate();
    }

    private void Awake()
    {
        // Listener added once in Awake, so repeated activations do not stack clicks.
        getRewardButton.onClick.AddListener(TakeMoney);
    }

    protected override void OnBackButtonPressed()
    {
        if (getRewardButton.interactable)
            TakeMoney();
    }

    public void TakeMoney()
    {
        // Disabling first means a second click or a back press cannot start the animation twice.
        getRewardButton.interactable = false;
        coinAnimationController.StartAnimation(OnCoinAnimationEnded, _targetMoney);
    }

    private void OnCoinAnimationEnded()
    {
        if (_action != null)
        {
            _action();
        }

        Deactivate(false);
    }

    protected override bool ShouldExitGameOnBackButtonClick()
    {
        return false;
    }
}

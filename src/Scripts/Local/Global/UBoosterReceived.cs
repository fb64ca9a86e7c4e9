/*
 * Popup that announces a received booster. It opens only through Activate with a name and a
 * callback, because the plain Activate throws. The reward button and the back button both run the
 * callback and then play the hide animation, and the back button never exits the game.
 */
using UnityEngine;
using UnityEngine.UI;

public class UBoosterReceived : UISubmenu, IPopup
{
    public Text boosterText;
    public Button getRewardButton;

    UnityEngine.Events.UnityAction _action;

    public void Activate(string boosterName, UnityEngine.Events.UnityAction action)
    {
        _action = action;
        getRewardButton.interactable = true;
        getRewardButton.gameObject.SetActive(true);
        boosterText.text = boosterName;
        base.Activate();
    }

    override public void Activate()
    {
        throw new System.NotSupportedException();
    }

    void Awake()
    {
        getRewardButton.onClick.AddListener(Hurray);
    }

    protected override void OnBackButtonPressed()
    {
        Hurray();
    }

    public void Hurray()
    {
        _action();
        PlayHideAnimation();
    }

    protected override bool ShouldExitGameOnBackButtonClick()
    {
        return false;
    }
}

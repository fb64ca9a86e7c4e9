/*
 * Reward submenu shown after a completed mission. Taking the reward refreshes the mission, plays a
 * 50-coin animation, and then asks UIManager to end the game after 0.35 s.
 */
using PrireRel.Challenges;
using UnityEngine;
using UnityEngine.UI;

public class UMissionCompletedSubmenu : UISubmenu
{
    public UCoinAnimationManager coinAnimationController;

    public Button getRewardButton;
    private EasyTween _easyTween;
    private MissionManager _missionManager;

    private int coinOnCompletedMission = 50;

    public override void Activate()
    {
        base.Activate();
        _easyTween = GetComponent<EasyTween>();
        // The click listener and the MissionManager reference are set in Activate, so TakeMoney
        // relies on Activate having run first.
        getRewardButton.onClick.AddListener(TakeMoney);

        _missionManager = UnitySingleton<MissionManager>.GetInstance;
    }

    protected override void OnBackButtonPressed()
    {
        if (getRewardButton.interactable)
            TakeMoney();
    }

    public void TakeMoney()
    {
        // Disabling the button first stops a second click or back press from refreshing the
        // mission again.
        getRewardButton.interactable = false;
        _missionManager.RefreshMission();
        coinAnimationController.StartAnimation(OnCoinAnimationEnded, coinOnCompletedMission);
    }

    private void OnCoinAnimationEnded()
    {
        PrefabSingleton<UIManager>.GetInstance.HandleGameEnded(0.35f);
    }

    protected override bool ShouldExitGameOnBackButtonClick()
    {
        return false;
    }
}

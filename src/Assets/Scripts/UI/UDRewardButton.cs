/*
 * Reward button driven by the account's DRewardManager. On Start it opens the tween with the
 * reward label if the reward is ready, and otherwise hides itself, the tween and the button.
 * GetReward asks the manager to open the reward, shows a coin popup for rewardMoney only on
 * success, and closes the tween either way.
 */
using PrireRel.Account;
using UnityEngine;
using UnityEngine.UI;

public class UDRewardButton : MonoBehaviour
{
    public int rewardMoney = 150;
    public Text rewardMoneyLabel;
    public Button rewardButton;
    public EasyTween rewardTween;

    DRewardManager _rewardManager;

    /// <summary>
    /// Defaults to true, which shows the reward whether or not it is ready.
    /// </summary>
    public bool DEBUG_ForceAvailable = true;

    private void Start() 
    {
        _rewardManager = PlayerAccount.GetOrCreateInstance.DRewardManager;
        bool shouldActivate = _rewardManager.IsRewardReady;
        if(DEBUG_ForceAvailable)
        {
            shouldActivate = true;
        }
        if(shouldActivate)
        {
            rewardMoneyLabel.text = rewardMoney.ToString();
            if(!rewardTween.IsObjectOpened())
            {
                rewardTween.OpenCloseObjectAnimation();
            }
        }
        else 
        {
            gameObject.SetActive(false);
            rewardTween.gameObject.SetActive(false);
            rewardButton.gameObject.SetActive(false);
        }
    }

    public void GetReward()
    {
        bool operationSuccess = _rewardManager.TryOpenReward();
        if(operationSuccess) 
        {
            UIManager manager = PrefabSingleton<UIManager>.GetInstance;
            manager.DisplayReceiveCoins(rewardMoney);
        }
        if(rewardTween.IsObjectOpened()) 
        {
            rewardTween.OpenCloseObjectAnimation();
        }
    }
}

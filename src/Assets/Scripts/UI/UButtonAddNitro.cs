/*
 * Button that sells a timed nitro perk for 100 coins, and only while the player car is alive.
 * Without enough coins it opens the purchase popup with PurchaseNitro as the follow-up. Any
 * completed purchase charges the coins, adds the perk and runs the same close-then-hide sequence
 * that Start also schedules on a timer.
 */
using PrireRel.Account;
using PrireRel.GameManagement;
using PrireRel.Perk;
using UnityEngine;

public class UButtonAddNitro : UBaseButton
{
    private const int NITRO_COST = 100;
    public EasyTween tweener;

    float nitroTime = 3;
    
    protected override void Start()
    {
        base.Start();
        Invoke("Deactivate", 7); //deactivate after 7 seconds anyway
    }
    private void Deactivate()
    {
        // The open-state check keeps a second call, from the timer or from a purchase, from
        // reopening the tween.
        if(tweener.IsObjectOpened())
        {
            tweener.OpenCloseObjectAnimation();
        }
        Invoke("DeactivateGameObject", 2);
    }
    private void DeactivateGameObject()
    {
        gameObject.SetActive(false);
    }
    protected override void OnClickActionLogic()
    {
        if(!PlayerCar.GetInstance.IsAlive)
        {
            return;
        }
        if(NITRO_COST > PlayerAccount.GetOrCreateInstance.GetCoinsTotal)
        {
            PrefabSingleton<UIManager>.GetInstance.DisplayIAPPopup(PurchaseNitro);
        }
        else 
        {
            PurchaseNitro();
        }
        
    }
    private void PurchaseNitro()
    {
        PlayerAccount account = PlayerAccount.GetOrCreateInstance;
        account.PayCoins(NITRO_COST);

        AddNitroToPlayer(nitroTime);
        
        Deactivate();
    }
    private void AddNitroToPlayer(float time)
    {
        PlayerCar playerCar = PlayerCar.GetInstance;
        playerCar.AddPerk(typeof(NitroPerk), time);
    }

    protected override void UpdateVisualsActionLogic()
    {
    }
}

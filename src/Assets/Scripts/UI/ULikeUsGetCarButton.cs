using UnityEngine;

/// <summary>
/// Unlocks a "like us" car: opens the game's page, then gives the centred car for free.
/// </summary>
public class ULikeUsGetCarButton : UBaseButton, ICarShopButton
{
    public string likeUsURL = "https://www.facebook.com";

    public void Display(PlayerCar car)
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    protected override void OnClickActionLogic()
    {
        Application.OpenURL(likeUsURL);
        PrefabSingleton<UIManager>.GetInstance.shopSubmenu.PurchaseCenteredCar();
    }

    protected override void UpdateVisualsActionLogic()
    {
    }
}

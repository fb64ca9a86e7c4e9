using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Buys the centred car for coins; it shows the price and can be clicked while the player has enough coins.
/// </summary>
public class UPurchaseCarButton : UBaseButton, ICarShopButton
{
    public Text priceText;

    private PlayerCar _car;

    public void Display(PlayerCar car)
    {
        _car = car;
        gameObject.SetActive(true);
        priceText.text = car.coinsCost.ToString();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    private void FixedUpdate()
    {
        if (_car)
        {
            _button.interactable = _car.HasEnoughCoins;
        }
    }

    protected override void OnClickActionLogic()
    {
        PrefabSingleton<UIManager>.GetInstance.shopSubmenu.PurchaseCenteredCar();
    }

    protected override void UpdateVisualsActionLogic()
    {
    }

    protected override void PlayButtonSound()
    {
        SoundManager.GetInstance.PlayBuyCarSound();
    }
}

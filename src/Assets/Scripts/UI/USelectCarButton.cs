using UnityEngine;

/// <summary>
/// Makes the centred (owned) car the one the player drives.
/// </summary>
public class USelectCarButton : UBaseButton, ICarShopButton
{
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
        PrefabSingleton<UIManager>.GetInstance.shopSubmenu.SelectCenteredCar();
    }

    protected override void UpdateVisualsActionLogic()
    {
    }

    protected override void PlayButtonSound()
    {
        SoundManager.GetInstance.PlaySelectCarSound();
    }
}

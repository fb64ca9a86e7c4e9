/*
 * Makes a blinking image blink while the player car is poisoned, using the car's start and end
 * poison events subscribed in Start.
 */
using UnityEngine;

public class UPoisonScreen : MonoBehaviour
{
    public BlinkingImage blinkingImage;

    private void Start()
    {
        var playerCar = PlayerCar.GetInstance;
        playerCar.onStartPoison += OnStartPoison;
        playerCar.onEndPoison += OnEndPoison;
    }

    private void OnStartPoison()
    {
        blinkingImage.IsBlinking = true;
    }

    private void OnEndPoison()
    {
        blinkingImage.IsBlinking = false;
    }
}

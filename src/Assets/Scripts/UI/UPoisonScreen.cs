using UnityEngine;

public class UPoisonScreen : MonoBehaviour
{
    public BlinkingImage blinkingImage;

    private void Start()
    {
        var c = PlayerCar.GetInstance;
        c.onStartPoison += OnStartPoison;
        c.onEndPoison += OnEndPoison;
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

/*
 * Displays the player car's Benzin value as text, refreshed on every physics step.
 */
using UnityEngine;

public class UPlayerBenzin : MonoBehaviour
{
    public UnityEngine.UI.Text text;

    private PlayerCar _playerCar;

    private void Start()
    {
        _playerCar = PlayerCar.GetInstance;

        DisplayBenzin();
    }

    private void FixedUpdate()
    {
        DisplayBenzin();
    }

    private void DisplayBenzin()
    {
        text.text = _playerCar.Benzin + "";
    }
}

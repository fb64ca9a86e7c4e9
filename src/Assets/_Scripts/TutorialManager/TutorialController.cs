using System;
using UnityEngine;

/// <summary>
/// Shows a control hint (tap or swipe) until the player switches lane, then reports the direction.
/// </summary>
public class TutorialController : MonoBehaviour
{
    private Action<int> _onPerformed;
    private PlayerCar _playerCar;

    public void StartTutorial(Action<int> onPerformed)
    {
        _onPerformed = onPerformed;
        gameObject.SetActive(true);

        _playerCar = PlayerCar.GetInstance;
        _playerCar.AddOnSwitchLaneAction(OnPlayerSwitchedLane);
    }

    private void OnPlayerSwitchedLane(int direction)
    {
        _playerCar.RemoveSwitchLaneAction(OnPlayerSwitchedLane);
        _onPerformed(direction);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}

/*
 * Hint that deactivates its GameObject the first time the player car switches lanes.
 */
using UnityEngine;

public class UTapToRide : MonoBehaviour
{
	private PlayerCar _playerCar;

	private void Start ()
	{
		_playerCar = PlayerCar.GetInstance;
		_playerCar.AddOnSwitchLaneAction (OnSwitchedLane);
	}

	private void OnSwitchedLane (int direction)
	{
		gameObject.SetActive (false);
	}
}

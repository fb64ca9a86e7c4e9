/*
 * Keeps a coin on its lane. Each speed update snaps x to _targetValueLane, zeroes sideways
 * velocity and sets forward velocity from CalculateStraightSpeed.
 */
using UnityEngine;

public class CoinCarMotor : CarMotor {

	protected override void UpdateSpeed()
	{
		var targetVelocity = (Vector2)MotorVelocity;
		var prevVelocity = (Vector2)MotorVelocity;
		
		targetVelocity[1] = CalculateStraightSpeed;
		
		transform.position = new Vector3(_targetValueLane, transform.position.y, transform.position.z);
		targetVelocity[0] = 0;
		
		SetVelocity(targetVelocity, prevVelocity);
	}
}

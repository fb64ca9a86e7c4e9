using UnityEngine;

public class CoinCarMotor : CarMotor {

	protected override void UpdateSpeed()
	{
		var curVelocity = (Vector2)MotorVelocity;
		var curVelocity2 = (Vector2)MotorVelocity;
		
		curVelocity[1] = CalculateStraightSpeed;
		
		var curLane = transform.position[0];
		var targetMod = _targetValueLane - curLane;
		var turnRideSpeed = CalculateTurnRideSpeed();
		
		transform.position = new Vector3(_targetValueLane, transform.position.y, transform.position.z);
		curVelocity[0] = 0;
		
		SetVelocity(curVelocity, curVelocity2);
	}
}

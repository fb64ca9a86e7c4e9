/*
 * Hazard that leaves lives alone. On each car's first touch it switches the car's lane in a random
 * direction and applies a fixed oil time of 0.3.
 */
using PrireRel.Loot;
using UnityEngine;

public class Oil : RoadHitch
{
	internal float Time = 1f;

	public override bool AffectLife
	{
		get
		{
			return false;
		}
	}

	protected override void DoTriggerWithCar(Car car)
	{
		car.CarController.SwitchLaneRandomDirection();

		var oilTime = 0.3f;
		car.CarController.OnOil(oilTime);
	}
}

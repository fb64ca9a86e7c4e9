/*
 * Hazard whose life effect is set in the inspector; it adds no contact effect of its own.
 */
using UnityEngine;

public class RoadObstacle : RoadHitch
{
	public bool _affectLife;

	public override bool AffectLife
	{
		get { return _affectLife; }
	}

	protected override void DoTriggerWithCar(Car car)
	{
	}
}

/*
 * Base for road hazards. It checks its tag in Start, destroys itself 30 seconds later, and runs
 * the subclass effect at most once per car by recording victims.
 */
using System.Collections.Generic;
using PrireRel.Loot;
using UnityEngine;

public abstract class RoadHitch : MonoBehaviour
{
	public abstract bool AffectLife { get; }

	private HashSet<Car> victims = new HashSet<Car>();

	private void Start()
	{
		if (!gameObject.CompareTag("RoadHitch"))
		{
			Debug.LogError("RoadHitch tag must be RoadHitch!");
		}

		Destroy(gameObject, 30f);
	}

	public void OnTriggerWithCar(Car car)
	{
		if (victims.Contains(car))
		{
			return;
		}

		DoTriggerWithCar(car);
		victims.Add(car);
	}

	protected abstract void DoTriggerWithCar(Car car);
}

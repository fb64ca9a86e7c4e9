/*
 * Abstract component that issues a command to a target Car.
 */
using UnityEngine;

public abstract class CarCommand : MonoBehaviour
{
	public abstract void OrderCommand (Car targetCar);
}

/*
 * Keeps a static registry of active cop cars: each adds itself on `Activate` and removes itself in
 * `OnDisable`. Two static lookups scan the registry and return the nearest cop whose `CanOvertake`
 * reports a danger to the target car, or null when none does.
 */
using PrireRel;
using System.Collections.Generic;
using UnityEngine;

public class CopCar : ObstacleCar
{
    public static List<CopCar> allCopCars = new List<CopCar>();

    public override void Activate()
    {
        base.Activate();
        allCopCars.Add(this);
    }

    protected void OnDisable()
    {
        allCopCars.Remove(this);
    }

    /// <summary>
    /// Tests every registered cop against the given lane. The 10000 start means larger distances
    /// are never picked.
    /// </summary>
    public static CopCar DangerousCarCopOnLane (Car targetCar, Lane lane)
    {
        float min_distance = 10000f;
        
        CopCar closestCop = null;
        for (int i=0; i<allCopCars.Count;i++)
        {
            CopCar c = allCopCars [i];
             
            float dist = 0;
            bool dangerous = c.CanOvertake (targetCar, lane, out dist);
            if (dangerous && dist < min_distance)
            {
                closestCop = c;
                min_distance = dist;
            }
        }
        
        return closestCop;
    }

    /// <summary>
    /// Unlike the lane version, this skips stopped cops and cops with no current lane, and tests
    /// each cop against its own lane.
    /// </summary>
    public static CopCar DangerousCopCar (Car  targetCar)
    {
        float min_distance = 10000f;
        CopCar closestCop = null;
        for (int i=0; i<allCopCars.Count; i++)
        {
            CopCar c = allCopCars [i];
            if (c.CarMotor.Stopped)
                continue;

            Lane l = c.CarController.CurrentLane;
            if (!l)
                continue;

            float dist = 0;
            bool dangerous = c.CanOvertake (targetCar, l, out dist);
            if (dangerous && dist < min_distance)
            {
                closestCop = c;
                min_distance = dist;
            }
        }

        return closestCop;
    }
}

/// <summary>
/// Adds nothing to the base controller and only requires a `CopCar` on the same object.
/// </summary>
[RequireComponent(typeof(CopCar))]
public class CopCarController : BaseCarController
{
}

/*
 * Every 0.3 s after activation, `CheckLane` picks a lane for an overtaking car. It starts from the
 * lanes the road block allows, drops the lanes of nearby cars that `isDanger` flags, and prefers a
 * remaining lane whose direction matches the car's. If none remain, it falls back to the lane of
 * the dangerous car `GetFarCar` returns, then calls `SwitchLane`. The three lists are reused and
 * cleared before and after each pass.
 */
using UnityEngine;
using System.Collections.Generic;
using PrireRel;

public class OvertakingCarController : BaseCarController
{
    private List<Car> allCars = new List<Car>();
    private List<Car> dangerCars = new List<Car>();
    private List<Lane> availableLanes = new List<Lane>();

    public override void SetActivated (bool v)
    {
        base.SetActivated (v);
        if (v)
        { 
            // First check after 0.3 s, then every 0.3 s until `OnDisable` cancels it.
            InvokeRepeating ("CheckLane", 0.3f, 0.3f); 
        } 
    } 

    protected void OnDisable()
    {
        CancelInvoke ();
    }

	private void CheckLane ()  
    { 
        if (!_activated)
        {
            return;
        }

		allCars.Clear();
		dangerCars.Clear ();
        availableLanes.Clear ();


        //[1] get available lanes

		PrireRel.Road.RoadBlock block = _car.CalculateCurrentRoadBlock;
		for (int i = 0; i < block.GetLanesAvailableForCar(_car).Length; i++)  
        {
			Lane l = block.GetLanesAvailableForCar (_car) [i];
			availableLanes.Add (l); 
		}
        
        
        //[2] find dangerous cars

        Lane bestLane = null;
        // Fills `allCars` with cars within one road-block length of this car.
        Car.CalculateClosestCars(allCars, _car, PrireRel.Road.RoadBlock.ROAD_LENGTH);
		for (int i = 0; i < allCars.Count; i++) 
        {
			Car c = allCars [i];

			if (isDanger (c)) 
            {
				dangerCars.Add (c);

				// A dangerous car makes its lane unavailable, even if several cars share that
				// lane.
				availableLanes.Remove (c.CarController.CurrentLane);
			} 
		}

		if (availableLanes.Count > 0) 
        {
			bestLane = GetBestSafeLane (availableLanes);
		}

		// if road not found,
		// we have to get the car
		// that travels the farthest
        if (bestLane == null)
        {
            Car bestCar = GetFarCar(dangerCars);
            bestLane = bestCar.CarController.CurrentLane;
        }

		SwitchLane (bestLane);

		dangerCars.Clear ();
		availableLanes.Clear ();
		allCars.Clear ();
	}

	/// <summary>
	/// Returns the first lane whose direction matches the car's. Otherwise it returns the first
	/// lane in the list, or null when the list is empty.
	/// </summary>
	private Lane GetBestSafeLane(List<Lane> safeLanes)
	{
        for (int i = 0; i < safeLanes.Count; i++)
        {
            Lane l = safeLanes[i];
            if(l.isOppositePlayer == _carMotor.DirectionOppositePlayer)
            {
                return l;
            }
        }


        for (int i=0; i < safeLanes.Count; i++) {
			Lane lane = safeLanes [i];

			return lane;
		}
        
        return null;
    }
}

using PrireRel.Situation;
using System.Collections.Generic;
using System;
using PrireRel.Road;
using UnityEngine;

/// <summary>
/// Base class for any logic controlling car, extends MonoBeahviour
/// </summary>
[RequireComponent(typeof(Car))]
public abstract class BaseCarController : MonoBehaviour
{
    /// <summary>
    /// Assigned by InitComponents, which must run before any lane or speed call here.
    /// </summary>
    protected CarMotor _carMotor;
	protected Car _car;
    bool _controlLost;

    /// <summary>
    /// Car inner flag that allow any controlling logic inner timeout. Used internaly for oil
    /// but may be taken into account any class that extends this abstract class
    /// </summary>
    protected bool _activated = true;
	
    /// <summary>
    /// Init car components, have to be called in any constructor for any class
    /// that extends this class 
    /// </summary>
    public virtual void InitComponents() {
        _car = GetComponent<Car>();
        _car.onRoadBlockSwitched += OnEnteredNewRoadBlock;
        _car.onEnteredLaneCountChangeRoadSegment += OnEnteredLaneCountChangeRoadSegment;
        _carMotor = _car.CarMotor;
    }

    /// <summary>
    /// While control is lost, SwitchLaneByDirection refuses every change. Both the flag and the
    /// motor's oil state are restored on the main thread after loseControlTime.
    /// </summary>
    internal void OnOil(float loseControlTime)
    {
        _controlLost = true;
        _car.CarMotor.OnOil(true);
        Loom.QueueOnMainThread(() =>
        {
            _controlLost = false;
            _car.CarMotor.OnOil(false);
        }, loseControlTime);
    } 

	public virtual void SetActivated(bool v) {
		_activated = v;
	}

    void OnEnteredLaneCountChangeRoadSegment()
    {
        CheckCanRideCurrentLane();
    }

    void OnEnteredNewRoadBlock() {
        CheckCanRideCurrentLane();
    }

    /// <summary>
    /// CalculateCurrentRoadBlock can itself raise onRoadBlockSwitched and re-enter this method. The
    /// nested call finds the block already stored, so it does not recurse further.
    /// </summary>
    private void CheckCanRideCurrentLane() {
		RoadBlock current = _car.CalculateCurrentRoadBlock;
        if (!current.HasLane(_car, _movementLane)) {
            UpdateCurrentLane();
        }
    }
	
    public void UpdateCurrentLane() {
       RoadBlock current = _car.CalculateCurrentRoadBlock;

        Lane bestFitLane = current.GetBestFitLane(_car);
        SwitchLane(bestFitLane);
    }

    public Lane CurrentLane {
        get {
            return _movementLane;
        }
    }
 
    /// <summary>
    /// Method moves car to Lane according to direction parameter
    /// </summary>
    /// <param name="direction">Left or right direction </param>
    public bool SwitchLaneByDirection(int direction) {
        // Lane changes are refused while control is lost to oil.
        if (_controlLost) return false;

		if (direction == 0) {
			return false;
		}

		if (!_car.enabled) {
			return false;
		}

		RoadBlock current = _car.CalculateCurrentRoadBlock;
		if (!current) { 
			Debug.LogError("Missing current road!");
			return false;
		}
        Lane lane = current.GetNextLane(_car, direction);

        if (lane != null) {
            SwitchLane(lane);
            return true;
        } else {
            // With no lane on that side, the move to the current lane is re-issued so the motor
            // target is reset. Returning false lets callers try the other side.
            SwitchLane(CurrentLane);
            return false;
        }
    }

    public Lane MovementLane { get { return _movementLane; } }
    private Lane _movementLane;
    
    protected void SwitchLane(Lane lane) {
        // A dead car keeps its last lane, and the motor is not told to move.
        if (!_car.IsAlive) return;

        _movementLane = lane;
        _carMotor.MoveTo(this, lane);
    }

    /// <summary>
    /// This method actually switch the lane to opposite direction if somewhere is a blocker 
    /// </summary>
    protected void GiveWay(Car c) {
        // Prefers direction +1, or -1 when driving opposite the player. If that side has no lane
        // it tries the other, and if both fail the car stays.
        bool successfulChange = false;
        int directionToChange = 1;
        if (_carMotor.DirectionOppositePlayer) {
            directionToChange = -1;
        }
        successfulChange = SwitchLaneByDirection( directionToChange );

        if (!successfulChange) {
            directionToChange *= -1;
            SwitchLaneByDirection( directionToChange );

        }
    }

    /// <summary>
    /// Returns the furthest car from list
    /// </summary>
    /// <param name="cars">List of cars to be checked</param>
    /// <returns></returns>
    protected Car GetFarCar(List<Car> cars) {
        // Returns null for an empty list or when every distance is 0. On equal distances the
        // earlier car wins.
        float maxDist = 0;
        Car retCar = null;

        for(int i = 0; i < cars.Count; i++) {
            Car target = cars[i];
            float dist = target.Distance(_car);
            if (dist > maxDist) {
                retCar = target;
                maxDist = dist;
            }
        }

        return retCar;

    }

    //speed time for taxi
    public void SetSpeed(SpeedClass speed, SpeedSwitchSpeedClass s) {
        _carMotor.SetSpeed(speed, s);
    }

    internal void SwitchLaneRandomDirection() {
		int direction = UnityEngine.Random.value >= 0.5f ? 1 : -1;
        if (!SwitchLaneByDirection(direction)) {
			direction *= -1;
			SwitchLaneByDirection(direction);
        }
    }

    protected bool isDanger(Car c) {
		// Only cars in the same or an adjacent lane count. An oncoming car is always a danger; a
		// same-direction one is a danger when this car can overtake it.
		if (!OnNearLane(c)) return false;
        bool result = false;

		bool oncoming = c.CarMotor.DirectionOppositePlayer != _carMotor.DirectionOppositePlayer;
        if (oncoming) {
            result = true;

		} else {
			result = _car.CanOvertake(c);
		}

        return result;
    }

    private bool OnNearLane(Car c) {
        Lane myLane = CurrentLane;
        Lane otherLane = c.CarController.CurrentLane;
        if (otherLane == null || myLane == null) {
            Debug.LogError("Not inited car");
            return false;
        }
        // Example: lane ids 2 and 3 give diff 1, so near; ids 1 and 3 give 2, so not near.
        int laneDiff = otherLane.id - myLane.id;
        int diff = Mathf.Abs(laneDiff);
        return (diff <= 1);
    }

	/// <summary>
    /// Any active car used like 'taxi'
    /// </summary>
    /// <param name="period">period of switching lane</param>
	public void BecomeMad(float period) {
		_carMotor.LerpXEnabled = true;
		_carMotor.IsDrunk = true;
		
        // Runs at once, then every period seconds. The string must match the DoMadLogic method
        // name.
        InvokeRepeating("DoMadLogic", 0, period);
	}

	void DoMadLogic() {
        int direction = UnityEngine.Random.value >= 0.5f ? 1 : -1;
        if (!SwitchLaneByDirection(direction)) {
            SwitchLaneByDirection(-direction);
        }
  	}}

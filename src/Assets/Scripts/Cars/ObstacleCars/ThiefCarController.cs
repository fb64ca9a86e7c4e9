/*
 * Steers the thief car. Once activated it runs UpdateLogic every 0.05 s, which sets the speed from
 * the car's lead over the player car and changes lane when another car is within 5 units ahead in
 * its movement lane. The safe-lane search first fills the nearest-car gap for each available lane.
 * It then relaxes the danger radius from 5 down to 2 in steps of 0.5, preferring a reachable lane
 * with the largest clear gap. _carDistances and _laneClosestCars are scratch arrays shared by
 * CalculateCarDistances and FindSafeLane, so they must be filled before the lanes are scored. Both
 * hold four slots.
 */
using PrireRel;
using PrireRel.Road;
using UnityEngine;

public class ThiefCarController:BaseCarController
{
    /// <summary>
    /// When set, CheckLane returns at once and the car never changes lane on its own.
    /// </summary>
    public bool DEBUG_switchLaneDisabled;

    /// <summary>
    /// _speedup latches once the player comes within 3 units, and the two middle speed bands apply
    /// only while it is set. firstTimeReturn makes the slow-down to class _3 happen once per time
    /// the car drops back.
    /// </summary>
    private bool _speedup = false;
    private bool firstTimeReturn = true;


    public override void InitComponents()
    {
        base.InitComponents();
    }

    public override void SetActivated(bool v)
    {
        base.SetActivated(v);
        if (v)
        {
            // This schedule is cancelled only in OnDisable. Each tick still checks _activated
            // first.
            InvokeRepeating("UpdateLogic", 0.05f, 0.05f);

        }
    }

    private void OnDisable()
    {
        CancelInvoke("UpdateLogic");
    }

    private void UpdateLogic()
    {
        if(!_activated)
            return;

        CheckSpeed();
        CheckLane();
    }

    private void CheckSpeed()
    {
        if (!UnitySingleton<RoadManager>.GetInstance.IsGameplayRoad)
        {
            return;
        }

        var playerCar = PlayerCar.GetInstance;
        // The value is positive while the thief's view is ahead of the player's view on y.
        float dist = _car.MyCarView.transform.position.y - playerCar.MyCarView.transform.position.y;

        // Some worked cases. At dist 2 the car latches _speedup and switches to class _11. At dist
        // 4 it switches to _10 only if latched. At dist 7 it switches to _7 if latched and re-arms
        // firstTimeReturn. Past 8 it clears the latch and sets _3 once. At exactly 8 the latch
        // clears but the speed is left unchanged, because the inner test needs dist > 8.
        if (dist <3)
        {
            _speedup = true;
            SetSpeed(SpeedClass._11, SpeedSwitchSpeedClass.Immediately);
        }
        else if (dist < 6)
        {
            if (_speedup)
                SetSpeed(SpeedClass._10, SpeedSwitchSpeedClass.Immediately);
        }
        else if (dist < 8)
        {
            if (_speedup)
                SetSpeed(SpeedClass._7, SpeedSwitchSpeedClass.Immediately);

            firstTimeReturn = true;
        }
        else
        {
            _speedup = false;
            if (dist > 8 && firstTimeReturn)
            {
                SetSpeed(SpeedClass._3, SpeedSwitchSpeedClass.Immediately);
                firstTimeReturn = false;
            }
        }
    }


    private void CheckLane()
    {

        if (DEBUG_switchLaneDisabled)
        {
            return;
        }

        // Only the current movement lane is tested, using a danger range of 5 units.
        if (IsCurrentLaneDanger())
        {
            MoveToLane(FindSafeLane());
        }
    }

    private bool IsCurrentLaneDanger()
    {
        float dangerOffset = 5;
        return IsLaneDanger(MovementLane, dangerOffset);
    }

    /// <summary>
    /// A lane is dangerous if any other car in it is ahead of this transform by less than
    /// dangerOffset. Cars behind, cars in other lanes and null entries are skipped. The gap here is
    /// the raw y difference, with no half-length subtracted.
    /// </summary>
    private bool IsLaneDanger(Lane lane, float dangerOffset)
    {
        for (int i = 0; i < Car.allCars.Count; i++)
        {
            Car car = Car.allCars[i];
            if (car == _car || car == null)
            {
                continue;
            }
            
            float dangerDist = car.MyCarView.transform.position.y - transform.position.y;

            if (dangerDist < 0)
            {
                continue;
            }

            if (car.CarController.MovementLane != lane)
            {
                continue;
            }

            if (dangerDist < dangerOffset)
            {
                return true;
            }
        }

        return false;
    }

    private void MoveToLane(Lane targetLane)
    {
        // A null lane means the safe-lane search found nothing, and the car keeps its lane.
        if (targetLane == null)
        {
            return;
        }

        Debug.Log("Target lane = " + targetLane.name);

        SwitchLane(targetLane);
    }

    /// <summary>
    /// Returns the first available lane, in GetLanesAvailableForCar order, that is not dangerous at
    /// the given offset. If every lane is dangerous it returns null.
    /// </summary>
    private Lane FindSafeLaneOld(float dangerOffset)
    {
        Lane[] lanes = _car.CurrentRoadBlock.GetLanesAvailableForCar(_car);

        foreach (var lane in lanes)
        {
            if (IsLaneDanger(lane, dangerOffset))
            {
                continue;
            }
            return lane;
        }

        return null;
    }

    /// <summary>
    /// The danger range is tried at 5, 4.5, 4, 3.5, 3, 2.5 and 2, so there are seven passes. Each
    /// pass takes the lane the scorer picks, if any.
    /// </summary>
    private Lane FindSafeLane()
    {
        Lane[] actualLanes = _car.CurrentRoadBlock.GetLanesAvailableForCar(_car);

        CalculateCarDistances(actualLanes, _carDistances, _laneClosestCars);

        float startOffset = 5;
        float minOffset = 2;
        float delta = 0.5f;

        for (float dangerOffset = startOffset; dangerOffset >= minOffset; dangerOffset -= delta)
        {
            Lane freeLane = FindSafeLane(actualLanes, dangerOffset);
            if (freeLane)
            {
                return freeLane;
            }
        }

        Debug.LogError("Cannot find safe lane");
        return null;
    }

    /// <summary>
    /// Indices here must line up with the arrays filled by CalculateCarDistances from the same
    /// lanes array. A lane is skipped if the current lane has no transition to it. A lane with no
    /// car ahead is always re-tested and, if safe, becomes the pick with an infinite gap. Any other
    /// lane must beat the best gap so far. Example with offset 5: gaps [3, none, 6] with lane 0's
    /// car 4 units ahead. Lane 0 is dangerous. Lane 1 wins with an infinite gap. Lane 2's gap of 6
    /// cannot beat infinity, so lane 1 is returned.
    /// </summary>
    private Lane FindSafeLane(Lane[] lanes, float dangerOffset)
    {
        int maxLaneIndex = -1;
        float maxLaneDist = float.MinValue;
        for (int i = 0; i < lanes.Length; i++)
        {
            var lane = lanes[i];

            if (!CurrentLane.HasTransitionTo(lane))
            {
                continue;
            }

            if (_laneClosestCars[i] == null || _carDistances[i] > maxLaneDist)
            {
                var currLane = lanes[i];
                bool dangerLane = IsLaneDanger(currLane, dangerOffset);
                if (!dangerLane)
                {
                    maxLaneIndex = i;
                    maxLaneDist = _carDistances[i];
                }
            }
        }

        if (maxLaneIndex>=0)
        {
            return lanes[maxLaneIndex];
        }
        return null;
    }

    /// <summary>
    /// Each slot holds the gap to the nearest car ahead in that lane, and the matching car in
    /// _laneClosestCars.
    /// </summary>
    private float[] _carDistances = new float[4];
    private Car[] _laneClosestCars = new Car[4];
    /// <summary>
    /// First resets every slot. Slots for real lanes get positive infinity and no car, and slots
    /// past the lane count get 0. Then each other car's gap is taken as its y lead minus 1. A car 4
    /// units ahead gives a gap of 3, and one 0.8 ahead gives -0.2 and is ignored. The gap is
    /// recorded for the car's movement lane if it is the smallest so far.
    /// </summary>
    private void CalculateCarDistances(Lane[] actualLanes, float[] distances, Car[] cars)
    {
        for (int i = 0; i < distances.Length; i++)
        {
            if (i >= actualLanes.Length)
            {
                distances[i] = 0;
            }
            else
            {
                distances[i] = float.PositiveInfinity;
            }
            cars[i] = null;
        }

        for (int i = 0; i < Car.allCars.Count; i++)
        {
            Car car = Car.allCars[i];
            if (car == _car || car == null)
            {
                continue;
            }

            float halfLaneLength = 1;

            //distance between car ends
            float carDist = car.MyCarView.transform.position.y - transform.position.y - halfLaneLength;

            if (carDist <= 0)
            {
                continue;
            }

            for (int j = 0; j < actualLanes.Length; j++)
            {
                var actualLane = actualLanes[j];
                if (actualLane == car.CarController.MovementLane)
                {
                    if (carDist < distances[j])
                    {
                        distances[j] = carDist;
                        cars[j] = car;
                    }
                    break;
                }
            }
        }
    }
}

/*
 * Lane logic for plain traffic. `CheckMovingCorrectLane` detects a car sitting in a lane of the
 * wrong direction, asks the road block for the next lane, and moves there only if no cop on that
 * lane `CanOvertake` it. `OnDisable` cancels any pending invokes.
 */
using UnityEngine;

//Car moves forward and switch to possible lane
public class ObstacleCarController : BaseCarController
{
    public override void SetActivated(bool v) {
        base.SetActivated(v);
        if(v)
        {
            
        }
    }

    private void OnDisable()
    {
        CancelInvoke();
    }

    protected void CheckMovingCorrectLane()
    {
        PrireRel.Road.RoadBlock block = _car.CalculateCurrentRoadBlock;
        Lane forwardLane = null;
        // An oncoming car in a same-direction lane asks for the next lane with −1; a
        // same-direction car in an oncoming lane uses +1. A car already in a matching lane stays.
        if (_carMotor.DirectionOppositePlayer)
        {
            if (!CurrentLane.isOppositePlayer)
            {
                forwardLane = block.GetNextLane(_car, -1);
            }
        }
        else
        {
            if (CurrentLane.isOppositePlayer)
            {
                forwardLane = block.GetNextLane(_car, 1);
            }
        }
        if (forwardLane)
        {
            CopCar dangerCopCar = CopCar.DangerousCarCopOnLane(_car, forwardLane);
            if (!dangerCopCar)
            {
                SwitchLane(forwardLane);
            }
        }
    }

    private  void CheckLane()
    {
        if (!_activated)
        {
            return;
        }


    }
}

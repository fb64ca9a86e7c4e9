/*
 * Drives a car along a fixed x position, facing sideways, on a crossroad. SetupMovement runs base
 * setup and then turns off lateral lerp and rotation. The start pose is turned by 90 or -90
 * degrees about z, depending on direction. UpdateSpeed scales the straight speed by the speed
 * manager's modifiers and writes it into y without physics, or into x with physics.
 */
using PrireRel.Situation;
using UnityEngine;
public class CrossroadCarMotor : CarMotor {
    public override void SetupMovement(SelectedCarSpawner spawner,
        bool moveOppositePlayer)
    {
        base.SetupMovement(spawner, moveOppositePlayer);
        // These flags are set after the base call so they override whatever base setup chose.
        LerpXEnabled = false;
        rotationEnabled = false;
    }

    protected override void CalculateCarStartTransformParams() {

        if (DirectionOppositePlayer)
        {
            _carStraightMovingRotation.eulerAngles = new Vector3(0,0,90);
        }
        else
        {
            _carStraightMovingRotation.eulerAngles = new Vector3(0,0,-90);
        }

        _targetRotation = _carStraightMovingRotation;
        // Using the spawn x as both current and target lane value keeps the car from drifting
        // sideways.
        _laneHorizontal = transform.position.x;
        _targetValueLane = transform.position.x;

        // A stopped car keeps its spawn rotation.
        if (SpeedClass != SpeedClass.Stop) {
            transform.rotation = _carStraightMovingRotation;
        }
    }

    protected override void UpdateSpeed() {
        Vector2 _previousVelocity = MotorVelocity;
        Vector2 vel = _previousVelocity;
        float straightVelocity = _straightSpeed * (_movingDirectionOppositePlayer ? -1 : 1) * _speedManager.LanesSpeedModif * _speedManager.SpeedModif;
        if (!usePhysics) {
            vel[0] = 0;      //x
            vel[1] = straightVelocity * (_movingDirectionOppositePlayer ? -1f : 1f);
        } else {
            vel[0] = straightVelocity;
            vel[1] = 0;
        }
        SetVelocity(vel, _previousVelocity);
    }
}

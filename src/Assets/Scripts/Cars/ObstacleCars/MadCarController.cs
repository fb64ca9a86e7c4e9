/*
 * Controller for a car that may weave, passing its drunk flag to the motor so `LerpXEnabled` and
 * `IsDrunk` are set. `CheckSpeedUp` is a coroutine that polls the distance to the player every
 * `delay` seconds. Once that distance is under 7, it adopts the player's speed class at the Normal
 * switch rate and ends.
 */
using UnityEngine;
using System.Collections;
using PrireRel.Visuals;

public class MadCarController : BaseCarController
{
    private SpeedClass speedVisible;
    private PlayerCar _playerCar;
    private bool _speedUp;
    private float speedUpDistance = 7;
    private SpeedSwitchSpeedClass speedSwitchSpeed = SpeedSwitchSpeedClass.Normal ;

    public bool isDrunk = true;
    public override void InitComponents()
    {
        base.InitComponents();
        if (isDrunk)
        {
            _carMotor.LerpXEnabled = true;
            _carMotor.IsDrunk = isDrunk;
        }

    }


    public IEnumerator CheckSpeedUp(float delay)
    {
        _playerCar = PlayerCar.GetInstance;
        // Loops until the speed-up has happened once, so the speed class is changed at most one
        // time per flag reset.
        while (!_speedUp)
        {
            yield return new WaitForSeconds(delay);

            float distance = _car.Distance(_playerCar);
            if (distance < speedUpDistance)
            {
                speedVisible = _playerCar.CarMotor.SpeedClass;
                _carMotor.SetSpeed(speedVisible, speedSwitchSpeed);
                _speedUp = true;
            }
        }
    }

    private  void SwitchLane()
    {
        // Picks left or right with equal chance.
        int direction = Random.value >= 0.5f ? 1 : -1;
        SwitchLaneByDirection(direction);
    }

}

/*
 * Bottom notification that points at a car coming from behind. It scans `Car.allCars`, skipping
 * the player and registered cops. It stops at the first car that is faster, moves the player's way
 * and is behind the player, and blinks toward that car only while it is off screen.
 */
using UnityEngine;

//Warns the player about cars, that are trying to overtake him
public class OvertakingCarDanger : BottomNotification
{
    protected override void CheckStatus()
    {

        PlayerCar myCar = PlayerCar.GetInstance;
        Car bestCar = null;
        for (int i = 0; i < Car.allCars.Count; i++)
        {
            Car c = Car.allCars[i];
            if(object.Equals(c, myCar))
            {
                continue;
            }
            if (c is CopCar && CopCar.allCopCars.Contains((CopCar)c))
            {
                continue;
            }
            CarMotor motor = c.CarMotor;

            if (motor.IsFaster(myCar.CarMotor) && !motor.DirectionOppositePlayer)
            {
                Vector3 myPosition = myCar.transform.position;
                Vector3 carPosition = c.transform.position;
                // A positive value means the car's y is below the player's, i.e. behind.
                float distance = myPosition.y - carPosition.y;
                if (distance > 0)
                {
                    bestCar = c;
                    // Takes the first match in list order, not the closest one.
                    break;
                }
            }
        }
        if (bestCar && !bestCar.MyRenderer.isVisible)
        {
            IsBlinking = true;
            target = bestCar.transform;
        }
        else
        {
            IsBlinking = false;
            target = null;
        }
    }
}

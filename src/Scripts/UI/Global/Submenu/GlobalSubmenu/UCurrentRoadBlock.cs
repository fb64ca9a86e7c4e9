/*
 * Shows the name and lane count of the player car's current road block, refreshing whenever the
 * car switches block. A missing block leaves the previous text unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class UCurrentRoadBlock : MonoBehaviour
{

    public Text text;
    PlayerCar car;

    void Start()
    {
        car = PlayerCar.GetInstance;
        car.onRoadBlockSwitched += DisplayCurrentRoadBlock;
        text.text = null;
        DisplayCurrentRoadBlock();
    }

    void DisplayCurrentRoadBlock()
    {
        PrireRel.Road.RoadBlock rb = car.CurrentRoadBlock;
        if (rb)
        {
            text.text = rb.name + "; lanes = " + (int)rb.lanesCount;
        }
    }
}

/*
 * Labels the race situation assigned to the player car's road block, checked each time the car
 * switches block. The label starts empty and changes only when a different, non-null situation
 * appears. Entering a block without a situation keeps the last one shown.
 */
using PrireRel.Road;
using UnityEngine;
using UnityEngine.UI;

public class UCurrentSituationLabel : MonoBehaviour
{
    Text _label;
    PlayerCar _playerCar;
    PrireRel.Situation.RaceSituation _lastSituation;

    void Start()
    {
        _label = GetComponent<Text>();
        _label.text = string.Empty;
        _playerCar = PlayerCar.GetInstance;
        _playerCar.onRoadBlockSwitched += CheckSituation;
    }

    void CheckSituation()
    {
        RoadBlock roadBlock = _playerCar.CalculateCurrentRoadBlock;
        if (!roadBlock)
        {
            Debug.LogError("Missing current road block!");
            return;
        }

        PrireRel.Situation.RaceSituation situation = roadBlock.AssignedSituation;
        if (situation == _lastSituation || situation == null)
        {
            return;
        }


        string displayString;
        if (situation == null)
        {
            displayString = "No situation";
        }
        else
        {
            displayString = "Situation = " + situation.name;
        }

        _label.text = displayString;
        _lastSituation = situation;
    }
}

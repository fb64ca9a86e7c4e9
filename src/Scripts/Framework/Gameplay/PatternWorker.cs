/*
 * Holds the pattern currently being played out. `Order` copies a pattern's settings and situation
 * references in. `CreateNextSituation` removes and returns them one by one, stamping each with the
 * pattern's road zone, weather and day state. `IsEmpty` tells the builder when to order the next
 * pattern.
 */
using PrireRel.Road;
using PrireRel.Situation;
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PatternWorker
{
    [SerializeField]
    public string _patternId;
    [SerializeField]
    public bool _isRand;
    [SerializeField]
    public RoadZone _roadZone;
    [SerializeField]
    private Pattern.OrderedDayState _orderDayState;
    [SerializeField]
    private Pattern.OrderWeather _ordereredWeather;

    public List<RaceSituation> _situations = new List<RaceSituation>();

    public PatternWorker()
    {
    }

    public bool IsEmpty
    {
        get
        {
            return _situations.Count <= 0;
        }
    }

    /// <summary>
    /// Callers check `IsEmpty` first. Non-random patterns give situations in stored order. Random
    /// ones pick any remaining index, since `Range`'s upper bound is exclusive.
    /// </summary>
    internal RaceSituation CreateNextSituation()
    {
        RaceSituation situation = null;
        int index = 0;
        if (_isRand)
        {
            index = UnityEngine.Random.Range(0, _situations.Count);
        }
        situation = _situations[index];
        _situations.Remove(situation);

        // A null entry is still removed from the list, and null is returned for this call.
        if (situation == null)
        {
            Debug.LogError("Missing race situation in _situations list!");
            return null;
        }

        situation.gameObject.SetActive(true);
        situation.TargetRoadZone = _roadZone;
        situation.orderedWeather = _ordereredWeather;
        situation.orderedDayState = _orderDayState;
        return situation;
    }

    internal void Order(Pattern p)
    {
        _patternId = p.Id;
        _isRand = p.IsRand;
        _roadZone = p.RoadZone;
        _orderDayState = p.GetOrderedDayState;
        _ordereredWeather = p.GetOrderWeather;

        foreach (var kvp in p.aircraftAnimationChances)
        {
            // Draws 0 to 99 per aircraft entry and logs an error when the draw is at or below the
            // stored chance.
            var chance = UnityEngine.Random.Range(0, 100);
            if(chance <= kvp.Value)
            {
                Debug.LogError("Aircraft disabled! Maybe it should be removed from pattern?");
            }
        }

        // Leftover situations from an earlier pattern are logged and discarded.
        if (!IsEmpty)
        {
            Debug.LogError("WTF");
            _situations.Clear();
        }

        // Only references are copied, so removing them here leaves the pattern's own list full.
        p.GetSituations.ForEach((RaceSituation s) =>
        {
            _situations.Add(s);
        });
    }
}

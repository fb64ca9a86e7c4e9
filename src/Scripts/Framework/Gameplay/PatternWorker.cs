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

    internal RaceSituation CreateNextSituation()
    {
        RaceSituation rs = null;
        int ind = 0;
        if (_isRand)
        {
            ind = UnityEngine.Random.Range(0, _situations.Count);
        }
        rs = _situations[ind];
        _situations.Remove(rs);

        if (rs == null)
        {
            Debug.LogError("Missing race situation in _situations list!");
            return null;
        }

        RaceSituation orderedSituation = rs;
        rs.gameObject.SetActive(true);
        orderedSituation.TargetRoadZone = _roadZone;
        orderedSituation.orderedWeather = _ordereredWeather;
        orderedSituation.orderedDayState = _orderDayState;
        return orderedSituation;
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
            var chance = UnityEngine.Random.Range(0, 100);
            if(chance <= kvp.Value)
            {
                Debug.LogError("Aircraft disabled! Maybe it should be removed from pattern?");
            }
        }

        if (!IsEmpty)
        {
            Debug.LogError("WTF");
            _situations.Clear();
        }

        p.GetSituations.ForEach((RaceSituation s) =>
        {
            _situations.Add(s);
        });
    }
}

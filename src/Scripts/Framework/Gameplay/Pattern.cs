/*
 * Holds one block of gameplay read from XML: id, lane class, road zone, optional day state and
 * weather, random drawing, and aircraft chances. Situations are stored as deactivated clones.
 * `PatternWorker` copies the list when ordered and activates each situation as it hands it out,
 * leaving this list intact so the pattern can be replayed. `HasTransition` decides whether this
 * pattern may directly follow another.
 */
using PrireRel.Road;
using PrireRel.Situation;
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Pattern
{
    /// <summary>
    /// The XML reader leaves this as `None` when no `nightTime` attribute is given.
    /// </summary>
    public enum OrderedDayState
    {
        None,
        Day,
        Night
    }

    /// <summary>
    /// `None` when no `weather` attribute is given. Unrecognized weather text maps to `Sunny`.
    /// </summary>
    public enum OrderWeather
    {
        None,
        Snow,
        Rain,
        Sunny
    }

    [SerializeField]
    private string _id;

    [SerializeField]
    private List<RaceSituation> _situations;

    [SerializeField]
    private bool _isRand;

    [SerializeField]
    private RoadZone _roadZone;

    private OrderedDayState _orderedDayState;
    private OrderWeather _orderWeather;

    private LaneClass _laneClass;

    /// <summary>
    /// Keys are aircraft attribute names such as "hawk1", and values are the integer chances read
    /// from XML. `Add` throws on a repeated key.
    /// </summary>
    public Dictionary<string, int> aircraftAnimationChances = new Dictionary<string, int>();

    public Pattern(string patternId, bool isRand, LaneClass laneClass, RoadZone roadZone, OrderedDayState orderedDayState, OrderWeather orderedWeather)
    {
        _id = patternId;
        _isRand = isRand;
        _laneClass = laneClass;
        _roadZone = roadZone;
        _orderedDayState = orderedDayState;
        _orderWeather = orderedWeather;

        _situations = new List<RaceSituation>();
    }

    public LaneClass LaneClass
    {
        get
        {
            return _laneClass;
        }
    }

    protected List<RaceSituation> Situations
    {
        get
        {
            return _situations;
        }
    }

    /// <summary>
    /// Stores the result of `source.Clone()`, not `source` itself, and deactivates it until
    /// `PatternWorker` hands it out.
    /// </summary>
    public void AddSituation(RaceSituation source)
    {
        RaceSituation rs = source.Clone();
        rs.gameObject.SetActive(false);
        _situations.Add(rs);
    }

    public List<RaceSituation> GetSituations
    {
        get
        {
            return _situations;
        }
    }

    public string Id
    {
        get
        {
            return _id;
        }
    }

    public bool IsRand
    {
        get
        {
            return _isRand;
        }
    }

    public RoadZone RoadZone
    {
        get
        {
            return _roadZone;
        }
    }

    public OrderedDayState GetOrderedDayState
    {
        get
        {
            return _orderedDayState;
        }
    }

    public OrderWeather GetOrderWeather
    {
        get
        {
            return _orderWeather;
        }
    }

    /// <summary>
    /// Only a direct two-lane/six-lane pairing, in either order, returns false. Equal classes and
    /// any pairing involving four lanes return true.
    /// </summary>
    internal bool HasTransition(Pattern lastPattern)
    {
        if (LaneClass == LaneClass._2 && lastPattern.LaneClass == LaneClass._6
            || LaneClass == LaneClass._6 && lastPattern.LaneClass == LaneClass._2)
        {
            return false;
        }

        return true;
    }
}

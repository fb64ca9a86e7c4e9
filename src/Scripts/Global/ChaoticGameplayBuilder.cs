/*
 * Chooses race situations for road blocks by cycling through Easy, Medium and Hard lists kept per
 * lane count. It can also toggle the road between two and four lanes on a timer. Awake logs an
 * error and throws an exception.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using PrireRel.Road;
using PrireRel.Situation;
using Random = UnityEngine.Random;

public class ChaoticGameplayBuilder : MonoBehaviour {

    [HideInInspector]
    public int currentStep = 0;
    private RoadManager _roadManager;

    private Dictionary<RaceSituation.SituationCategory, List<RaceSituation>> _2LanesSituations = 
        new Dictionary<RaceSituation.SituationCategory, List<RaceSituation>>();
    private Dictionary<RaceSituation.SituationCategory, List<RaceSituation>> _4LanesSituations =
        new Dictionary<RaceSituation.SituationCategory, List<RaceSituation>>();
    private Dictionary<RaceSituation.SituationCategory, List<RaceSituation>> _6LanesSituations =
        new Dictionary<RaceSituation.SituationCategory, List<RaceSituation>>();
    public int situationStep = 2;
    public bool switchRoadClass = false;
    public float switchRoadClassTime = 1f;
    [HideInInspector]
    public LaneClass lanesCount = LaneClass._2;
    private void Awake()
    {
        Debug.LogError("Class not supported!");
        throw new Exception();
    }
    // Use this for initialization
    void Start () {
        _roadManager = GetComponent<RoadManager>();
        if (switchRoadClass)
        {
            // Toggles lanesCount every switchRoadClassTime seconds, the first time after one
            // interval.
            InvokeRepeating("SwitchLanesCount",  switchRoadClassTime, switchRoadClassTime);
        }
    }

    private void SwitchLanesCount()
    {
        // Any value other than _2, including _6, switches to _2.
        if (lanesCount == LaneClass._2)
        {
            lanesCount = LaneClass._4;
        }
        else
        {
            lanesCount = LaneClass._2;
        }
        _roadManager.SwitchLaneClass(lanesCount);
    }

    private void InitDictionary(Dictionary<RaceSituation.SituationCategory, List<RaceSituation>> dictionary, 
        List<RaceSituation> situations)
    {
        var easy = new List<RaceSituation>();
        var medium = new List<RaceSituation>();
        var hard = new List<RaceSituation>(); 
        // Adds one empty list for each of Easy, Medium and Hard; Dictionary.Add throws if a key is
        // already present, so this can run once per dictionary.
        dictionary.Add(RaceSituation.SituationCategory.Easy, easy);
        dictionary.Add(RaceSituation.SituationCategory.Medium, medium);
        dictionary.Add(RaceSituation.SituationCategory.Hard, hard);

    }

    private int prevType = 0;
    internal void Assign(RoadBlock r)
    {
        var assigned = GetNextSituation(r.lanesCount);
        // A situation is assigned only when one is returned; otherwise the block keeps its
        // previous one.
        if (assigned)
        {
            r.AssignedSituation = assigned;
        }
    }
    private RaceSituation GetNextSituation(LaneClass laneClass)
    {
        
        currentStep++;
        
        // Difficulty rises every three steps. With situationStep 2 the limit is 6, so calls give
        // steps 1 to 7 and types 0,0,1,1,1,2,2 before currentStep resets to 0.
        int currentType = currentStep / 3;
        prevType = currentType;
        
        var maxValue = situationStep * 3;
        if (currentStep > maxValue)
        {
            currentStep = 0;
        }

        // Types above 2, reachable when situationStep is 3 or more, leave the category as
        // Tutorial.
        RaceSituation.SituationCategory categoryToUse = RaceSituation.SituationCategory.Tutorial;
        switch (currentType)
        {
            case 0:
                categoryToUse = RaceSituation.SituationCategory.Easy;
                break;
            case 1:
                categoryToUse = RaceSituation.SituationCategory.Medium;
                break;
            case 2:
                categoryToUse = RaceSituation.SituationCategory.Hard;
                break;
        }

        
        

        var situationsByCategory = GetSituations(laneClass);
        
        var situations = situationsByCategory[categoryToUse];
        // Integer Random.Range excludes the upper bound, so the index spans 0 to Count - 1.
        return situations[Random.Range(0, situations.Count)];
    }

    private Dictionary<RaceSituation.SituationCategory, List<RaceSituation>> GetSituations(LaneClass laneClass)
    {
        if (laneClass == LaneClass._2)
        {
            return _2LanesSituations;
        }
        else if (laneClass == LaneClass._4)
        {
            return _4LanesSituations;
        }
        else if (laneClass == LaneClass._6)
        {
            return _6LanesSituations;
        }

        // Lane classes other than _2, _4 and _6 get null.
        return null;
    }
}

/*
 * Builds a level's sequence of road patterns and their race situations from a seed. Generate
 * clears the builder, caches storage and config, seeds the randomizers in Init and sets the
 * situation budget in SetupParameters. CreateRoad then calls a BuildPattern delegate again and
 * again, passing each call's lane class and road zone into the next and subtracting the situations
 * it consumed. Each builder ends in CreatePattern, which adds a Pattern, fills it with situations
 * picked by name for its lane class and may attach one aircraft animation. The same seed and
 * inputs draw the same numbers and so give the same level.
 */
using PrireRel.Situation;
using System;
using UnityEngine;

public class LevelPatternsGenerator
{
    private int _situationsTotal;
    private GameplayBuilder _gameplay;
    private SituationManager _situationManager;
    private GameConfig _gameConfig;
    private System.Random _patternRandomizer;
    private System.Random _situationRandomizer;
    private System.Random _roadRandomizer;
    private System.Random _paramsRandomizer;
    private System.Random _airplaneRandomizer;
    private RoadZoneStorage _roadZones;
    public int CHANCE_2_LANES = 5;
    private static string[] situation2Names = new string[]
    {
             "o200",
             "o201",
             "o202",
             "o203",
             "o204",
             "o2Cross0",
             "o2Cross1",
    };
    /// <summary>
    /// Narrower four-lane list, used for a four-lane pattern that directly follows a two-lane one.
    /// </summary>
    private static string[] situation4NamesTransition = new string[]
    {
            "o400-1",
            "o400-2",
            "o400-3",
            "o401",
            "o402",
            "o408",
            "o410",
            "o417",
            "o419",
            "o420",
            "o422",
            "os401",
            "os402",
            "os408",
            "os410",
            "os417",
            "os419",
            "os420",
    };
    /// <summary>
    /// Full four-lane list. Repeated names take more slots, so o4Cross1 to o4Cross6 each fill three
    /// of the 59 entries and come up more often if GetRandomElement treats every slot equally.
    /// </summary>
    private static string[] situation4Names = new string[]
    {
            "o400-1",
            "o400-2",
            "o400-3",
            "o401",
            "o402",
            "o403",
            "o404",
            "o405",
            "o406",
            "o407",
            "o408",
            "o409",
            "o410",
            "o411",
            "o412",
            "o413",
            "o414",
            "o415",
            "o416",
            "o417",
            "o418",
            "o419",
            "o420",
            "o421",
            "o422",
            "o4Cross1",
            "o4Cross2",
            "o4Cross3",
            "o4Cross4",
            "o4Cross5",
            "o4Cross6",
            "o4Cross1",
            "o4Cross2",
            "o4Cross3",
            "o4Cross4",
            "o4Cross5",
            "o4Cross6",
            "o4Cross1",
            "o4Cross2",
            "o4Cross3",
            "o4Cross4",
            "o4Cross5",
            "o4Cross6",
            "oBonus1",
            "oBonus2",
            "oBonus3",
            "oBonus4",
            "oBonus5",
            "oBonus6",
            "oBonus7",
            "os401",
            "os402",
            "os408",
            "os410",
            "os417",
            "os419",
            "os420",
            "os422a",
            "os422b",
    };

    public int TargetLevel { get; set; }
    public int Seed { get; set; }
    public int LevelSize { get; set; }
    public float TargetTimeScale { get; set; }
    public LevelType LevelType { get; set; }

    void Init()
    {
        _situationManager = SituationManager.GetInstance;
        // Every randomizer gets the same Seed but advances separately, so the number of situation
        // picks does not shift the road or aircraft draws.
        _patternRandomizer = new System.Random(Seed);
        _situationRandomizer = new System.Random(Seed);
        _roadRandomizer = new System.Random(Seed);
        _airplaneRandomizer = new System.Random(Seed);
        UnitySingleton<GlobalSpeedManager>.GetInstance.maxGeneralTimeScale = TargetTimeScale;
    }

    void SetupParameters()
    {
        // The budget is LevelSize plus three: LevelSize 10 gives 13 situations.
        int size = LevelSize + 3;
        _situationsTotal = size;
    }

    /// <summary>
    /// The order matters: _gameConfig and the randomizers must be set before CreateRoad, because
    /// CreatePattern and SetupAirplaneForPattern read them. _airplaneSpawned and _switchedToCoreRZ
    /// are not reset here, so a second call on the same instance keeps their values.
    /// </summary>
    public void Generate(LevelGameplayBuilder gameplayBuilder)
    {
        _gameplay = gameplayBuilder;
        _gameplay.ClearPatterns();

        _roadZones = PrefabSingleton<ContentStorage>.GetInstance.roadZoneStorage;
        _gameConfig = UnitySingleton<GameConfig>.GetInstance;

        Init();
        SetupParameters();

        BuildPattern buildPattern = GetBuildPattern();
        CreateRoad(buildPattern);
    }

    private BuildPattern GetBuildPattern()
    {
        return CreateCityRoad;
    }

    /// <summary>
    /// Makes at most _situationsTotal builder calls and stops once nothing remains. Example with
    /// 13: call 0 uses 1, leaving 12; call 1 draws Next(1, 6), which gives 1 to 5, say 3, leaving
    /// 9; and so on until the remainder reaches 0.
    /// </summary>
    private void CreateRoad(BuildPattern buildPattern)
    {
        int actualSituationsAmount = _situationsTotal;
        LaneClass prevLaneClass = LaneClass._2;
        PrireRel.Road.RoadZone prevRoadZone = _roadZones.city;

        for (int i = 0; i < _situationsTotal; i++)
        {
            var affectingPattern = buildPattern;
            if (actualSituationsAmount < 1) break;
            if (i == 0)
            {
                // The first pattern always comes from the city builder, whatever buildPattern is.
                affectingPattern = CreateCityRoad;
            }
            affectingPattern(i, actualSituationsAmount, out int usedSituations, prevLaneClass, out prevLaneClass, prevRoadZone, out prevRoadZone);
            actualSituationsAmount = actualSituationsAmount - usedSituations;
        }
    }
    
    /// <summary>
    /// Emits one city pattern holding usedSituations situations and does not read prevRoadZone.
    /// Next has an exclusive upper bound, so a remainder of 2 or 3 gives Next(1, 1), which returns
    /// 1.
    /// </summary>
    private void CreateCityRoad(int i, int actualSituationsAmount, out int usedSituations, LaneClass prevLaneClass, out LaneClass usedLaneClass, PrireRel.Road.RoadZone prevRoadZone, out PrireRel.Road.RoadZone actualRoadZone)
    {
        if (i == 0 || actualSituationsAmount < 2)
        {
            usedSituations = 1;
        }
        else usedSituations = _patternRandomizer.Next(1, actualSituationsAmount / 2);

        usedLaneClass = GetLaneClass(i);

        actualRoadZone = PrefabSingleton<ContentStorage>.GetInstance.roadZoneStorage.city;
        string patternId = i.ToString();

        CreatePattern(patternId, usedLaneClass, prevLaneClass, actualRoadZone, usedSituations);
    }

    /// <summary>
    /// Picks river when the lane class is unchanged and city when it changes, then emits one
    /// single-situation pattern per used situation. A zone change or a river keeps the previous
    /// lane class, so lanes change only while the zone stays the same and is not river.
    /// prevRoadZone is not updated inside the loop, so every pass compares against the caller's
    /// zone.
    /// </summary>
    private void CreateCityRiverRoad(int i, int actualSituationsAmount, out int usedSituations, LaneClass prevLaneClass, out LaneClass actualLaneClass, PrireRel.Road.RoadZone prevRoadZone, out PrireRel.Road.RoadZone actualRoadZone)
    {
        if (actualSituationsAmount < 2)
        {
            usedSituations = 1;
        }
        else usedSituations = _patternRandomizer.Next(1, actualSituationsAmount / 2);

        LaneClass laneClass = GetLaneClass(i);
        PrireRel.Road.RoadZone roadZone;
        if (laneClass == prevLaneClass)
        {
            roadZone = _roadZones.river;
        }
        else
        {
            roadZone = _roadZones.city;
        }
        actualRoadZone = roadZone;
        actualLaneClass = laneClass;

        for (int j = 0; j < usedSituations; j++)
        {
            actualRoadZone = roadZone;
            actualLaneClass = laneClass;
            // A first pattern that would change both zone and lanes falls back to city with the
            // old lane class.
            if (j == 0 && prevRoadZone != actualRoadZone && actualLaneClass != prevLaneClass)
            {
                actualRoadZone = _roadZones.city;
                actualLaneClass = prevLaneClass;
            }
            else if (actualLaneClass == prevLaneClass)
            {
                actualRoadZone = _roadZones.river;
            }
            if (prevRoadZone != actualRoadZone)
            {
                actualLaneClass = prevLaneClass;
            }
            if (actualRoadZone == _roadZones.river)
            {
                actualLaneClass = prevLaneClass;
            }

            string patternId = i.ToString();
            CreatePattern(patternId, actualLaneClass, prevLaneClass, actualRoadZone, 1);

            prevLaneClass = actualLaneClass;
        }
    }

    /// <summary>
    /// Before the switch, an unchanged four-lane class gives river; otherwise a coin flip picks
    /// city or desert. After a desert pattern sets _switchedToCoreRZ, calls start from desert, with
    /// an even chance of river after four lanes.
    /// </summary>
    private void CreateCityDesertRoad(int i, int actualSituationsAmount, out int usedSituations, LaneClass prevLaneClass, out LaneClass actualLaneClass, PrireRel.Road.RoadZone prevRoadZone, out PrireRel.Road.RoadZone actualRoadZone)
    {
        if (actualSituationsAmount < 2)
        {
            usedSituations = 1;
        }
        else usedSituations = _patternRandomizer.Next(1, actualSituationsAmount / 2);

        LaneClass laneClass = GetLaneClass(i);
        PrireRel.Road.RoadZone roadZone;
        if (_switchedToCoreRZ)
        {
            roadZone = _roadZones.desert;
            if (prevLaneClass == LaneClass._4 && GetPseudorandomBool())
            {
                roadZone = _roadZones.river;
            }
        }
        else if (laneClass == prevLaneClass && laneClass == LaneClass._4)
        {
            roadZone = _roadZones.river;
        }
        else if (GetPseudorandomBool()) roadZone = _roadZones.city;
        else roadZone = _roadZones.desert;

        actualRoadZone = roadZone;
        actualLaneClass = laneClass;

        for (int j = 0; j < usedSituations; j++)
        {
            actualRoadZone = roadZone;
            actualLaneClass = laneClass;

            // Going from a river into desert forces four lanes.
            if (prevRoadZone == _roadZones.river && actualRoadZone == _roadZones.desert)
            {
                actualLaneClass = LaneClass._4;
            }

            if (j == 0 && prevRoadZone != _roadZones.river && actualLaneClass != prevLaneClass && prevRoadZone != actualRoadZone)
            {
                actualRoadZone = _roadZones.desert;
                actualLaneClass = prevLaneClass;
            }

            // Entering a new zone from a non-river zone with a lane change lands on desert with
            // the old lane class; the j == 0 check above applies the same rule to the first
            // pattern only.
            if (prevRoadZone != _roadZones.river && prevRoadZone != actualRoadZone && actualLaneClass != prevLaneClass)
            {
                actualRoadZone = _roadZones.desert;
                actualLaneClass = prevLaneClass;
            }

            if (prevRoadZone != actualRoadZone)
            {
                actualLaneClass = prevLaneClass;
            }
            if (actualRoadZone == _roadZones.river)
            {
                actualLaneClass = prevLaneClass;
            }

            string patternId = i.ToString();
            CreatePattern(patternId, actualLaneClass, prevLaneClass, actualRoadZone, 1);

            prevLaneClass = actualLaneClass;

            // After the first desert pattern, the rest of this loop stays on desert.
            if (actualRoadZone == _roadZones.desert) // switch finish
            {
                _switchedToCoreRZ = true;
                roadZone = _roadZones.desert;
            }
        }
    }

    /// <summary>
    /// Draws 0 to 99 once per call. On two lanes or after city or desert, 0-19 gives city, 20-39
    /// gives desert and the rest gives promzone; after the switch, promzone is forced unless the
    /// previous class was two lanes. Otherwise 0-19 gives river and the rest promzone.
    /// </summary>
    private void CreatePromzoneRoad(int i, int actualSituationsAmount, out int usedSituations, LaneClass prevLaneClass, out LaneClass actualLaneClass, PrireRel.Road.RoadZone prevRoadZone, out PrireRel.Road.RoadZone actualRoadZone)
    {
        if (actualSituationsAmount < 2)
        {
            usedSituations = 1;
        }
        else usedSituations = _patternRandomizer.Next(1, actualSituationsAmount / 2);

        LaneClass laneClass = GetLaneClass(i);
        PrireRel.Road.RoadZone roadZone;
        int rnd = GetPseudorandomInt(100);
        if (laneClass == LaneClass._2 || prevRoadZone == _roadZones.city ||prevRoadZone == _roadZones.desert)
        {
            if (rnd < 20) roadZone = _roadZones.city;
            else if (rnd < 40) roadZone = _roadZones.desert;
            else roadZone = _roadZones.promzone;
            if (_switchedToCoreRZ)
            {
                if (prevLaneClass != LaneClass._2)
                    roadZone = _roadZones.promzone;
            }
        }
        else
        {
            if (rnd < 20) roadZone = _roadZones.river;
            else roadZone = _roadZones.promzone;
        }

        actualRoadZone = roadZone;
        actualLaneClass = laneClass;

        for (int j = 0; j < usedSituations; j++)
        {

            actualRoadZone = roadZone;
            actualLaneClass = laneClass;
            if (actualRoadZone == _roadZones.river && prevRoadZone == _roadZones.promzone && actualLaneClass != prevLaneClass)
            {
                actualRoadZone = _roadZones.promzone;
            }

            if (prevRoadZone != actualRoadZone)
            {
                actualLaneClass = prevLaneClass;
            }
            // The zone settles the lanes last: river forces four, desert and city force two, and
            // promzone keeps what the earlier checks left.
            if (actualRoadZone == _roadZones.river)
            {
                actualLaneClass = LaneClass._4;
            }
            else if (actualRoadZone == _roadZones.desert || actualRoadZone == _roadZones.city)
            {
                actualLaneClass = LaneClass._2;
            }

            string patternId = i.ToString();
            CreatePattern(patternId, actualLaneClass, prevLaneClass, actualRoadZone, 1);

            prevLaneClass = actualLaneClass;
            if (actualRoadZone == _roadZones.promzone) // switch finish
            {
                _switchedToCoreRZ = true;
                roadZone = _roadZones.promzone;
            }
        }
    }

    /// <summary>
    /// Picks city 30 percent of the time and forest otherwise; a zone change keeps the previous
    /// lane class.
    /// </summary>
    private void CreateForestRoad(int i, int actualSituationsAmount, out int usedSituations, LaneClass prevLaneClass, out LaneClass actualLaneClass, PrireRel.Road.RoadZone prevRoadZone, out PrireRel.Road.RoadZone actualRoadZone)
    {
        if (actualSituationsAmount < 2)
        {
            usedSituations = 1;
        }
        else usedSituations = _patternRandomizer.Next(1, actualSituationsAmount / 2);

        LaneClass laneClass = GetLaneClass(i);
        PrireRel.Road.RoadZone roadZone;
        int rnd = GetPseudorandomInt(100);
        if (rnd < 30) roadZone = _roadZones.city;
        else roadZone = _roadZones.forest;

        actualRoadZone = roadZone;
        actualLaneClass = laneClass;

        for (int j = 0; j < usedSituations; j++)
        {
            actualRoadZone = roadZone;
            actualLaneClass = laneClass;
            if (prevRoadZone != actualRoadZone)
            {
                actualLaneClass = prevLaneClass;
            }

            string patternId = i.ToString();
            CreatePattern(patternId, actualLaneClass, prevLaneClass, actualRoadZone, 1);

            prevLaneClass = actualLaneClass;
        }
    }

    /// <summary>
    /// Divides the remainder by 3 instead of 2, so calls take fewer situations: 9 remaining gives
    /// Next(1, 3), which is 1 or 2. The zone is winter, or river after city with the old lanes; the
    /// first call is a four-lane city pattern.
    /// </summary>
    private void CreateSnowRoad(int i, int actualSituationsAmount, out int usedSituations, LaneClass prevLaneClass, out LaneClass actualLaneClass, PrireRel.Road.RoadZone prevRoadZone, out PrireRel.Road.RoadZone actualRoadZone)
    {
        if (actualSituationsAmount < 3)
        {
            usedSituations = 1;
        }
        else usedSituations = _patternRandomizer.Next(1, actualSituationsAmount / 3);

        var laneClass = GetLaneClass(i);
        PrireRel.Road.RoadZone roadZone;
        var rnd = GetPseudorandomInt(100);
        roadZone = _roadZones.winter;
        if (prevRoadZone == _roadZones.city)
        {
            roadZone = _roadZones.river;
        }
        if (roadZone == _roadZones.river)
        {
            laneClass = prevLaneClass;
        }
        if (i == 0)
        {
            laneClass = LaneClass._4;
            roadZone = _roadZones.city;
        }

        actualRoadZone = roadZone;
        actualLaneClass = laneClass;

        for (int j = 0; j < usedSituations; j++)
        {
            actualRoadZone = roadZone;
            actualLaneClass = laneClass;
            if (actualRoadZone != prevRoadZone)
            {
                actualLaneClass = prevLaneClass;
            }

            string patternId = i.ToString();
            CreatePattern(patternId, actualLaneClass, prevLaneClass, actualRoadZone, 1);

            prevLaneClass = actualLaneClass;
        }
    }

    /// <summary>
    /// Only the first pattern depends on the level: levels up to 3 start with two lanes and higher
    /// ones with four. Every later pattern asks for four lanes, so on a low level the second
    /// pattern picks from the transition list.
    /// </summary>
    LaneClass GetLaneClass(int i)
    {
        LaneClass usedLaneClass;
        if (i == 0)
        {
            if (TargetLevel <= 3)
            {
                usedLaneClass = LaneClass._2;
            }
            else usedLaneClass = LaneClass._4;
        }
        else usedLaneClass = LaneClass._4;
        return usedLaneClass;
    }

    bool GetPseudorandomBool()
    {
        return _roadRandomizer.Next(0, 100) < 50;
    }

    int GetPseudorandomInt(int range)
    {
        // Next() is non-negative, so the result runs from 0 to range-1; a range of 0 throws
        // DivideByZeroException.
        return _roadRandomizer.Next() % range;
    }
    /// <summary>
    /// Both flags last across all builder calls of one generator; the first limits aircraft to one
    /// per level, and the second records that a builder reached its core zone.
    /// </summary>
    bool _airplaneSpawned;
    bool _switchedToCoreRZ;
    /// <summary>
    /// Chooses the name list from the lane classes: two lanes use the two-lane list, four lanes
    /// right after two use the transition list, and anything else uses the full list. Each
    /// requested situation gets up to 10 random name picks; if none resolves, that slot is dropped
    /// and the pattern ends up with fewer situations.
    /// </summary>
    private void CreatePattern(string patternId, LaneClass actualLaneClass, LaneClass prevLaneClass, PrireRel.Road.RoadZone targetRoadZone, int numSituations)
    {
        targetRoadZone.CheckCorrectRoadBlocks();
        Pattern pattern = new Pattern(patternId, false, actualLaneClass, targetRoadZone, Pattern.OrderedDayState.None, Pattern.OrderWeather.None);
        _gameplay.AddPattern(pattern);

        string[] sitNames;
        if (actualLaneClass == LaneClass._2)
        {
            sitNames = situation2Names;
        }
        else if (prevLaneClass == LaneClass._2)
        {
            sitNames = situation4NamesTransition;
        }
        else sitNames = situation4Names;

        for (int i = 0; i < numSituations; i++)
        {
            for (int j = 0; j < 10; j++)
            {
                bool created = CreateSituation(pattern, actualLaneClass, sitNames);
                if (created) break;
            }
        }
        SetupAirplaneForPattern(pattern);
    }

    /// <summary>
    /// Runs only from AirplaneStartLevel on and only until one aircraft is placed. Each eligible
    /// pattern rolls 0 to 99 against AnyAirplaneChance, so with 25 each pattern has a one in four
    /// chance until one succeeds. It then picks one of five animations with equal odds and adds it
    /// with chance 100.
    /// </summary>
    void SetupAirplaneForPattern(Pattern pattern)
    {
        if (_airplaneSpawned) return;
        if (TargetLevel >= _gameConfig.AirplaneStartLevel)
        {
            int chance = _airplaneRandomizer.Next(0, 100);
            if (chance < _gameConfig.AnyAirplaneChance)
            {
                _airplaneSpawned = true;
                var rnd = _airplaneRandomizer.Next(0, 5);

                if (rnd == 0)
                {
                    pattern.aircraftAnimationChances.Add("airplane1", 100);
                }
                else if (rnd == 1)
                {
                    pattern.aircraftAnimationChances.Add("helicopter1", 100);
                }
                else if (rnd == 2)
                {
                    pattern.aircraftAnimationChances.Add("helicopter2", 100);
                }
                else if (rnd == 3)
                {
                    pattern.aircraftAnimationChances.Add("ufo1", 100);
                }
                if (rnd == 4)
                {
                    pattern.aircraftAnimationChances.Add("ufo2", 100);
                }
                if (rnd == 5)
                {
                    Debug.LogError("WTF how can it be???");
                    _airplaneSpawned = false;
                } else _airplaneSpawned = true;
            }
        }
    }

    /// <summary>
    /// Picks a name with _situationRandomizer and resolves it for the lane class; a name that
    /// SituationManager lacks is logged and returns false so that CreatePattern tries again.
    /// </summary>
    private bool CreateSituation(Pattern pattern,LaneClass laneClass,string[] sitNames)
    {
        string sitName = sitNames.GetRandomElement<string>(_situationRandomizer);
        
        RaceSituation sit = _situationManager.FindSituation(sitName, laneClass);
        if (sit == null)
        {
            Debug.LogError("Missing situation name = " + sitName);
            return false;
        }
        pattern.AddSituation(sit);
        return true;
    }

    /// <summary>
    /// Contract for a road builder: given its index, the remaining budget and the previous lane
    /// class and zone, it emits patterns and reports how many situations it used and the lane class
    /// and zone the next call should start from.
    /// </summary>
    delegate void BuildPattern(int i, int actualSituationsAmount, out int usedSituations, LaneClass prevLaneClass, out LaneClass usedLaneClass, PrireRel.Road.RoadZone prevRoadZone, out PrireRel.Road.RoadZone actualRoadZone);
}

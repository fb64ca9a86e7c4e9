/*
 * Reads an endless-mode XML document into a `GameplayBuilder`'s patterns. An optional root
 * `timeScale` sets the global maximum time scale. Then each `RoadZone` child, or else the root
 * with the default zone, is turned into patterns by `CreatePatterns`, which recurses through
 * nested `PatternGroup` elements. Each `Pattern` element becomes a `Pattern` holding cloned
 * situations and aircraft chances, added to the builder in the order read. `_firstPattern`,
 * `_lastPattern` and `_targetRoadZone` are shared state, valid only while one zone is read. They
 * let a four-lane transition pattern be inserted wherever a two-lane and a six-lane pattern would
 * meet, including the wrap from last to first.
 */
using PrireRel.Road;
using PrireRel.Situation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using UnityEngine;

public class EndlessGameplayBuilderDAO
{
    private GameplayBuilder _gameplay;
    private SituationManager _situationManager;

    /// <summary>
    /// These hold the first and last pattern added for the zone being read. Each new pattern is
    /// checked against the last one. After the zone is read, the last and first are checked against
    /// each other.
    /// </summary>
    private Pattern _firstPattern;
    private Pattern _lastPattern;

    /// <summary>
    /// This is the road zone given to each created pattern. It is set only while
    /// `CreateGameplay(XElement, RoadZone)` runs.
    /// </summary>
    private RoadZone _targetRoadZone;
    /// <summary>
    /// Used only to shuffle randomized groups. Situation picking uses `UnityEngine.Random` instead.
    /// </summary>
    private System.Random _random = new System.Random();

    /// <summary>
    /// Scratch list reused by `CreateSituations`, which clears it before and after each pattern.
    /// </summary>
    private List<RaceSituation> tempAllSituations = new List<RaceSituation>();

    public EndlessGameplayBuilderDAO()
    {
    }

    public void LoadGameplay(GameplayBuilder gameplay, TextAsset file)
    {
        _gameplay = gameplay;
        _situationManager = SituationManager.GetInstance;

        XDocument xml = TryRead(file);
        // If the text does not parse, `TryRead` has already logged and returned null. The
        // builder's current patterns are then left untouched.
        if (xml != null)
        {
            try
            {
                // Clearing happens only after a successful parse. If `CreateGameplay` throws
                // partway, the patterns added before the failure stay and the error is just
                // logged.
                gameplay.ClearPatterns();
                CreateGameplay(xml);
            }
            catch (Exception ex)
            {
                Debug.LogError(ex.ToString());
            }
        }
    }

    private void CreateGameplay(XDocument xml)
    {
        XElement xEndlessworld = xml.Root;

        //parse time scale
        XAttribute xTimeScale = xEndlessworld.Attribute("timeScale");
        if (xTimeScale != null)
        {
            try
            {
                // Invariant culture makes "1.5" parse the same on any device locale. A bad value
                // is logged, and the current `maxGeneralTimeScale` is kept.
                float timeScale = float.Parse(xTimeScale.Value, System.Globalization.CultureInfo.InvariantCulture);
                UnitySingleton<GlobalSpeedManager>.GetInstance.maxGeneralTimeScale = timeScale;
            }
            catch (Exception ex)
            {
                Debug.Log(ex.ToString());
            }
        }

        // `Elements` never returns null, so `Any` decides the layout. With at least one `RoadZone`
        // child, only those children are read, each as its own zone. Without any, the root's own
        // children are read against the default zone.
        var xRoadZones = xEndlessworld.Elements("RoadZone");
        if (xRoadZones != null && xRoadZones.Any())
        {
            foreach (XElement xRoadZone in xRoadZones)
            {
                CreateGameplayByRoadZones(xRoadZone);
            }
        }
        else
        {
            CreateGameplay(xEndlessworld, PrefabSingleton<ContentStorage>.GetInstance.defaultRoadZone);
        }
    }

    /// <summary>
    /// The zone comes from the `id` attribute. A missing attribute or an unknown id falls back to
    /// the default zone with a warning.
    /// </summary>
    private void CreateGameplayByRoadZones(XElement xRoadZone)
    {
        RoadZone currentRoadZone = null;
        XAttribute xId = xRoadZone.Attribute("id");

        if (xId != null)
        {
            string id = xId.Value;
            currentRoadZone = PrefabSingleton<ContentStorage>.GetInstance.GetRoadZone(id);
        }

        if (currentRoadZone == null)
        {
            Debug.LogWarning("Not found road zone; Using default road zone");
            currentRoadZone = PrefabSingleton<ContentStorage>.GetInstance.defaultRoadZone;
        }

        CreateGameplay(xRoadZone, currentRoadZone);
    }

    /// <summary>
    /// Reads one zone's children as top-level patterns with an empty group prefix, no shuffle and
    /// no limit. The state is reset before and after, so transition checks never span two zones.
    /// </summary>
    private void CreateGameplay(XElement xGameplay, RoadZone roadZone)
    {
        roadZone.CheckCorrectRoadBlocks();

        var xElements = xGameplay.Elements();
        _firstPattern = null;
        _lastPattern = null;
        _targetRoadZone = roadZone;

        CreatePatterns(xElements, string.Empty, false);

        // Wrap-around check from the zone's last pattern to its first. A transition is appended
        // when the two form a two-lane/six-lane pair. Nothing happens if the zone produced no
        // pattern, because `_lastPattern` is then null.
        CheckForTransitionPattern(_lastPattern, _firstPattern);

        _targetRoadZone = null;
        _firstPattern = null;
        _lastPattern = null;
    }

    /// <summary>
    /// `patternGroupName` is the accumulated id prefix. A negative `patternMax` means no limit.
    /// </summary>
    private void CreatePatterns(IEnumerable<XElement> xElements, string patternGroupName, bool randomize, int patternMax = -1)
    {
        IEnumerable<XElement> _elems = xElements;
        if (randomize)
        {
            // A fresh random key per element shuffles the siblings. `OrderBy` is lazy, so the
            // shuffle happens when the `foreach` starts.
            _elems = xElements.OrderBy(x => _random.Next());
        }

        int patternCounter = 0;

        foreach (XElement xElement in _elems)
        {
            try
            {
                // The counter advances for every element reached, whatever its tag and whether it
                // parses. Example: `count=2` over five children reads the first two in the
                // (possibly shuffled) order, then breaks on the third.
                if (patternMax < 0 || patternCounter++ < patternMax)
                {
                    switch (xElement.Name.LocalName)
                    {
                        case "Pattern":
                            ReadPatternXML(xElement, patternGroupName);
                            break;

                        case "PatternGroup":
                            ReadPatternGroupXML(xElement, patternGroupName);
                            break;

                        default:
                            Debug.LogWarning("Strange tag in XML!!! " + xElement.Name.LocalName);
                            break;
                    }
                }
                else
                {
                    break;
                }
            }
            catch (Exception ex)
            {
                // A failure in one element is logged and the loop goes on to the next sibling. A
                // bad pattern or group is therefore skipped without stopping the rest.
                Debug.LogError("Error parsing Pattern!\n" + ex.ToString());
            }
        }
    }

    /// <summary>
    /// The transition check runs before the new pattern is added. Any transition pattern therefore
    /// lands between the previous pattern and this one in the builder's list.
    /// </summary>
    private void ReadPatternXML(XElement xPattern, string patternGroupId)
    {
        Pattern pattern = CreatePattern(xPattern, patternGroupId);

        CheckForTransitionPattern(_lastPattern, pattern);
        _gameplay.AddPattern(pattern);

        if (_firstPattern == null)
        {
            _firstPattern = pattern;
        }

        _lastPattern = pattern;
    }

    /// <summary>
    /// Appends the group name to the prefix after a space. Example: group "A" inside top-level
    /// group "B" gives " B A", and pattern "p1" inside it gets id " B A p1". A missing name keeps
    /// the parent prefix.
    /// </summary>
    private void ReadPatternGroupXML(XElement xPatternGroup, string patternGroupName)
    {
        XAttribute xName = xPatternGroup.Attribute("name");
        string _patternGroupName = patternGroupName;

        if (xName == null)
        {
            Debug.LogWarning("Missing pattern group name attribute");
        }
        else
        {
            _patternGroupName = patternGroupName + " " + xName.Value;
        }

        // Groups shuffle their children unless `rand="false"` is given. Without a `count`
        // attribute, every child is read.
        bool randomize = true;
        int patternMax = -1;

        XAttribute xRand = xPatternGroup.Attribute("rand");
        if (xRand != null)
        {
            // `bool.Parse` and `int.Parse` throw on bad text. The exception reaches the enclosing
            // `CreatePatterns` loop, which logs it and skips the whole group.
            randomize = bool.Parse(xRand.Value);
        }

        XAttribute xCount = xPatternGroup.Attribute("count");
        if (xCount != null)
        {
            patternMax = int.Parse(xCount.Value);
        }

        CreatePatterns(xPatternGroup.Elements(), _patternGroupName, randomize, patternMax);
    }

    /// <summary>
    /// A two-lane and a six-lane pattern may not meet directly (see `Pattern.HasTransition`). For
    /// such a pair, an error is logged and a four-lane transition pattern is added at the current
    /// end of the builder's list.
    /// </summary>
    private void CheckForTransitionPattern(Pattern prevPattern, Pattern currentPattern)
    {
        if (prevPattern != null && !currentPattern.HasTransition(prevPattern))
        {
            Debug.LogError("Missing transition pattern between " + prevPattern.Id + " - " + currentPattern.Id);

            Pattern transitionPattern = CreateTransitionPattern(currentPattern, prevPattern);
            _gameplay.AddPattern(transitionPattern);
        }
    }

    /// <summary>
    /// The transition uses the previous pattern's road zone and is not randomized. It sets no day
    /// state or weather, and holds the situation manager's first four-lane situation.
    /// </summary>
    private Pattern CreateTransitionPattern(Pattern currentPattern, Pattern prevPattern)
    {
        string name = "transition pattern: '" + prevPattern.Id + " - " + currentPattern.Id + "'";
        Pattern transitionPattern = new Pattern(name, false, LaneClass._4, prevPattern.RoadZone, Pattern.OrderedDayState.None, Pattern.OrderWeather.None);
        RaceSituation situation = _situationManager.GetFirstSituation(LaneClass._4);
        transitionPattern.AddSituation(situation);
        return transitionPattern;
    }

    /// <summary>
    /// The id is the group prefix, a space, then the `id` attribute, so a top-level "p1" becomes "
    /// p1". A missing `id` throws before the `try` block, and the caller skips the pattern.
    /// </summary>
    private Pattern CreatePattern(XElement xPattern, string patternGroupId)
    {
        string patternId = patternGroupId + " " + xPattern.Attribute("id").Value;

        bool isRand = false;
        int laneClassParam = -1;
        Pattern.OrderedDayState orderedDayState = Pattern.OrderedDayState.None;
        Pattern.OrderWeather orderedWeather = Pattern.OrderWeather.None;

        // `laneClass` is required. A missing `laneClass`, or a bad `laneClass`, `rand` or
        // `nightTime` value, is logged and rethrown as a plain `Exception`, so `CreatePatterns`
        // skips this pattern.
        try
        {
            laneClassParam = int.Parse(xPattern.Attribute("laneClass").Value);
            XAttribute xRand = xPattern.Attribute("rand");
            if (xRand != null)
            {
                isRand = bool.Parse(xRand.Value);
            }

            XAttribute xNightTime = xPattern.Attribute("nightTime");
            if (xNightTime != null)
            {
                bool isNightTime = bool.Parse(xNightTime.Value);
                if (isNightTime)
                    orderedDayState = Pattern.OrderedDayState.Night;
                else
                    orderedDayState = Pattern.OrderedDayState.Day;
            }

            XAttribute xWeather = xPattern.Attribute("weather");
            if (xWeather != null)
            {
                string val = xWeather.Value;

                // Matching ignores case, so "Rain" and "SNOW" are recognized. Any other text,
                // including empty text, gives `Sunny`.
                if (val.Equals("rain", StringComparison.InvariantCultureIgnoreCase))
                {
                    orderedWeather = Pattern.OrderWeather.Rain;
                }
                else if (val.Equals("snow", StringComparison.InvariantCultureIgnoreCase))
                {
                    orderedWeather = Pattern.OrderWeather.Snow;
                }
                else
                {
                    orderedWeather = Pattern.OrderWeather.Sunny;
                }
            }
        }
        catch (Exception)
        {
            Debug.LogError("Error parsing lane class or rand for pattern");
            throw new Exception();
        }

        // A number that parses but is not 2, 4 or 6 is logged, and the pattern falls back to two
        // lanes.
        LaneClass laneClass = LaneClass._2;
        switch (laneClassParam)
        {
            case 2:
                laneClass = LaneClass._2;
                break;

            case 4:
                laneClass = LaneClass._4;
                break;

            case 6:
                laneClass = LaneClass._6;
                break;

            default:
                Debug.LogError("Error reading lane class");
                break;
        }

        Pattern pattern = new Pattern(patternId, isRand, laneClass, _targetRoadZone, orderedDayState, orderedWeather);

        // `CreateSituations` looks situations up by this pattern's lane class.
        CreateSituations(xPattern, pattern);
        CheckPatternAir(xPattern, pattern);
        return pattern;
    }

    /// <summary>
    /// Copies each of the six aircraft attributes into `aircraftAnimationChances`, keyed by
    /// attribute name. One `try` covers them all in the order below. A non-integer value is logged,
    /// and every attribute after it is skipped, while those before it stay. Example: `hawk1="10"
    /// ufo2="x" ufo1="5"` keeps `hawk1` only.
    /// </summary>
    private void CheckPatternAir(XElement xPattern, Pattern pattern)
    {
        try
        {
            {
                var x = xPattern.Attribute("hawk1");
                if (x != null)
                {
                    var val = int.Parse(x.Value);
                    pattern.aircraftAnimationChances.Add("hawk1", val);
                }
            }

            {
                var x = xPattern.Attribute("ufo2");
                if (x != null)
                {
                    var val = int.Parse(x.Value);
                    pattern.aircraftAnimationChances.Add("ufo2", val);
                }
            }

            {
                var x = xPattern.Attribute("ufo1");
                if (x != null)
                {
                    var val = int.Parse(x.Value);
                    pattern.aircraftAnimationChances.Add("ufo1", val);
                }
            }

            {
                var x = xPattern.Attribute("helicopter2");
                if (x != null)
                {
                    var val = int.Parse(x.Value);
                    pattern.aircraftAnimationChances.Add("helicopter2", val);
                }
            }

            {
                var x = xPattern.Attribute("helicopter1");
                if (x != null)
                {
                    var val = int.Parse(x.Value);
                    pattern.aircraftAnimationChances.Add("helicopter1", val);
                }
            }

            {
                var x = xPattern.Attribute("airplane1");
                if (x != null)
                {
                    var val = int.Parse(x.Value);
                    pattern.aircraftAnimationChances.Add("airplane1", val);
                }
            }

        }
        catch (System.Exception ex)
        {
            Debug.LogError(ex);
        }
    }

    /// <summary>
    /// Resolves each `Situation` child by name, then adds either all of them or a random subset.
    /// </summary>
    private void CreateSituations(XElement xPattern, Pattern pattern)
    {
        tempAllSituations.Clear();
        foreach (XElement xSituation in xPattern.Elements("Situation"))
        {
            RaceSituation rSituation = ReadSituation(xSituation, pattern.LaneClass);
            tempAllSituations.Add(rSituation);
        }

        int totalCount = tempAllSituations.Count;

        // An unparseable `count` is logged and treated as the full number. A count above the
        // number found is capped by `Mathf.Min`.
        XAttribute xCount = xPattern.Attribute("count");
        if (xCount != null)
        {
            int count = totalCount;
            try
            {
                count = int.Parse(xCount.Value);
            }
            catch (Exception ex)
            {
                Debug.Log(ex.ToString());
            }

            totalCount = Mathf.Min(totalCount, count);
        }

        // With no `count`, or a count at least the number found, all situations are added in
        // document order.
        if (totalCount == tempAllSituations.Count)
        {
            for (int i = 0; i < tempAllSituations.Count; i++)
            {
                var rs = tempAllSituations[i];
                pattern.AddSituation(rs);
            }
        }
        else
        {
            // Otherwise situations are picked without repetition. Each pick removes its entry, and
            // `Range`'s upper bound is exclusive, so `ran` always indexes the shrinking list.
            // Example: five situations with `count=3` adds three distinct ones in random order. A
            // negative count adds none.
            for (int i = 0; i < totalCount; i++)
            {
                var ran = UnityEngine.Random.Range(0, tempAllSituations.Count);
                var rs = tempAllSituations[ran];
                pattern.AddSituation(rs);
                tempAllSituations.RemoveAt(ran);
            }
        }

        tempAllSituations.Clear();
    }

    /// <summary>
    /// Returns null when `name` is missing, or when no situation with that name exists for the lane
    /// class. Only the second case is logged.
    /// </summary>
    private RaceSituation ReadSituation(XElement xSituation, LaneClass laneClass)
    {
        RaceSituation rSituation = null;
        XAttribute xName = xSituation.Attribute("name");

        if (xName != null)
        {
            string sitName = xName.Value;
            rSituation = _situationManager.FindSituation(sitName, laneClass);

            if (rSituation == null)
            {
                Debug.LogError("No " + sitName + " with class =" + laneClass + " Assign it to the situation manager!");
            }
        }

        return rSituation;
    }

    /// <summary>
    /// clears all charactes except digits for parsing ints;
    /// </summary>
    public static string CleanMaskStringFromSpecialCharacters(string maskStr)
    {
        // Example: "a1-2b3" gives "123". Input without digits gives an empty string.
        StringBuilder result = new StringBuilder();
        for (int i = 0; i < maskStr.Length; i++)
        {
            var ch = maskStr[i];
            if (ch >= '0' && ch <= '9')
            {
                result.Append(ch);
            }
        }

        return result.ToString();
    }

    /// <summary>
    /// Parses the asset's text as XML. A parse error is logged and null is returned, which
    /// `LoadGameplay` treats as nothing to load.
    /// </summary>
    public XDocument TryRead(TextAsset file)
    {
        XDocument xml = null;
        try
        {
            xml = XDocument.Parse(file.text);
        }
        catch (Exception ex)
        {
            Debug.LogError(ex.ToString());
        }

        return xml;
    }

    /// <summary>
    /// Returns `dataPath/StreamingAssets/&lt;name&gt;.xml`, creating the folder first if it is
    /// absent. Example: "level1" gives ".../StreamingAssets/level1.xml".
    /// </summary>
    public string FullFileName(string fileName)
    {
        string dirName = Application.dataPath + "/StreamingAssets";

        if (!System.IO.Directory.Exists(dirName))
        {
            System.IO.Directory.CreateDirectory(dirName);
        }

        return dirName + "/" + fileName + ".xml";
    }
}

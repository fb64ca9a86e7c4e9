/*
 * Builds the finite gameplay for the current level. `Create` seeds a randomizer with the level
 * number and gets the size and time scale from `LevelParametersGenerator`. It passes them to
 * `LevelPatternsGenerator` to fill this builder's patterns, then queues them. The world ends once
 * the queue has been emptied.
 */
using UnityEngine;

public class LevelGameplayBuilder : GameplayBuilder
{
    public int LevelSize { get; private set; }

    public bool Inited { get; private set; }

    public int Chance2Lanes = 10;

    public int hard2LanesChance = 10;

    System.Random _randomizer;

    public override void Create()
    {
        Inited = true;

        int level = UnitySingleton<WorldManager>.GetInstance.CurrentLevel;
        _patternWorker = new PatternWorker();
        // Seeding with the level makes `GetNextPseudorandomInt` repeat the same sequence each time
        // a given level is built.
        _randomizer = new System.Random(level);
        CreateLevelPatterns(level);

        InitPatterns();
    }

    private void CreateLevelPatterns(int targetLevel)
    {
        LevelParametersGenerator parametersGenerator = new LevelParametersGenerator();
        parametersGenerator.hard2LanesChance = hard2LanesChance;
        GameConfig gc = UnitySingleton<GameConfig>.GetInstance;
        // Levels below the config's anchor level are capped by `MaxLevelSizeBeforeAnchorLevel`,
        // and later levels by `MaxLevelSizeAfterAnchorLevel`.
        if (targetLevel < gc.MaxLevelsAnchorLevel)
        {
            parametersGenerator.maxLevelSize = gc.MaxLevelSizeBeforeAnchorLevel;
        }
        else
        {
            parametersGenerator.maxLevelSize = gc.MaxLevelSizeAfterAnchorLevel;
        }
        parametersGenerator.Generate(targetLevel);
        LevelSize = parametersGenerator.LevelSize;

        LevelPatternsGenerator patternsGenerator = new LevelPatternsGenerator();
        patternsGenerator.LevelType = parametersGenerator.LevelType;
        patternsGenerator.TargetLevel = targetLevel;
        patternsGenerator.Seed = parametersGenerator.Seed;
        patternsGenerator.LevelSize = parametersGenerator.LevelSize;
        patternsGenerator.TargetTimeScale = parametersGenerator.TimeScale;
        patternsGenerator.CHANCE_2_LANES = Chance2Lanes;
        patternsGenerator.Generate(this);
    }

    public override bool HasWorldEnded
    {
        get
        {
            // Becomes true as soon as the last pattern is dequeued, even while the worker still
            // holds its situations.
            return _workingPatterns.Count == 0;
        }
    }

    /// <summary>
    /// Returns 0 to range-1 from the level-seeded sequence. `Create` must have run first, so that
    /// `_randomizer` exists.
    /// </summary>
    internal int GetNextPseudorandomInt(int range)
    {
        return _randomizer.Next(range);
    }
}

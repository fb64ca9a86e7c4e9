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
        _randomizer = new System.Random(level);
        CreateLevelPatterns(level);

        InitPatterns();
    }

    private void CreateLevelPatterns(int targetLevel)
    {
        LevelParametersGenerator plg = new LevelParametersGenerator();
        plg.hard2LanesChance = hard2LanesChance;
        GameConfig gc = UnitySingleton<GameConfig>.GetInstance;
        if (targetLevel < gc.MaxLevelsAnchorLevel)
        {
            plg.maxLevelSize = gc.MaxLevelSizeBeforeAnchorLevel;
        }
        else
        {
            plg.maxLevelSize = gc.MaxLevelSizeAfterAnchorLevel;
        }
        plg.Generate(targetLevel);
        LevelSize = plg.LevelSize;

        LevelPatternsGenerator lpg = new LevelPatternsGenerator();
        lpg.LevelType = plg.LevelType;
        lpg.TargetLevel = targetLevel;
        lpg.Seed = plg.Seed;
        lpg.LevelSize = plg.LevelSize;
        lpg.TargetTimeScale = plg.TimeScale;
        lpg.CHANCE_2_LANES = Chance2Lanes;
        lpg.Generate(this);
    }

    public override bool HasWorldEnded
    {
        get
        {
            return _workingPatterns.Count == 0;
        }
    }

    internal int GetNextPseudorandomInt(int range)
    {
        return _randomizer.Next(range);
    }
}

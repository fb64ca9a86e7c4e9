/*
 * Derives a level's size, time scale and type from its number. `Generate` seeds with level + 1,
 * then draws the size before the time scale, so both repeat for the same level and `maxLevelSize`.
 */
using UnityEngine;

internal class LevelParametersGenerator
{
    System.Random _randomizer;

    public int Seed { get; private set; }
    public int LevelSize { get; private set; }
    public float TimeScale { get; private set; }
    public LevelType LevelType { get; private set; }

    public int maxLevelSize = 8;
    public int hard2LanesChance = 10;

    public void Generate(int targetLevel)
    {
        Seed = targetLevel + 1;

        _randomizer = new System.Random(Seed);

        LevelType = GenerateLevelType(targetLevel);

        LevelSize = GetLevelSizeByLevel(targetLevel);    //get level size

        TimeScale = GetTimeScaleByLevel(targetLevel, LevelSize);    //get speedScale
    }

    private LevelType GenerateLevelType(int targetLevel)
    {
        return LevelType.Simple;
    }

    private int GetLevelSizeByLevel(int targetLevel)
    {
        // Integer division grows the size by one every two levels: level 0 gives 2, level 7 gives
        // 5, and level 10 gives 7.
        if (targetLevel <= 10)
        {
            return 2 + targetLevel / 2;
        }

        int minLevelSize = 5;
        // `Next`'s upper bound is exclusive, so with the default cap of 8 the size is 5, 6 or 7. A
        // cap below 5 makes `Next` throw.
        return _randomizer.Next(minLevelSize, maxLevelSize);
    }

    private float GetTimeScaleByLevel(int level, int levelSize)
    {
        if (level < 5)
        {
            // Early levels ramp linearly, so level 3 gives 1.3.
            float gradientStabilizer = level / 10f;
            return 1f + gradientStabilizer;
        }

        float minTimeScale = 1.3f;
        float maxTimeScale = 1.8f;

        if (level > 30)
        {
            minTimeScale = 1.8f;
        }
        else if (level > 10)
        {
            minTimeScale = 1.5f;
        }


        // Example: level 20 with size 6 has a min of 1.5 and a max of 2.0, so the result is 1.50
        // to 1.99. Level 35 with size 8 gets equal bounds from the same 1.8, so `Next` returns
        // that bound and the scale is fixed.
        if (levelSize < 8 || level > 50)
        {
            if (level > 30)
            {
                maxTimeScale = 2.2f;
            }
            else if (level > 5)
            {
                maxTimeScale = 2f;
            }
        }
        else if( level > 40)
        {
            maxTimeScale = 2f;
        }

        int intMinTimeScale = (int)(minTimeScale * 100);
        int intMaxTimeScale = (int)(maxTimeScale * 100);

        // Working in hundredths keeps the result to two decimals. The upper bound is exclusive.
        int intRandTimeScale = _randomizer.Next(intMinTimeScale, intMaxTimeScale);

        return intRandTimeScale / 100f;
    }
}

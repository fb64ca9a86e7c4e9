/*
 * Tracks a global spawn probability that grows with the player's score, plus a letter spawn value.
 * The chance starts at startSpawnChance in Start. After game launch, each score change sets it to
 * startSpawnChance plus score divided by scoreDivider, clamped to 0..1. Once the unclamped value
 * passes 1, the handler unsubscribes.
 */
using UnityEngine;

public class GlobalSpawnChance : UnitySingleton<GlobalSpawnChance>
{
    public float _currentSpawnChance = 0;
    public float scoreDivider = 200f;
    public float startSpawnChance = 0.5f;

    protected override bool OrderDontDestroyOnLoad
    {
        get { return false; }
    }

    void Start()
    {
        WorldManager worldManager = WorldManager.GetInstance;
        worldManager.FireOnGameLaunched(this.OnGameLaunched);

        _currentSpawnChance = startSpawnChance;
    }

    private void OnGameLaunched()
    {
        var playerCar = PlayerCar.GetInstance;
        playerCar.onScoreChanged += OnScoreChanged;
    }

    private void OnScoreChanged()
    {
        // A zero or negative divider is logged and replaced by 10, which avoids dividing by zero.
        if (scoreDivider <= 0)
        {
            Debug.LogError("Uncorrect score divider");
            scoreDivider = 10;
        }
        // Example with the defaults: score 100 gives 0.5 + 100/200 = 1.0 and stays subscribed.
        // Score 101 gives 1.005, which is clamped to 1, and the handler detaches.
        float add = PlayerCar.GetInstance.Score / scoreDivider;
        float value = startSpawnChance + add;
        _currentSpawnChance = Mathf.Clamp(value, 0, 1);

        if (value > 1f)
        {
            PlayerCar.GetInstance.onScoreChanged -= OnScoreChanged;
        }
    }


    public float GetGlobalSpawnChance
    {
        get { return _currentSpawnChance; }
    }

    public float LetterSpawnChance
    {
        get
        {
            if (GameConfig.GetInstance.DEBUG_AlwaysDisplayWord)
            {
                return 100f;
            }

            // Starts at 50 and subtracts 2 per LetterTotal, held within 10..50. For example, 7
            // gives 36, and 30 gives -10, clamped to 10. A score above 100 adds 25, so the result
            // is 10..75, or 100 under the debug flag.
            float res = 50;
            int value = PrireRel.Account.PlayerAccount.GetOrCreateInstance.LetterTotal.Value;
            res -= value * 2;
            res = Mathf.Clamp(res, 10, 50);
            if (PlayerCar.GetInstance.Score > 100)
            {
                res += 25f;
            }
            return res;
        }
    }
}

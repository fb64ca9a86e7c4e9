/*
 * Picks a speed setup from how many times the game has been launched and hands it to the global
 * speed manager. In Start it registers with the player account, which then supplies storage
 * through Init. Init loads the stored launch counter, chooses a setup from its current value and
 * only then increments it, so the very first launch sees 0. OnReset clears both stored values.
 */
using PrireRel.Account;
using UnityEngine;

public class DifficultyManager : UnitySingleton<DifficultyManager>, IDataStorageUser
{
    public StoredStringValue _prevDifficulty;
    public StoredIntValue _gameLaunchAmount;

    public DifficultySetup[] difficultySetups = new[]
    {
        new DifficultySetup
        {
            id = "hard",
            startSpeed = 1f,
            period = 88f,
            maxGeneralTimeScale = 2f,
        },
        new DifficultySetup
        {
            id = "harder",
            startSpeed = 1.3f,
            period = 33f,
            maxGeneralTimeScale = 2.25f,
        },
        new DifficultySetup
        {
            id = "medium",
            startSpeed = 1f,
            period = 100f,
            maxGeneralTimeScale = 1.75f,
        },

    };

    private void Start()
    {
        PlayerAccount playerAccount = PlayerAccount.GetOrCreateInstance;
        playerAccount.Register(this);
    }

    public void Init(DataStorage dataStorage)
    {
        _prevDifficulty = new StoredStringValue("_prevDifficulty", dataStorage, "");
        _gameLaunchAmount = new StoredIntValue("_gameLaunchAmount", dataStorage, 0);

        // The count is read before it is incremented: the first launch passes 0, the second passes
        // 1.
        SetupDifficulty(_gameLaunchAmount.Value);
        _gameLaunchAmount.Value++;
    }

    private void SetupDifficulty(int day)
    {
        // The first entry is the fallback. It is kept when day is 0 and whenever no entry has the
        // id "easy".
        DifficultySetup bestSetup = difficultySetups[0];
        if (day!=0)
        {
            foreach (var difficultySetup in difficultySetups)
            {
                if (difficultySetup.id == "easy")
                {
                    bestSetup = difficultySetup;
                    break;
                }
            }
        }
        Debug.Log("set difficulty "+bestSetup.id);
        SetupDifficulty(bestSetup);
    }

    private void SetupDifficulty(DifficultySetup setup)
    {
        // Start speed, period and maximum time scale are forwarded unchanged.
        GlobalSpeedManager.GetInstance.SetupSpeed(setup.startSpeed, setup.period, setup.maxGeneralTimeScale);
    }
    
    public void OnReset()
    {
        _prevDifficulty.Reset();
        _gameLaunchAmount.Reset();
    }

}

/*
 * Counts per-session player actions (score, horn uses, lane switches, coins and cars overtaken).
 * After each change except overtakes, it notifies the OnUpdateInfo listener. Start subscribes to
 * the player car at once if the game is already launched, and otherwise defers to the world
 * manager's launch callback. OnDestroy undoes those subscriptions only if a car was bound. The
 * object is not kept across scenes, so each scene's counts start from zero.
 */
using PrireRel;
using PrireRel.Challenges;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class SessionStatistics : UnitySingleton<SessionStatistics>
{
    private PlayerCar _playerCar;

    /// <summary>
    /// A single delegate slot that internal code can replace. It is checked for null before each
    /// call.
    /// </summary>
    public UnityAction<SessionStatistics> OnUpdateInfo { get; internal set; }

    public int ScoreReceived;
    public int HornCount;
    public int SwitchLaneCount;
    public int CoinReceived;
    public int CarsOvertaken;

    protected override bool OrderDontDestroyOnLoad
    {
        get { return false; }
    }

    protected void Start()
    {
        gameObject.name = "Session statistics";

        // Launch state is checked first, so a statistics object created after launch still
        // subscribes.
        if (WorldManager.GetInstance.IsGameLaunched)
        {
            OnRaceStart();
        } else
        {
            WorldManager.GetInstance.FireOnGameLaunched(this.OnRaceStart);
        }
    }

    private void OnRaceStart()
    {
        _playerCar = PlayerCar.GetInstance;
        _playerCar.onScoreChanged += OnScoreChanged;
        _playerCar.AddOnSwitchLaneAction(OnSwitchLane);
        _playerCar.onHornAction += OnHornAction;
        _playerCar.onCoinReceived += OnCoinReceived;
    }

    private void OnCoinReceived()
    {
        CoinReceived++;

        if (OnUpdateInfo != null)
        {
            OnUpdateInfo(this);
        }
    }

    private void OnScoreChanged()
    {
        // Copies the car's total score instead of adding to it, so the field always mirrors the
        // current score.
        ScoreReceived = _playerCar.Score;
        if (OnUpdateInfo != null)
        {
            OnUpdateInfo(this);
        }
    }

    private void OnSwitchLane(int direction)
    {
        SwitchLaneCount++;
        if (OnUpdateInfo != null)
        {
            OnUpdateInfo(this);
        }
    }

    private void OnDestroy()
    {
        if (_playerCar)
        {
            _playerCar.onScoreChanged -= OnScoreChanged;
            _playerCar.RemoveSwitchLaneAction(OnSwitchLane);
            _playerCar.onHornAction -= OnHornAction;
            _playerCar.onCoinReceived -= OnCoinReceived;
        }
    }

    internal void OnCarDispose(Car car)
    {
        // Ignored before the race starts, because no car is bound yet.
        if (!_playerCar) return;

        // A car disposed while below the player counts as overtaken, while one disposed ahead does
        // not. No update is sent for this counter.
        if (car.transform.position.y < _playerCar.transform.position.y)
        {
            CarsOvertaken++;
        }
    }

    private void OnHornAction(HornCollider horn)
    {
        HornCount++;
        if (OnUpdateInfo != null)
        {
            OnUpdateInfo(this);
        }
    }
}

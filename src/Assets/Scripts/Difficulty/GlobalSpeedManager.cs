using UnityEngine;

/// <summary>
/// Global speed multiplier of every car. During a ride it grows from the start speed
/// to maxGeneralTimeScale over the difficulty period; nitro multiplies it for a while;
/// all cars can be stopped and resumed.
/// </summary>
public class GlobalSpeedManager : UnitySingleton<GlobalSpeedManager>
{
    public float maxGeneralTimeScale = 2f;

    [SerializeField]
    private float _lanesSpeedModif = 1f;

    private float _startSpeed = 1f;
    private float _period = 100f;
    private float _rideTime;
    private float _generalTimeScale = 1f;

    private float _nitroModif = 1f;
    private float _nitroFromModif = 1f;
    private float _nitroTargetModif = 1f;
    private float _nitroTime;
    private float _nitroTimePassed;

    private bool _carsStopped;

    public float SpeedModif
    {
        get { return _carsStopped ? 0f : _generalTimeScale * _nitroModif; }
    }

    public float LanesSpeedModif
    {
        get { return _lanesSpeedModif; }
    }

    public void SetupSpeed(float startSpeed, float period, float maxGeneralTimeScale)
    {
        _startSpeed = startSpeed;
        _period = period;
        this.maxGeneralTimeScale = maxGeneralTimeScale;
        _rideTime = 0;
        _generalTimeScale = startSpeed;
    }

    /// <summary>
    /// Nitro multiplier goes to speedModif, blended over time seconds when smooth, at once otherwise
    /// </summary>
    public void OrderNitro(float speedModif, float time, bool smooth)
    {
        _nitroFromModif = _nitroModif;
        _nitroTargetModif = speedModif;
        _nitroTimePassed = 0;
        if (smooth)
        {
            _nitroTime = time;
        }
        else
        {
            _nitroTime = 0;
            _nitroModif = speedModif;
        }
    }

    public void StopAllCars()
    {
        _carsStopped = true;
    }

    public void ResumeAllCars()
    {
        _carsStopped = false;
    }

    private void Update()
    {
        if (_carsStopped || SceneTimeManager.GetInstance.IsPause)
        {
            return;
        }

        float deltaTime = Time.deltaTime;

        if (RoadManager.GetInstance.IsGameplayRoad)
        {
            _rideTime += deltaTime;
            _generalTimeScale = Mathf.Lerp(_startSpeed, maxGeneralTimeScale, _rideTime / _period);
        }

        if (_nitroTimePassed < _nitroTime)
        {
            _nitroTimePassed += deltaTime;
            _nitroModif = Mathf.Lerp(_nitroFromModif, _nitroTargetModif, _nitroTimePassed / _nitroTime);
        }
    }
}

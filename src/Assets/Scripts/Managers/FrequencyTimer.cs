/// <summary>
/// A throttle on the scene clock: EnoughTimeLeft is true once the period has passed since the last Restart.
/// </summary>
public class FrequencyTimer
{
    private readonly SceneTimeManager _timeManager;
    private readonly float _period;
    private float _restartTime;

    public FrequencyTimer(SceneTimeManager timeManager, float period)
    {
        _timeManager = timeManager;
        _period = period;
        _restartTime = timeManager.SceneTime - period;
    }

    public bool EnoughTimeLeft()
    {
        return _timeManager.SceneTime - _restartTime >= _period;
    }

    public void Restart()
    {
        _restartTime = _timeManager.SceneTime;
    }
}

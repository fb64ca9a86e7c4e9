/// <summary>
/// Stays active for the period after each Restart, on the scene clock.
/// </summary>
public class ActivityTimer
{
    private readonly SceneTimeManager _timeManager;
    private readonly float _period;
    private float _restartTime;

    public ActivityTimer(SceneTimeManager timeManager, float period, bool active)
    {
        _timeManager = timeManager;
        _period = period;
        _restartTime = active ? timeManager.SceneTime : float.NegativeInfinity;
    }

    public bool IsActive
    {
        get { return _timeManager.SceneTime - _restartTime < _period; }
    }

    public void Restart()
    {
        _restartTime = _timeManager.SceneTime;
    }
}

/// <summary>
/// A throttle on the scene clock: EnoughTimeLeft is true once the period has passed since the last Restart.
/// </summary>
public class FrequencyTimer : ActivityTimer
{
    public FrequencyTimer(SceneTimeManager timeManager, float period)
        : base(timeManager, period, false)
    {
    }

    public bool EnoughTimeLeft()
    {
        return !IsActive;
    }
}

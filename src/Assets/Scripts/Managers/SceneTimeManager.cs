using UnityEngine;

/// <summary>
/// The scene's pause and its clock.
/// While paused, gameplay freezes itself (car motors zero their velocity, perks stop counting,
/// input and AI commands are ignored) and the scene clock stops, so the timers made here stop too.
/// A pause holds as long as it is asserted again every fixed step (the pause menu does so while it
/// is open); SetPause(false) ends it at once.
/// </summary>
public class SceneTimeManager : UnitySingleton<SceneTimeManager>
{
    private bool _pauseAsserted;

    public bool IsPause { get; private set; }

    /// <summary>
    /// Scene time in seconds, not counting pauses.
    /// </summary>
    public float SceneTime { get; private set; }

    public void SetPause(bool pause)
    {
        IsPause = pause;
        _pauseAsserted = pause;
    }

    private void FixedUpdate()
    {
        if (IsPause && !_pauseAsserted)
        {
            IsPause = false;
        }
        _pauseAsserted = false;
    }

    private void Update()
    {
        if (!IsPause)
        {
            SceneTime += Time.deltaTime;
        }
    }

    public FrequencyTimer CreateFrequencyTimer(float period)
    {
        return new FrequencyTimer(this, period);
    }

    public ActivityTimer CreateActivityTimer(float period, bool active)
    {
        return new ActivityTimer(this, period, active);
    }
}

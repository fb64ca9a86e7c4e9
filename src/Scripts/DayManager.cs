/*
 * Runs a day/night cycle by fading the alpha of a night overlay sprite. SetNight moves Day or Dawn
 * into Twilight, which ramps darkness from 0 to 1 over twilightPeriod and then becomes Night.
 * SetDay moves Night or Twilight into Dawn, which ramps darkness from 1 to 0 over dawnPeriod and
 * then becomes Day. Nothing advances while the player car is dead. The overlay alpha is darkness
 * times maximumAlpha.
 */
using UnityEngine;
using UnityEngine.Events;

public class DayManager : UnitySingleton<DayManager>
{
    public enum DayState
    {
        Day,
        Twilight,
        Night,
        Dawn,
    }

    public SpriteRenderer nightRenderer;
    public DayState _dayState;

    private float _stateTime = 0;
    
    public float maximumAlpha = 0.6f;
    public float twilightPeriod = 2f;
    public float dawnPeriod = 2f;

    private float DarknessPower { get; set; }

    private void Start()
    {
        // The overlay always stays active, and darkness is shown only through its alpha.
        nightRenderer.gameObject.SetActive(true);

        // Applies the starting darkness before the first frame. DarknessPower starts at 0.
        UpdateBackground();
    }

    private void Update()
    {
        if (!PlayerCar.GetInstance.IsAlive)
        {
            return;
        }
        switch (_dayState)
        {
            case DayState.Day:
                UpdateDay();
                break;
            case DayState.Twilight:
                UpdateTwilight();
                break;
            case DayState.Night:
                UpdateNight();
                break;
            case DayState.Dawn:
                UpdateDawn();
                break;
        }
        _stateTime += Time.deltaTime;

        UpdateBackground();
    }

    public void SetDay()
    {
        if (_dayState==DayState.Night || _dayState == DayState.Twilight)
        {
            SetDayState(DayState.Dawn);
        }
    }

    public void SetNight()
    {
        if (_dayState == DayState.Dawn || _dayState == DayState.Day)
        {
            SetDayState(DayState.Twilight);
        }
    }

    private void UpdateBackground()
    {
        var color = nightRenderer.color;
        // For example, DarknessPower 0.5 with maximumAlpha 0.6 gives an alpha of 0.3.
        color.a = DarknessPower * maximumAlpha;
        nightRenderer.color = color;
    }

    private void SetDayState(DayState dayState)
    {
        // A call for the current state is ignored, so repeated calls do not restart its timer.
        if (dayState == _dayState)
        {
            return;
        }

        _stateTime = 0;
        _dayState = dayState;
        switch (_dayState)
        {
            case DayState.Day:
                DarknessPower = 0;
                break;
            case DayState.Twilight:
                // Twilight starts from no darkness and Dawn from full darkness. Their update
                // methods then ramp from there.
                DarknessPower = 0;
                break;
            case DayState.Night:
                DarknessPower = 1;
                break;
            case DayState.Dawn:
                DarknessPower = 1;
                break;
        }
    }

    void UpdateDay()
    {

    }

    void UpdateTwilight()
    {
        // For example, with twilightPeriod 2, one second in gives 0.5. On the final frame the
        // value can exceed 1, but switching to Night then sets it to exactly 1 before the overlay
        // is drawn.
        DarknessPower = _stateTime / twilightPeriod;

        if (HasDayStateEnded(twilightPeriod))
        {
            SetDayState(DayState.Night);
        }
    }

    void UpdateNight()
    {

    }

    void UpdateDawn()
    {
        // Can drop below 0 on the last frame, but switching to Day then resets it to 0 before the
        // overlay is updated.
        DarknessPower = 1f - _stateTime / dawnPeriod;

        if (HasDayStateEnded(dawnPeriod))
        {
            SetDayState(DayState.Day);
        }
    }

    private bool HasDayStateEnded(float period)
    {
        float power = _stateTime / period;
        if (power >= 1)
        {
            return true;
        }
        return false;
    }

    protected override bool OrderDontDestroyOnLoad
    {
        get { return false; }
    }

    public bool isDay
    {
        get
        {
            // True only in Day, not while Dawn is still lightening.
            return _dayState == DayState.Day;
        }
    }

    public bool IsDarkness
    {
        get
        {
            // True above 0.6 of full darkness. With twilightPeriod 2, this turns true after 1.2
            // seconds of twilight.
            return DarknessPower>0.6f;
        }
    }
}

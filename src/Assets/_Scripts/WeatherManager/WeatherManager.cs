/*
 * Switches between sunny, rain and snow by setting the intensity of two rain effect components.
 * Start applies the state set in the inspector. SetWeatherState re-applies only when the state
 * actually changes.
 */
using UnityEngine;
using DigitalRuby.RainMaker;

public class WeatherManager : PrefabSingleton<WeatherManager>
{
    [SerializeField]
    public RainScript2D snowManager;
    [SerializeField]
    public RainScript2D rainManager;

    public WeatherState CurrentWeatherState;
    /// <summary>
    /// Rain intensity is drawn from half of this value up to this value. The default 0.3 gives
    /// between 0.15 and 0.3.
    /// </summary>
    public float RainMaxValue = 0.3f;

    void Start ()
    {
        UpdateWeatherState();
    }

    public void SetWeatherState(WeatherState nextWeatherState)
    {
        if(CurrentWeatherState != nextWeatherState)
        {
            CurrentWeatherState = nextWeatherState;
            UpdateWeatherState();
        }
    }

    /// <summary>
    /// Exactly one effect gets a non-zero intensity, or none when the state is Sunny.
    /// </summary>
    private void UpdateWeatherState()
    {
        if (CurrentWeatherState == WeatherState.Rain)
        {
            SetRain(true);
            SetSnow(false);
        }
        else if (CurrentWeatherState == WeatherState.Snow)
        {
            SetRain(false);
            SetSnow(true);
        }
        else
        {
            SetRain(false);
            SetSnow(false);
        }
    }

    private void SetRain(bool rain)
    {
        if (rain)
        {
            rainManager.RainIntensity = Random.Range(RainMaxValue / 2f, RainMaxValue);
            rainManager.gameObject.SetActive(true);
        }
        else
        {
            // Turning rain off only zeroes its intensity; the object stays active.
            rainManager.RainIntensity = 0;
        }
    }

    private void SetSnow(bool snow)
    {
        if (snow)
        {
            // Snow always runs at full intensity, unlike rain's random level.
            snowManager.RainIntensity = 1;
            snowManager.gameObject.SetActive(true);
        }
        else
        {
            snowManager.RainIntensity = 0;
        }
    }

    public enum WeatherState
    {
        Sunny,
        Rain,
        Snow
    }
}

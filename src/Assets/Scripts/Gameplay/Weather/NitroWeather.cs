/*
 * Eases a 2D rain effect toward full intensity during nitro and back to none after it, fading a
 * particle system's start alpha along with it.
 */
using DigitalRuby.RainMaker;
using UnityEngine;

public class NitroWeather : UnitySingleton<NitroWeather>
{
    RainScript2D _rainScript2D;

    float targetIntensity;

    public ParticleSystem targetParticleSystem;

    void Start()
    {
        _rainScript2D = GetComponent<RainScript2D>();
    }

    public void OnNitroStarted()
    {
        targetIntensity = 1f;
    }

    public void OnNitroEnded()
    {
        targetIntensity = 0;
    }

    private void FixedUpdate()
    {
        var speed = Time.fixedDeltaTime;
        // With fixedDeltaTime of 0.02 as t, each step closes 2% of the gap to the target; the
        // alpha peaks at 0.25.
        float intensity = Mathf.Lerp(_rainScript2D.RainIntensity, targetIntensity, speed);

        _rainScript2D.RainIntensity = intensity;

        var color = targetParticleSystem.startColor;
        color.a = intensity * 0.25f;
        targetParticleSystem.startColor = color;
    }
}

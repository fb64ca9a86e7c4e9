/*
 * Cycles through colour schemes as the score climbs and exposes the current lane and glow colours
 * for views to read. Before the gameplay road starts, a scheme change snaps the colours at once.
 * After it starts, FixedUpdate eases them towards the chosen scheme. The score gap needed for each
 * change grows by stepIncrement after every change, and the index wraps to 0 past the last scheme.
 */
using UnityEngine;
using UnityEngine.Events;


public class ColorSchemeManager : UnitySingleton<ColorSchemeManager>
{
    public ColorScheme[] colorSchemes;

    bool _gameLaunched = false;
    int _currentScore = 0;
    int _colorSchemeNum = 0;

    int _iterationNum = 0;

    [Header("")]
    public int scoreStepChangeScheme = 10;
    public int stepIncrement = 2;

    [Header("")]
    public Color RoadLaneColor = Color.red;
    public Color GlowColor = Color.red;

    public float colorChangeSpeed = 12;

    private void Start()
    {
        SetColorScheme(0);

        RoadManager.GetInstance.FireOnGameRoadStarted(OnRoadStarted);
    }

    private void OnRoadStarted()
    {
        _gameLaunched = true;
        PlayerCar player = PlayerCar.GetInstance;
        player.onScoreChanged += OnScoreChanged;
    }

    private void OnScoreChanged()
    {
        PlayerCar player = PlayerCar.GetInstance;
        // The threshold widens with each change: 10, then 12, then 14 with the defaults. The score
        // must exceed the score at the last change by more than the step, so from 0 a score of 11
        // triggers the first change.
        int step = scoreStepChangeScheme + _iterationNum * stepIncrement;
        if (player.Score - _currentScore > step)
        {
            _currentScore = player.Score;
            IncrementColorScheme();
        }
    }

    void IncrementColorScheme()
    {
        _iterationNum++;
        int newNum = _colorSchemeNum + 1;
        if (newNum>=colorSchemes.Length)
        {
            newNum = 0;
        }
        SetColorScheme(newNum);
    }

    private void SetColorScheme(int num)
    {
        _colorSchemeNum = num;
        if (!_gameLaunched)
        {
            // With speed 12, LerpColors(1) gives a step of 12. Color.Lerp clamps that to 1, so the
            // colours jump straight to the scheme.
            LerpColors(1);
        }
    }

    void FixedUpdate()
    {
        if (!_gameLaunched)
        {
            return;
        }
        LerpColors(Time.deltaTime);
    }

    private void LerpColors(float deltaTime)
    {
        ColorScheme scheme = colorSchemes[_colorSchemeNum];
        // For example, deltaTime 0.02 and speed 12 give 0.24, so each step covers about a quarter
        // of the remaining distance and the change eases out.
        float step = deltaTime * colorChangeSpeed;
        RoadLaneColor = Color.Lerp(RoadLaneColor, scheme.RoadLaneColor, step);
        GlowColor = Color.Lerp(GlowColor, scheme.GlowColor, step);
    }
}

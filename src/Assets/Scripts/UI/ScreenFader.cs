using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Darkens the screen (the fade graphic's alpha goes to 1 in real time) before the scene is reloaded,
/// then raises onFadeIn.
/// </summary>
public class ScreenFader : UnitySingleton<ScreenFader>
{
    public Graphic fadeGraphic;
    public float fadeTime = 0.3f;
    public UnityEvent onFadeIn = new UnityEvent();

    private bool _fading;
    private float _time;

    public void StartFadeIn()
    {
        _fading = true;
        _time = 0;
        fadeGraphic.gameObject.SetActive(true);
    }

    private void Update()
    {
        if (!_fading)
        {
            return;
        }

        _time += Time.unscaledDeltaTime;
        float alpha = Mathf.Clamp(_time / fadeTime, 0f, 1f);

        Color color = fadeGraphic.color;
        color.a = alpha;
        fadeGraphic.color = color;

        if (alpha >= 1f)
        {
            _fading = false;
            onFadeIn.Invoke();
        }
    }
}

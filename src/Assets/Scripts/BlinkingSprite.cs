using UnityEngine;

/// <summary>
/// Blinks the SpriteRenderer's alpha between blinkingMin and blinkingMax while IsBlinking
/// (the player car while it is immortal); the alpha it had comes back when blinking stops.
/// </summary>
public class BlinkingSprite : MonoBehaviour
{
    public float blinkingMin = 0.2f;
    public float blinkingMax = 1f;
    public float blinkPeriod = 0.15f;

    private SpriteRenderer _spriteRenderer;
    private bool _isBlinking;
    private bool _alphaGrowing;
    private float _time;
    private float _normalAlpha;

    public bool IsBlinking
    {
        get { return _isBlinking; }
        set
        {
            if (value == _isBlinking)
            {
                return;
            }

            if (!_spriteRenderer)
            {
                _spriteRenderer = GetComponent<SpriteRenderer>();
            }

            if (value)
            {
                _normalAlpha = _spriteRenderer.color.a;
                _time = 0;
                _alphaGrowing = false;
            }
            else
            {
                SetAlpha(_normalAlpha);
            }

            _isBlinking = value;
        }
    }

    private void Update()
    {
        if (!_isBlinking)
        {
            return;
        }

        _time += Time.deltaTime / blinkPeriod;
        if (_time >= 1)
        {
            _alphaGrowing = !_alphaGrowing;
            _time = 0;
        }

        if (_alphaGrowing)
        {
            SetAlpha(Mathf.Lerp(blinkingMin, blinkingMax, _time));
        }
        else
        {
            SetAlpha(Mathf.Lerp(blinkingMax, blinkingMin, _time));
        }
    }

    private void SetAlpha(float alpha)
    {
        Color color = _spriteRenderer.color;
        color.a = alpha;
        _spriteRenderer.color = color;
    }
}

/*
 * Fades a UI Graphic's alpha, either blinking between blinkingMin and blinkingMax or easing toward
 * normalAlpha and then switching itself off. The field time runs from 0 to 1 over blinkPeriod
 * seconds. It drives Mathf.Lerp in UpdateAlpha, and each time it reaches 1 during blinking the
 * direction flips. OrderDisplay and OrderDisappear set the fade target and speed for the
 * non-blinking mode.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGraphicWidget : MonoBehaviour
{
    private Graphic _graphic;
    public bool DeactivateObject;

    private void Start()
    {
        _graphic = GetComponent<Graphic>();
    }

    [SerializeField] private bool _isBlinking = false;

    public bool IsBlinking
    {
        get { return _isBlinking; }
        
        // Only a real change restarts the animation: it re-enables the widget and resets time to
        // 0.
        set
        {
            if (value != _isBlinking)
            {
                SetActive(true);

                time = 0;
                _isBlinking = value;
            }
        }
    }

    public float maxAlpha = 1;
    public float normalAlpha = 1;

    public float blinkingMin = 0.2f;
    public float blinkingMax = 0.7f;
    public float blinkPeriod = 3;

    internal bool alphaGrowing = false;
    internal float time = 0;

    private void Update()
    {
        float targetAlpha = normalAlpha;
        // Outside blinking, the start value is the current alpha, so each frame lerps from
        // wherever the alpha is toward normalAlpha.
        float startAlpha = _graphic.color.a;
            
        if (IsBlinking)
        {
            // With the defaults blinkPeriod 3, min 0.2 and max 0.7, alphaGrowing starts false. The
            // first 3 s fade 0.7 down to 0.2, and the next 3 s fade 0.2 back up to 0.7.
            if (time >= 1)
            {
                alphaGrowing = !alphaGrowing;
                time = 0;
            }

            if (alphaGrowing)
            {
                startAlpha = blinkingMin;
                targetAlpha = blinkingMax;
            }
            else
            {
                targetAlpha = blinkingMin;
                startAlpha = blinkingMax;
            }
        }

        UpdateAlpha(_graphic, startAlpha, targetAlpha);

        // Mathf.Lerp clamps its t argument to 1, so the final frame lands exactly on the target
        // alpha before this branch stops advancing.
        if (time < 1)
        {
            time += Time.deltaTime / blinkPeriod;
        }
        else
        {
            // A finished non-blinking fade turns the widget off. Depending on DeactivateObject,
            // that means the whole GameObject or just this component.
            if (!IsBlinking)
            {
                SetActive(false);
            }
        }
    }

    /// <summary>
    /// Fades to fully transparent over period seconds. It only resets time when blinking was on,
    /// because only then does the IsBlinking setter run SetActive.
    /// </summary>
    internal void OrderDisappear(float period)
    {
        IsBlinking = false;
        normalAlpha = 0;
        enabled = true;

        blinkPeriod = period;
    }

    private void SetActive(bool active)
    {
        if (DeactivateObject)
        {
            gameObject.SetActive(active);
        }
        else
        {
            enabled = active;
        }

        time = 0;
    }

    public void UpdateAlpha(Graphic graphic, float startAlpha, float targetAlpha)
    {
        var color = graphic.color;
        color.a = Mathf.Lerp(startAlpha, targetAlpha, time);

        graphic.color = color;
    }

    /// <summary>
    /// Same as OrderDisappear, but the target is maxAlpha.
    /// </summary>
    internal void OrderDisplay(float period)
    {
        IsBlinking = false;
        normalAlpha = maxAlpha;
        enabled = true;
        this.blinkPeriod = period;

    }
}

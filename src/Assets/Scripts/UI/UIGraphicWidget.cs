using UnityEngine;
using UnityEngine.UI;

public class UIGraphicWidget : MonoBehaviour
{
    private Graphic _text;
    public bool DeactivateObject;

    private void Start()
    {
        _text = GetComponent<Graphic>();
    }

    [SerializeField] private bool _isBlinking = false;

    public bool IsBlinking
    {
        get { return _isBlinking; }
        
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

    internal bool alphaGroving = false;
    internal float time = 0;

    private void Update()
    {
        float startAlpha = normalAlpha;
        float targetAlpha = _text.color.a;
            
        if (IsBlinking)
        {
            if (time >= 1)
            {
                alphaGroving = !alphaGroving;
                time = 0;
            }

            if (alphaGroving)
            {
                targetAlpha = blinkingMin;
                startAlpha = blinkingMax;
            }
            else
            {
                startAlpha = blinkingMin;
                targetAlpha = blinkingMax;
            }
        }

        UpdateAlpha(_text, targetAlpha, startAlpha);

        if (time < 1)
        {
            time += Time.deltaTime / blinkPeriod;
        }
        else
        {
            if (!IsBlinking)
            {
                SetActive(false);
            }
        }
    }

    internal void OrderDissapear(float period)
    {
        IsBlinking = false;
        normalAlpha = 0;
        enabled = true;

        blinkPeriod = period;
    }

    private void SetActive(bool a)
    {
        if (DeactivateObject)
        {
            gameObject.SetActive(a);
        }
        else
        {
            enabled = a;
        }

        time = 0;
    }

    public void UpdateAlpha(Graphic s, float startAlpha, float targetAlpha)
    {
        var color = s.color;
        color.a = Mathf.Lerp(startAlpha, targetAlpha, time);

        s.color = color;
    }

    internal void OrderDisplay(float uI_FadePeriod)
    {
        IsBlinking = false;
        normalAlpha = maxAlpha;
        enabled = true;
        this.blinkPeriod = uI_FadePeriod;

    }
}

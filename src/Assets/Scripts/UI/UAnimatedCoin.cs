using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Flies a coin icon to targetPos (real time), then raises onAnimationEnded and destroys itself.
/// </summary>
public class UAnimatedCoin : MonoBehaviour
{
    public Vector3 targetPos;
    public UnityEvent onAnimationEnded = new UnityEvent();
    public float flyTime = 0.7f;

    private Vector3 _startPos;
    private float _time;

    private void Start()
    {
        _startPos = transform.position;
    }

    private void Update()
    {
        _time += Time.unscaledDeltaTime;
        float progress = Mathf.Clamp(_time / flyTime, 0f, 1f);
        transform.position = Vector3.Lerp(_startPos, targetPos, progress);

        if (progress >= 1f)
        {
            enabled = false;
            onAnimationEnded.Invoke();
            Destroy(gameObject);
        }
    }
}

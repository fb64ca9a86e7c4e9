using UnityEngine;

/// <summary>
/// A warning marker at the bottom of the screen. Every checkPeriod the subclass decides in CheckStatus
/// whether to blink and which target to show; the marker follows the target's x.
/// </summary>
public abstract class BottomNotification : MonoBehaviour
{
    public UIGraphicWidget marker;
    public float checkPeriod = 0.2f;

    protected Transform target;

    private float _timeToCheck;

    protected bool IsBlinking
    {
        get { return marker.IsBlinking; }
        set { marker.IsBlinking = value; }
    }

    protected abstract void CheckStatus();

    private void Update()
    {
        _timeToCheck -= Time.deltaTime;
        if (_timeToCheck <= 0)
        {
            _timeToCheck = checkPeriod;
            CheckStatus();
        }

        if (target)
        {
            Vector3 position = marker.transform.position;
            position.x = target.position.x;
            marker.transform.position = position;
        }
    }
}

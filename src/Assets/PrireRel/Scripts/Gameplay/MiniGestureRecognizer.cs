using UnityEngine;

/// <summary>
/// Swipe detector for the swipe control
/// </summary>
public class MiniGestureRecognizer : MonoBehaviour
{
    public enum SwipeDirection
    {
        Left,
        Right,
    }
}

// Stand-in for the EasyTween UI animation asset (no animation: opening and closing complete at once).
using System;
using UnityEngine;
using UnityEngine.Events;

public class EasyTween : MonoBehaviour
{
    // The animated object; when none is set, the tween's own object is animated.
    public RectTransform rectTransform;
    public AnimationParts animationParts = new AnimationParts();

    GameObject Target
    {
        get { return rectTransform != null ? rectTransform.gameObject : gameObject; }
    }

    public bool IsObjectOpened()
    {
        return animationParts.ObjectState == AnimationParts.State.Open;
    }

    // Activates the animated object and flips the state: closing fires ExitEvents and then deactivates
    // the animated object.
    public void OpenCloseObjectAnimation()
    {
        GameObject target = Target;
        target.SetActive(true);
        if (animationParts.ObjectState == AnimationParts.State.Close)
        {
            animationParts.ObjectState = AnimationParts.State.Open;
        }
        else
        {
            animationParts.ObjectState = AnimationParts.State.Close;
            animationParts.ExitEvents.Invoke();
            target.SetActive(false);
        }
    }

    [Serializable]
    public class AnimationParts
    {
        public enum State
        {
            Open,
            Close,
        }

        public State ObjectState = State.Close;
        public UnityEvent ExitEvents = new UnityEvent();
    }
}

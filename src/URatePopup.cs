/*
 * Rate popup whose open state is its GameObject's own active flag. Opening activates it and opens
 * each tween; closing closes each tween, then deactivates the object after deactivateTime.
 */
using UnityEngine;

public class URatePopup : MonoBehaviour {
    public EasyTween[] targets;
    public float deactivateTime = 0.11f;

    public bool IsOpen
    {
        get { return gameObject.activeSelf; }
    }

    public void OpenPopup()
    {
        if (IsOpen)
        {
            Debug.LogWarning("Popup is already opened");
            return;
        }

        SoundManager.GetInstance.PlayPopupShowSound();
        gameObject.SetActive(true);

        for(int i = 0; i < targets.Length; i++)
        {
            var tween = targets[i];
            if (!tween.IsObjectOpened()) tween.OpenCloseObjectAnimation();
        }
    }

    public void ClosePopup()
    {
        if (!IsOpen)
        {
            Debug.LogWarning("Popup is already closed");
            return;
        }

        for (int i = 0; i < targets.Length; i++)
        {
            var tween = targets[i];
            if(tween.IsObjectOpened()) tween.OpenCloseObjectAnimation();
        }

        // IsOpen stays true until DeactivateGO runs, which leaves time for the close animations.
        Invoke("DeactivateGO", deactivateTime);
    }

    private void DeactivateGO()
    {
        gameObject.SetActive(false);
    }
}

/*
 * Shows and hides a spinning wait overlay for store operations. Display only activates the object,
 * while Hide closes every assigned tween and then deactivates it. While the overlay is active,
 * Update spins the loader image using unscaled time, so it keeps turning even when the game's time
 * scale is zero, and pressing Escape hides it.
 */
using UnityEngine;

public class UPurchaseLoader : MonoBehaviour
{
    public EasyTween[] tweeners;
    public RectTransform loaderImage;
    public float loaderRotationSpeed = -100f;
    bool orderDisplaying;

    //Loader to wait purchase processing, restore purchases and so on

    public void Display()
    {
        if (gameObject.activeSelf) return;

        orderDisplaying = true;
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        if (!gameObject.activeSelf) return;

        Debug.Log("Hide purchase loader");
        orderDisplaying = false;
        PlayTweenerAnimation(false);
        gameObject.SetActive(false);
    }

    void PlayTweenerAnimation(bool openAnimation)
    {
        for (int i = 0; i < tweeners.Length; i++)
        {
            EasyTween tweener = tweeners[i];
            if (!tweener)
            {
                Debug.Log("WTF missing tweener");
                continue;
            }

            bool isOpened = tweener.IsObjectOpened();

            // OpenCloseObjectAnimation flips a tween's state, so only tweens whose open state
            // differs from the requested one are toggled; calling it on a tween that is already
            // closed would reopen it.
            if (isOpened != openAnimation)
            {
                tweener.OpenCloseObjectAnimation();
            }
        }
    }

    void Update()
    {
        loaderImage.Rotate(new Vector3(0f, 0f, Time.unscaledDeltaTime * loaderRotationSpeed));

        if (Input.GetKeyUp(KeyCode.Escape))
        {
            Hide();
        }
    }
}

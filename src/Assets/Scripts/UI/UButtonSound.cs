/*
 * Plays the slide sound when the pointer enters this object; pointer-down is received but does
 * nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UButtonSound : MonoBehaviour, IPointerEnterHandler, IPointerDownHandler
{
    public void OnPointerDown(PointerEventData eventData)
    {
    }

    public void OnPointerEnter (PointerEventData ped)
    {
        SoundManager.GetInstance.PlaySlideSound();
    }
}

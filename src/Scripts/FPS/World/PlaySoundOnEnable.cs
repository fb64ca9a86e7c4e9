using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlaySoundOnEnable : MonoBehaviour
{
    public AudioSourceController aus;
    public float delay = 0f;

    void OnEnable()
    {
        // Disabling the object stops this coroutine, so the sound may never play.
        StartCoroutine(PrepareSound());
    }

    IEnumerator PrepareSound()
    {
        // wait for 0 for last frame in current
        yield return new WaitForSeconds(0f);

        // stop current sound
        aus.Stop();

        // delay
        yield return new WaitForSeconds(delay);

        // play sound
        aus.Play();
    }
}

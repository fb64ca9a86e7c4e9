/*
 * Blinks a light: `InvokeRepeating` toggles the target intensity between `maxIntensity` and 0
 * every `migTime` seconds, and `Update` eases the real intensity toward it.
 */
using UnityEngine;

/// <summary>
/// Use to control flahsers for cops cars.
/// </summary>
public class Flashers : MonoBehaviour
{

    private Light myLight;
    public float migTime;
    public float maxIntensity = 6.0f;
    public float speed = 20.0f;
    public bool startDisable = true;
    private float desiredIntensity;

    // Use this for initialization
    void Awake ()
    {
        myLight = GetComponent<Light> ();
    }

    void OnEnable ()
    {
        desiredIntensity = maxIntensity;
        if (startDisable)
        {
            // One early toggle makes the target 0, so the cycle starts dark.
            ChangeIntensity ();
        }

        InvokeRepeating ("ChangeIntensity", migTime, migTime);
    }

    void OnDisable ()
    {
        // Stops the toggling, and `OnEnable` restarts it from the top.
        CancelInvoke ();
    }


    private void ChangeIntensity ()
    {
        if (desiredIntensity == 0)
        {
            desiredIntensity = maxIntensity;
        }
        else
        {
            desiredIntensity = 0;
        }
    }



    // Update is called once per frame
    void Update ()
    {

        // Moves about deltaTime × 20 of the gap per frame, e.g. 0.016 × 20 = 0.32.
        myLight.intensity = Mathf.Lerp (myLight.intensity, desiredIntensity, Time.deltaTime * speed);
    }
}

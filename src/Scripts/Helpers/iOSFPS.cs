/*
 * Sets the application's target frame rate to targetFrameRate in Awake.
 */
using UnityEngine;

public class iOSFPS : MonoBehaviour
{
    public int targetFrameRate = 60;
    
    void Awake()
    {
        Application.targetFrameRate = targetFrameRate;
    }
}

// Stand-in for the device haptics helper (no device: a light tap is logged).
using UnityEngine;

public static class HapticFeedbackHelper
{
    public static void DoLight()
    {
        Debug.Log("Haptic: light");
    }
}

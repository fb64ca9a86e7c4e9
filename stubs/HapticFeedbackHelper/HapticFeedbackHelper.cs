// Stand-in for the game's device haptics wrapper (no device: a light tap is logged).
using UnityEngine;

public static class HapticFeedbackHelper
{
    public static void DoLight()
    {
        Debug.Log("Haptic: light");
    }
}

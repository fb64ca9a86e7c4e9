// Stand-in for UnityEngine's Handheld (no device: vibration is logged).
namespace UnityEngine
{
    public class Handheld
    {
        public static void Vibrate()
        {
            Debug.Log("Vibrate");
        }
    }
}

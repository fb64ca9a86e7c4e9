// Stand-in for UnityEngine's AudioClip (no samples).
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }
}

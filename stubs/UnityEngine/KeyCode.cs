// Stand-in for UnityEngine's KeyCode (the keys and the mouse button the game reads, with Unity's values).
namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27,
        C = 99,
        Mouse0 = 323,
    }
}

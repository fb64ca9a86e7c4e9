// Stand-in for the UnityEngine.Assertions namespace (the game imports it and uses nothing from it).
namespace UnityEngine.Assertions
{
    internal static class Assert
    {
    }
}

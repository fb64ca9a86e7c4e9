// Stand-in for the UnityEngine.Purchasing.Security namespace of Unity IAP (the game imports it and uses nothing from it).
namespace UnityEngine.Purchasing.Security
{
    internal class CrossPlatformValidator
    {
    }
}

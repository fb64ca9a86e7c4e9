/*
 * Helpers for random array picks and re-parenting onto a parent's origin.
 */
using UnityEngine;

public static class FrameworkExtensions
{
    public static T GetRandomElement<T>(this T[] array, System.Random random)
    {
        // Empty arrays throw: Next(0) returns 0, an invalid index.
        return array[random.Next(array.Length)];
    }

    public static void SetParentAndResetPosition(this GameObject gameObject, Transform parent)
    {
        gameObject.transform.SetParent(parent);
        gameObject.transform.localPosition = Vector3.zero;
    }
}

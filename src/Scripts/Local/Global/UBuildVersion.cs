/*
 * Has only an empty Start, so the component has no runtime effect.
 */
using UnityEngine;

public class UBuildVersion : MonoBehaviour
{
    void Start()
    {
    }
}

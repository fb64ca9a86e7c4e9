/*
 * Abstract component base that declares a Spawn taking a road manager and a road block.
 */
using PrireRel.Road;
using UnityEngine;

public abstract class SituationExtensionNoUsed : MonoBehaviour
{
    public abstract void Spawn(RoadManager roadManager, RoadBlock roadBlock);
}

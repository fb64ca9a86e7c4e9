using PrireRel;
using UnityEngine;

/// <summary>
/// Holds and spawns the visual effects of car hits, horns and power-up loops
/// </summary>
public class VFXManager : UnitySingleton<VFXManager>
{
    public GameObject carHitVFX;
    public float carHitVFXLifeTime = 2f;
    public GameObject hornVFX;

    public ParticleSystem DoubleCoinLoopVFX;
    public ParticleSystem MagnetLoopVFX;
    public ParticleSystem TankLoopVFX;

    public void DisplayCarHitVFX(Vector3 point)
    {
        if (carHitVFX)
        {
            GameObject vfx = Instantiate(carHitVFX, point, Quaternion.identity);
            Destroy(vfx, carHitVFXLifeTime);
        }
    }

    /// <summary>
    /// Shows the horn effect on the horn's car; the caller destroys it
    /// </summary>
    public GameObject DisplayHornVFX(HornCollider horn)
    {
        if (!hornVFX)
        {
            return null;
        }

        GameObject vfx = Instantiate(hornVFX, horn.transform.position, Quaternion.identity);
        vfx.transform.parent = horn.transform;
        return vfx;
    }
}

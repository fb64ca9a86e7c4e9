/*
 * Shows a looping particle effect on the player's car while one chosen powerup is active. Start
 * reparents this object under the car's view and subscribes to the started and ended events of
 * that car's controller for the same powerup type. The start handler creates the matching loop
 * effect as a child, and the end handler stops and destroys it. The prefab is looked up from the
 * VFX manager each time it is read.
 */
using PrireRel;
using UnityEngine;

public class CarPowerupViewController : MonoBehaviour
{
    public PrireRel.Perk.EPowerup powerupType;
    public PlayerCar myCar;

    private ParticleSystem _loopParticles;

    /// <summary>
    /// Shield maps to the tank loop effect, and any other powerup type gives null, so
    /// OnPowerupStarted spawns nothing for it.
    /// </summary>
    public ParticleSystem powerupLoopEffectPrefab
    {
        get
        {
            VFXManager vfxManager = UnitySingleton<VFXManager>.GetInstance;
            if (this.powerupType == PrireRel.Perk.EPowerup.DoubleCoin)
            {
                return vfxManager.DoubleCoinLoopVFX;
            }
            else if (this.powerupType == PrireRel.Perk.EPowerup.Magnet)
            {
                return vfxManager.MagnetLoopVFX;
            }
            else if (this.powerupType == PrireRel.Perk.EPowerup.Shield)
            {
                return vfxManager.TankLoopVFX;
            }
            else
            {
                return null;
            }
        }
    }

    protected void Start()
    {
        // myCar must be assigned before Start runs, because both the reparenting and the event
        // subscription go through it.
        this.transform.parent = this.myCar.MyCarView.transform;
        PowerupController perkController = this.myCar.GetPerkController(this.powerupType);
        perkController.onPowerupStartedEvent.AddListener(OnPowerupStarted);
        perkController.onPowerupEndedEvent.AddListener(OnPowerupEnded);
    }

    private void OnPowerupStarted()
    {
        if (powerupLoopEffectPrefab)
        {
            // The instance is kept in _loopParticles so that OnPowerupEnded can find it and stop
            // it.
            _loopParticles = Object.Instantiate(powerupLoopEffectPrefab);
            _loopParticles.gameObject.SetParentAndResetPosition(this.transform);
        }
    }
    private void OnPowerupEnded()
    {
        // Unity's object truth test is also false for an already destroyed instance, so an end
        // event with no live effect does nothing.
        if (_loopParticles)
        {
            _loopParticles.Stop();
            Object.Destroy(_loopParticles.gameObject);
        }
    }
}

using PrireRel;
using UnityEngine;
using UnityEngine.Events;

public class CarPowerupViewController : MonoBehaviour
{
    public PrireRel.Perk.EPowerup powerupType;
    public PlayerCar myCar;

    private ParticleSystem _loopParticles;

    public ParticleSystem powerupLoopEffectPrefab
    {
        get
        {
            VFXManager player = UnitySingleton<VFXManager>.GetInstance;
            if (this.powerupType == PrireRel.Perk.EPowerup.DoubleCoin)
            {
                return player.DoubleCoinLoopVFX;
            }
            else if (this.powerupType == PrireRel.Perk.EPowerup.Magnet)
            {
                return player.MagnetLoopVFX;
            }
            else if (this.powerupType == PrireRel.Perk.EPowerup.Shield)
            {
                return player.TankLoopVFX;
            }
            else
            {
                return null;
            }
        }
    }

    protected void Start()
    {
        this.transform.parent = this.myCar.MyCarView.transform;
        PowerupController perkController = this.myCar.GetPerkController(this.powerupType);
        perkController.onPowerupStartedEvent.AddListener(new UnityAction(this.OnPowerupStarted));
        perkController.onPowerupEndedEvent.AddListener(new UnityAction(this.OnPowerupEnded));
    }

    private void OnPowerupStarted()
    {
        if (powerupLoopEffectPrefab)
        {
            _loopParticles = Object.Instantiate(powerupLoopEffectPrefab);
            _loopParticles.gameObject.SetParentAndResetPosition(this.transform);
        }
    }
    private void OnPowerupEnded()
    {
        if (_loopParticles)
        {
            _loopParticles.Stop();
            Object.Destroy(_loopParticles.gameObject);
        }
    }
}

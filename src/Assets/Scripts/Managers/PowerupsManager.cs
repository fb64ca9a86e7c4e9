/*
 * Grants magnet, shield and double-coin perks to the player car, each for a duration read from the
 * game config.
 */
using PrireRel.Perk;
using PrireRel.Resources;
using PrireRel.Road;
using UnityEngine;

public class PowerupsManager : UnitySingleton<PowerupsManager>
{
    GameConfig _gameConfig;

    protected override void OnAwake()
    {
        base.OnAwake();
        _gameConfig = GameConfig.GetInstance;
        // When the road already reports itself as a gameplay road, the callback runs immediately,
        // so any debug perks are granted during awake.
        RoadManager.GetInstance.FireOnGameRoadStarted(OnRoadStarted);
    }

    void OnRoadStarted()
    {
        // Each debug flag grants its perk independently, so several perks can start together.
        if (_gameConfig.DEBUG_PowerupMagnetOnStart) AddMagnetPerk();
        if (_gameConfig.DEBUG_PowerupShieldOnStart) AddShieldPerk();
        if (_gameConfig.DEBUG_PowerupDoubleCoinOnStart) AddDoubleCoinPerk();
    }

    public void AddMagnetPerk()
    {
        PlayerCar playerCar = PlayerCar.GetInstance;

        Debug.Log("Add magnet perk");
        playerCar.AddPerk(typeof(MagnetPerk), _gameConfig.PowerupMagnetOnStartTime);
    }

    public void AddShieldPerk()
    {
        PlayerCar playerCar = PlayerCar.GetInstance;

        Debug.Log("Add Shield perk");
        playerCar.AddPerk(typeof(ShieldPerk), _gameConfig.PowerupShieldOnStartTime);
    }

    public void AddDoubleCoinPerk()
    {
        PlayerCar playerCar = PlayerCar.GetInstance;

        Debug.Log("Add DoubleCoin perk");
        playerCar.AddPerk(typeof(DoubleCoinPerk), _gameConfig.PowerupDoubleCoinTime);
    }


    protected override bool OrderDontDestroyOnLoad
    {
        get { return true; }
    }
}

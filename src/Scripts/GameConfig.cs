/*
 * Game-wide tuning values and debug switches edited in the inspector and kept across scene loads.
 * It caches the player account in OnAwake. It combines a debug override with account state to
 * decide whether ads are disabled. IsDebug reads the account's debug display flag. RemoteSettings
 * groups three ad toggles.
 */
using PrireRel.Account;
using UnityEngine;

public class GameConfig : UnitySingleton<GameConfig>
{
    public bool isTVGame;
    public bool missionsEnabled;
    
    [Header("Powerups")]
    public bool BoosterInfiniteTime = true;
    public float PowerupMagnetOnStartTime = 10f;
    public float PowerupShieldOnStartTime = 10f;
    public float PowerupDoubleCoinTime = 10f;
    public bool DEBUG_PowerupMagnetOnStart = false;
    public bool DEBUG_PowerupShieldOnStart = false;
    public bool DEBUG_PowerupDoubleCoinOnStart = false;
    [Header("Debug")]
    public bool DEBUG_NitroAlwaysEnabled = false;
    public bool DEBUG_PlayerImmortal = false;
    public bool DEBUG_DisableSetLevelCompleted = false;

    /// <summary>
    /// Private but serialized, so it can be set in the inspector while only AdsDisabled reads it.
    /// </summary>
    [SerializeField]
    bool DEBUG_forceAdsRemoved = false;

    [Header("Letters")]
    public bool DEBUG_AlwaysDisplayWord = true;
    public bool DEBUG_ForceWordSubmenu = true;

    [Header("Levels")]
    public int MinimumLevelCrossroads = 2;
    public int MinimumLevelSwitchLanes = 15;

    public int AirplaneStartLevel = 10;
    public int AnyAirplaneChance = 10; //% 
    public int MaxLevelsAnchorLevel = 20 ;
    public int MaxLevelSizeBeforeAnchorLevel = 6;
    public int MaxLevelSizeAfterAnchorLevel = 8;

    [SerializeField]
    public RemoteSettings RemoteSettings;

    /// <summary>
    /// Not shown in the inspector, since Unity serializes only public fields or fields marked
    /// SerializeField.
    /// </summary>
    internal int PlayerLives = 1;
    
    PrireRel.Account.PlayerAccount _playerAccount;
    
    protected override void OnAwake()
    {
        // Cached so AdsDisabled does not look up the account on every call. IsDebug fetches it
        // each time instead.
        _playerAccount = PrireRel.Account.PlayerAccount.GetOrCreateInstance;
    }

    public bool AdsDisabled
    {
        get
        {
            // Ads count as disabled if any of three holds: the serialized debug override, the
            // account's stored ad-removal flag, or the account reporting the network disabled.
            return DEBUG_forceAdsRemoved || _playerAccount.AdsRemoved.Value ||  _playerAccount.IsNetworkDisabled;
        }
    }

    public bool IsDebug
    {
        get { return PlayerAccount.GetOrCreateInstance.DISPLAY_DEBUG; }
    }

    protected override bool OrderDontDestroyOnLoad
    {
        get { return true; }
    }
}

/// <summary>
/// Serializable so it appears as a nested block in the GameConfig inspector.
/// </summary>
[System.Serializable]
public class RemoteSettings
{
    public bool RewardedEnabled;
    public bool InterstitialEnabled;
    public bool BannerEnabled;
}

/*
 * Runs the player's car through a run: it turns crashes into lost lives, timed invulnerability or
 * death, scores distance travelled, collects loot, coins and fuel, tracks timed perks and handles
 * buying the car. Activate must run first, because it caches the managers, the controller and the
 * collider array that the invulnerability, nitro, disappearance and appearance code all walk. Perk
 * components report in through OnPerkReceived and OnPerkRemoved, which route nitro and poison to
 * their own lists and every other perk to the shield, magnet or double-coin controller.
 * Invulnerability and nitro both turn the colliders into triggers, and HasNitroEffects keeps one
 * from undoing the other.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using NaughtyAttributes;
using PrireRel;
using PrireRel.Account;
using PrireRel.Loot;
using PrireRel.Manager;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using PrireRel.Perk;

public class PlayerCar : Car
{
    public string Id;
    /// <summary>
    /// Starts at one, so without SetupLivesCount the first crash without a shield is fatal.
    /// </summary>
    protected int livesCount = 1;
    /// <summary>
    /// Filled by Activate with CarCollider and, if set, secondaryCollider; every loop that toggles
    /// triggers or enables colliders walks this array.
    /// </summary>
    private Collider2D[] _myColliders;
    internal Action onScoreChanged;
    public Action onCarStartImmortal;
    public Action onCarEndImmortal;
    public Action onStartPoison;
    public Action onEndPoison;
    internal PlayerCarView _playerCarView;
    public Action onLivesDecreased;
    private PlayerCarController _playerCarController;

    protected PlayerAccount _playerAccount;
    private WorldManager _worldManager;
    private GlobalSpeedManager _speedManager;
    private SpeedClass _speedClass;
    private ParticleSystem[] carParticleSystems;
    private float _scoreStartPoint;
    public UnityAction<HornCollider> onHornAction;
    private bool _isTank;
    public UnityAction onCoinReceived;
    private int _score;
    public string localizationName;
    [SerializeField, FormerlySerializedAs("priceType")] private PriceType _priceType;
    public BoxCollider2D secondaryCollider;

    public enum PriceType
    {
        defaultStartCar = 0,
        Coins,
        LikeUsOnFacebook,
    }

    /// <summary>
    /// Colliders already handled by AffectLivesOnCollision, so repeated contacts with one object
    /// cost at most one life; entries are pruned once the object is destroyed or inactive.
    /// </summary>
    private HashSet<GameObject> collisionGameObjects = new HashSet<GameObject>();
    public UnityEvent carHitEvent = new UnityEvent();
    public UnityEvent collisionUnityEvent = new UnityEvent();
    /// <summary>
    /// World units of forward travel per score point, shared by CalculateScore and
    /// yPositionForScore.
    /// </summary>
    private int SCORE_DIVISION = 5;
    public UnityEvent playerCarResurrectEvent = new UnityEvent();

    /// <summary>
    /// Each controller counts the live perks of its kind; GetPerkController maps powerup types onto
    /// these three.
    /// </summary>
    public PowerupController MagnetPerkController = new PowerupController();
    public PowerupController TankPerkController = new PowerupController();
    public PowerupController DoubleCoinPerkController = new PowerupController();

    internal List<BasePowerup> nitroPerks = new List<BasePowerup>();
    internal List<BasePowerup> poisonPerks = new List<BasePowerup>();

    [HideInInspector]
    public UnityEvent onDoubleCoinPerkStartedEvent = new UnityEvent();
    [HideInInspector]
    public UnityEvent onDoubleCoinPerkRemovedEvent = new UnityEvent();

    protected void Awake()
    {
        _playerAccount = PlayerAccount.GetOrCreateInstance;
    }

    /// <summary>
    /// Caches the singletons, the typed controller and the starting speed class that Resurrect
    /// restores, and builds the collider array.
    /// </summary>
    public override void Activate()
    {
        base.Activate();
        _worldManager = WorldManager.GetInstance;
        _worldManager.OnPlayerCarActivated(this);

        _speedManager = GlobalSpeedManager.GetInstance;
        
        CarMotor.LerpXEnabled = true;
        _playerCarController = (PlayerCarController) CarController;
        _speedClass = CarMotor.SpeedClass;
        if (secondaryCollider)
        {
            _myColliders = new Collider2D[2];
            _myColliders[0] = CarCollider;
            _myColliders[1] = secondaryCollider;
        }
        else
        {
            _myColliders = new Collider2D[1];
            _myColliders[0] = CarCollider;
        }

        carParticleSystems = GetComponentsInChildren<ParticleSystem>();
    }

    /// <summary>
    /// Left empty so the base class's disposal and dismissal checks do not run for the player car.
    /// </summary>
    protected override void CheckDispose()
    {
    }

    protected override void PrepareDismissCheck()
    {
    }

    public static PlayerCar GetInstance => WorldManager.GetInstance.CurrentPlayerCar;

    /// <summary>
    /// Plays haptics and the hit effect half a unit above the contact point at the view's depth,
    /// and fires carHitEvent even when there is no VFX manager.
    /// </summary>
    private void DisplayCarHitVisuals(Vector3 point)
    {
        HapticFeedbackHelper.DoLight();
        if (VFXManager.HasInstance)
        {
            VFXManager vfxManager = VFXManager.GetInstance;
            point.y += 0.5f;
            point.z = MyCarView.transform.position.z;
            vfxManager.DisplayCarHitVFX(point);
        }
        else
        {
            Debug.LogWarning("Missing CarHitVFXController");
        }
        carHitEvent.Invoke();
    }

    /// <summary>
    /// Hit visuals play for every contact, before the duplicate check. An object already recorded
    /// is ignored; otherwise it is recorded and, if the collider on this GameObject took the hit,
    /// the crash is resolved: without a shield HandleCollision takes a life, with one the other
    /// collider is disabled and one shield perk is used up.
    /// </summary>
    protected override void AffectLivesOnCollision(Collision2D collision)
    {
        DisplayCarHitVisuals(collision.contacts[0].point);
        GameObject key = collision.collider.gameObject;
        if(collisionGameObjects.Contains(key))
            return;

        collisionGameObjects.Add(key);

        if(collision.otherCollider.gameObject != this.gameObject)
            return;

        SoundManager.GetInstance.PlayCrashSound(!IsTank);
        if(!IsTank)
        {
            if(!Application.isEditor)
            {
                Handheld.Vibrate();
            }
            CameraShake.GetInstance.PlayCrashShake();
            HandleCollision(collision);
        }

        else
        {
            // Disabling the other collider stops the shielded car from colliding with that object
            // again.
            collision.collider.enabled = false;
            GetPerkController(EPowerup.Shield).RemovePowerup();
        }

        collisionGameObjects.RemoveWhere((GameObject s) => s == null || !s.gameObject.activeSelf);
    }

    /// <summary>
    /// Skipped under the debug-immortal flag. Lives drop by one but never below zero, and car
    /// particle emission is switched off; at zero the base death handling runs, otherwise two
    /// seconds of invulnerability start and turn emission back on. collisionUnityEvent fires in
    /// both cases.
    /// </summary>
    private void HandleCollision(Collision2D collision)
    {
        if (_gameConfig.DEBUG_PlayerImmortal)
        {
            return;
        }

        livesCount--;
        livesCount = Mathf.Clamp(livesCount, 0, Int32.MaxValue);

        if(carParticleSystems.Length > 0) {
            foreach(var carParticleSystem in carParticleSystems)
            {
                var emission = carParticleSystem.emission;
                emission.enabled = false;
            }
        }
        
        if (livesCount <= 0)
            base.AffectLivesOnCollision(collision);
        else
            StartCoroutine(DoImmortalityAfterCollision(2));

        collisionUnityEvent.Invoke();
    }

    #region Score calculation

    internal void StartScoreCalculation()
    {
        _scoreStartPoint = transform.position.y;
    }

    /// <summary>
    /// Runs every fixed step while alive. Off the gameplay road the start point follows the car, so
    /// that stretch earns nothing. The distance is truncated before the integer division: start 10
    /// and y 33.7 give (int)23.7 = 23, then 23 / 5 = 4. Score only rises, so moving back never
    /// lowers it.
    /// </summary>
    private void CalculateScore()
    {
        if (!RoadManager.GetInstance.IsGameplayRoad)
        {
            _scoreStartPoint = transform.position.y;
            return;
        }

        if (!isAlive)
        {
            return;
        }

        float curPosition = transform.position.y;
        int calculatedScore = (int) (curPosition - _scoreStartPoint) / SCORE_DIVISION;

        if (calculatedScore > Score)
        {
            Score = calculatedScore;
        }
    }

    //calculate score from road
    public float yPositionForScore(float score)
    {
        // Inverse of CalculateScore: score 4 with start 10 lies at y 10 + 4 * 5 = 30, which lets
        // the road mark where a score is reached.
        float distance = score * SCORE_DIVISION;
        return _scoreStartPoint + distance;
    }

    public float yPositionForPreviousBestScore()
    {
        return yPositionForScore(BestScore);
    }

    /// <summary>
    /// Reads and writes the account's coin total directly, so each pickup changes the account at
    /// once.
    /// </summary>
    protected int TotalCoins
    {
        get { return _playerAccount.CoinsTotal.Value; }
        set { _playerAccount.CoinsTotal.Value = value; }
    }
    
    protected int BestScore => _playerAccount.BestScore.Value;

    #endregion

    /// <summary>
    /// Revives a dead car: restarts the motor, grants two seconds of invulnerability, returns to
    /// the speed class cached in Activate and fires playerCarResurrectEvent.
    /// </summary>
    public void Resurrect()
    {
        isAlive = true;
        CarMotor.Stopped = false;
        this.StartCoroutine(DoImmortalityAfterCollision(2));
        CarMotor.SetSpeed(_speedClass, SpeedSwitchSpeedClass.Fast);
        playerCarResurrectEvent.Invoke();
    }

    internal int LivesCount
    {
        get { return livesCount; }
        private set
        {
            int oldValue = livesCount;
            livesCount = value;
            if (value < oldValue)
            {
            }
        }
    }

    /// <summary>
    /// In debug builds the config's PlayerLives is set to 5500, but this car's count is still set
    /// from newValue.
    /// </summary>
    public void SetupLivesCount(int newValue)
    {
        if (_gameConfig.IsDebug)
        {
            _gameConfig.PlayerLives = 5500;
        }

        livesCount = newValue;
    }

    #region TriggerVolumes interactions

    /// <summary>
    /// Loot-tagged triggers are taken by their LootItem. Horn-tagged ones count only while alive,
    /// and onHornAction fires only when the horn's Interact accepts this car.
    /// </summary>
    protected override void OnTriggerEnter2D(Collider2D other)
    {
        base.OnTriggerEnter2D(other);

        if (other.gameObject.CompareTag("Loot"))
        {
            LootItem lootItem = other.GetComponent<LootItem>();
            lootItem.Take(this);
        }
        else if (other.gameObject.CompareTag("Horn"))
        {
            if (IsAlive)
            {
                HornCollider hornCollider = other.gameObject.GetComponent<HornCollider>();
                if (hornCollider.Interact(this))
                {
                    if (null != onHornAction)
                        onHornAction.Invoke(hornCollider);
                }
            }
        }
    }

    #endregion

    /// <summary>
    /// Makes the colliders triggers, restores the particle emission that HandleCollision turned
    /// off, and waits immortalityPeriod seconds before ending invulnerability.
    /// </summary>
    private IEnumerator DoImmortalityAfterCollision(float immortalityPeriod)
    {
        OnImmortalityAfterAccident();
        
        if (carParticleSystems.Length > 0) {
            foreach(var carParticleSystem in carParticleSystems)
            {
                var emission = carParticleSystem.emission;
                emission.enabled = true;
            }
        }
       
        yield return new WaitForSeconds(immortalityPeriod);
        OnImmortalityAfterAccidentEnded();
    }

    /// <summary>
    /// As triggers the colliders let the car pass through other colliders without a collision.
    /// </summary>
    protected void OnImmortalityAfterAccident()
    {
        foreach (Collider2D c in _myColliders)
            c.isTrigger = true;

        if (onCarStartImmortal != null)
            onCarStartImmortal();
    }

    /// <summary>
    /// While nitro effects are active the colliders stay triggers; RemoveNitroEffects restores them
    /// and raises onCarEndImmortal later.
    /// </summary>
    protected void OnImmortalityAfterAccidentEnded()
    {
        if (HasNitroEffects)
            return;

        foreach (Collider2D c in _myColliders)
            c.isTrigger = false;

        if (onCarEndImmortal != null)
            onCarEndImmortal();
    }

    #region Loot Implementation

    public bool IsDoubleCoin => DoubleCoinPerkController.IsPowerupActual;

    /// <summary>
    /// Counts below one are logged and treated as one. Double-coin doubles the count before the
    /// coin value applies: value 2 and count 3 with the perk give 2 * 6 = 12.
    /// </summary>
    public void TakeCoin(Coin c, int count = 1)
    {
        if (count < 1)
        {
            Debug.LogError("Illegal coin count!!!");
            count = 1;
        }

        if (IsDoubleCoin)
        {
            count *= 2;
        }

        TotalCoins += c.CoinValue * count;
        SoundManager.GetInstance.PlayCoinSound();
        if (onCoinReceived != null)
            onCoinReceived();
    }

    /// <summary>
    /// Adds the count as it is, with no double-coin multiplier and no coin value.
    /// </summary>
    public void TakeCoin(int count)
    {
        if (count < 1)
        {
            Debug.LogError("Illegal coin count!!!");
            count = 1;
        }

        TotalCoins += count;
        SoundManager.GetInstance.PlayCoinSound();
        if (onCoinReceived != null)
            onCoinReceived();
    }
    
    /// <summary>
    /// Nitro, poison and any other type map to null; OnPerkReceived and OnPerkRemoved route nitro
    /// and poison elsewhere before calling this.
    /// </summary>
    public PowerupController GetPerkController(EPowerup powerup)
    {
        if (powerup == EPowerup.Shield)
            return TankPerkController;
        if (powerup == EPowerup.Magnet)
            return MagnetPerkController;
        if(powerup == EPowerup.DoubleCoin)
            return DoubleCoinPerkController;
        
        return null;
    }

    /// <summary>
    /// Called from BasePowerup.Init. After the perk is routed, CheckCarState recomputes the poison
    /// state from the poison list.
    /// </summary>
    internal void OnPerkReceived(BasePowerup p)
    {
        if(p.IsNitro)
        {
            RenewNitro(p);
        }
        else if(p.IsPoison)
        {
            poisonPerks.Add(p);
        }
        else
        {
            GetPerkController(p.PowerupType).AddPowerup(p);
        }

        CheckCarState();
    }

    #endregion

    /// <summary>
    /// Makes the car a ghost: colliders are disabled, the view plays its disappear animation and
    /// input control stops.
    /// </summary>
    internal void StartDisappear()
    {
        isGhostCar = true;

        foreach (Collider2D c in _myColliders)
            c.enabled = false;

        _playerCarView.PlayDisappear();
        
        CarController.enabled = false;
    }

    internal void Kill()
    {
        isAlive = false;
    }

    internal void OnPerkRemoved(BasePowerup p)
    {
        if(p.IsNitro)
        {
            RemoveNitro(p);
        }
        else if(p.IsPoison)
        {
            poisonPerks.Remove(p);
        }
        else
        {
            GetPerkController(p.PowerupType).RemovePowerup(p);
        }


        CheckCarState();
    }

    /// <summary>
    /// Keeps only the newest nitro perk. Earlier ones leave the list, so their later RemovePerk
    /// calls remove nothing and cannot end nitro while the newest one lasts. OnNitroStarted runs
    /// only when nitro goes from off to on, so a renewal during a boost does not restart the
    /// effects.
    /// </summary>
    private void RenewNitro(BasePowerup nitroPerk)
    {
        bool wasActive = IsNitro;

        foreach(var perk in nitroPerks.ToArray())
        {
            nitroPerks.Remove(perk);
        }

        nitroPerks.Add(nitroPerk);

        float newTime = 0f;
        for(int i = 0; i < nitroPerks.Count; i ++)
        {
            var p = nitroPerks[i];
            newTime += p.TimeLeft;
        }

        if(!wasActive && IsNitro)
        {
            OnNitroStarted();
        }
    }

    private void RemoveNitro(BasePowerup p)
    {
        nitroPerks.Remove(p);
        if(!IsNitro)
        {
            OnNitroEnded();
        }
    }

    /// <summary>
    /// Set from the start of nitro until RemoveNitroEffects runs after the slowdown; while it is
    /// set, the end of crash invulnerability leaves colliders as triggers.
    /// </summary>
    public bool HasNitroEffects { get; private set; } = false;

    private void OnNitroStarted()
    {
        // A nitro picked up during the wind-down cancels the pending RemoveNitroEffects, so the
        // car stays a trigger.
        CancelInvoke(nameof(RemoveNitroEffects));
        HasNitroEffects = true;

        foreach (Collider2D c in _myColliders)
            c.isTrigger = true;

        if (onCarStartImmortal != null)
            onCarStartImmortal();

        NitroWeather.GetInstance.OnNitroStarted();

        CameraSizeScaler sizeScaler = CameraSizeScaler.GetInstance;
        sizeScaler.cameraSizeScaleSpeed = 0.6f;
        sizeScaler.globalSizeFactor = 1.3f;

        float timeToManageSpeed = 1;
        _speedManager.OrderNitro(2.0f, timeToManageSpeed, true);
    }

    private void OnNitroEnded()
    {
        NitroWeather.GetInstance.OnNitroEnded();

        CameraSizeScaler sizeScaler = CameraSizeScaler.GetInstance;
        sizeScaler.cameraSizeScaleSpeed = 0.6f;
        sizeScaler.globalSizeFactor = 1f;

        // Speed returns to factor 1 over four seconds, and RemoveNitroEffects runs at 4 + 1 = 5
        // seconds, so the car stays a trigger for a second after that slowdown.
        float timeToManageSpeed = 4;
        _speedManager.OrderNitro(1.0f, timeToManageSpeed, true);

        Invoke(nameof(RemoveNitroEffects) , timeToManageSpeed + 1);
    }

    void RemoveNitroEffects()
    {
        HasNitroEffects = false;
        
        foreach (Collider2D c in _myColliders)
            c.isTrigger = false;

        if (onCarEndImmortal != null)
            onCarEndImmortal();
    }

    private void CheckCarState()
    {
        IsPoison = poisonPerks.Count > 0;
    }

    /// <summary>
    /// Counts only while alive and while the main collider is not a trigger, which rules out
    /// invulnerability and nitro periods.
    /// </summary>
    public bool IsMagnet => MagnetPerkController.IsPowerupActual && !CarCollider.isTrigger && IsAlive;

    /// <summary>
    /// Stored as the motor's IsDrunk flag; the poison events fire only when the value changes.
    /// </summary>
    private bool IsPoison
    {
        get => CarMotor.IsDrunk;
        set
        {
            bool old = IsPoison;
            CarMotor.IsDrunk = value;
            if (old != value)
            {
                if (value)
                {
                    if (onStartPoison != null)
                        onStartPoison();
                }
                else
                {
                    if (onEndPoison != null)
                        onEndPoison();
                }
            }
        }
    }
    protected bool IsTank => TankPerkController.IsPowerupActual;
    protected bool IsNitro => nitroPerks.Count > 0;

    public PlayerCarMotor PlayerCarMotor => (PlayerCarMotor) _carMotor;

    public int Score { 
        get => _score; 
        private set
        {
            var old = _score;
            _score = value;
            if(old != value && onScoreChanged != null)
                onScoreChanged();
        } 
    }
    
    public float playerXSmoothSpeed => PlayerCarMotor.playerXInterpolationSpeed;

    /// <summary>
    /// Fuel starts at the 10000 cap, so TakeBenzin cannot raise it any higher.
    /// </summary>
    private float _benzin = 10000f;

    public bool hasEndlessBenzin { get { return true; } } 
    
    protected virtual void FixedUpdate()
    {
        if (!IsAlive)
            return;

        CalculateScore();
    }

    /// <summary>
    /// The base death handling is skipped while the game is launched.
    /// </summary>
    protected override void OnCarDied()
    {
        if (!WorldManager.GetInstance.IsGameLaunched)
        {
            base.OnCarDied();
        }
    }

    public void TakeBenzin(BenzinTank c)
    {
        _benzin += c.Benzin;
        _benzin = Mathf.Clamp(_benzin, 0, 10000f);
    }

    public int Benzin => (int)_benzin;

    public void AddOnSwitchLaneAction(Action<int> action)
    {
        _playerCarController.onPlayerSwitchedLaned += action;
    }

    internal void RemoveSwitchLaneAction(Action<int> onSwitchedLane)
    {
        _playerCarController.onPlayerSwitchedLaned -= onSwitchedLane;
    }

    public override bool IsFlyweightClass => false;

    /// <summary>
    /// Colliders and input stay off while PlayerCarMotor moves this car onto target; its completion
    /// callback turns them back on, tells the view, then calls onAppearanceEnded.
    /// </summary>
    internal void StartAppearance(PlayerCar target, Action onAppearanceEnded)
    {
        foreach (Collider2D c in _myColliders)
        {
            c.enabled = false;
        }

        CarController.enabled = false;
        
        _playerCarView.OnPlayerCarStartedAppearance();

        PlayerCarMotor.StartAppearance(target, delegate ()
        {
            foreach (Collider2D c in _myColliders)
            {
                c.enabled = true;
            }
            CarController.enabled = true;
            _playerCarView.OnPlayerCarEndedAppearance();
            onAppearanceEnded();
        });
    }

    /// <summary>
    /// In a TV game the third PriceType value is reported as Coins, so TryPurchase and Purchase
    /// charge coins for it.
    /// </summary>
    public PriceType priceType
    {
        get
        {
            if (GameConfig.GetInstance.isTVGame && _priceType == PriceType.LikeUsOnFacebook)
            {
                return PriceType.Coins;
            }
            return _priceType;
        }
    }

    public bool IsPurchased => PlayerAccount.GetOrCreateInstance.GetIsCarPurchased(this).Value;
    
    public int coinsCost = 50;

    public bool HasEnoughCoins
    {
        get
        {
            int currentCoins = PlayerAccount.GetOrCreateInstance.CoinsTotal.Value;
            if (currentCoins >= coinsCost)
            {
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Only Coins-priced cars need enough coins: with coinsCost 50, 50 coins are enough and 49 are
    /// not; every other price type buys without a check.
    /// </summary>
    public void TryPurchase(Action onPurchaseAction)
    {
        bool canPurchase = true;

        if (priceType == PriceType.Coins)
            canPurchase = HasEnoughCoins;

        if (canPurchase)
        {
            Purchase();
            onPurchaseAction?.Invoke();
        }
        else
        {
            Debug.Log("Not enough money");
        }
    }

    /// <summary>
    /// Marks the car purchased, deducts coinsCost only for Coins pricing, and logs an Equip
    /// analytics event keyed by localizationName.
    /// </summary>
    private void Purchase()
    {
        PlayerAccount.GetOrCreateInstance.PurchaseCar(this);
        if (priceType == PriceType.Coins)
        {
            PlayerAccount.GetOrCreateInstance.PayCoins(coinsCost);
        }

        AnalyticsManager
            .GetInstance
            .AnalyticsMediator
            .LogAnalyticsEventWithParameters("Equip",
                new Dictionary<string, double>() {{localizationName, coinsCost}});
    }

    #region Perks Implementation

    /// <summary>
    /// Creates a child GameObject with a component of the given type and initialises it, which
    /// registers the perk through OnPerkReceived. If the type is not a BasePowerup, p is null and
    /// Init throws; the catch logs the error and destroys the new object.
    /// </summary>
    public void AddPerk(Type perk, float time)
    {
        GameObject g = new GameObject(perk.Name + " perk");
        g.transform.parent = transform;
        g.transform.localPosition = Vector3.zero;
        try
        {
            var component = g.AddComponent(perk);
            var p = component as BasePowerup;
            p.Init(this, time);
        }
        catch(Exception e)
        {
            Debug.LogError(e.ToString());
            Destroy(g);
        }
    }

    #endregion

    /// <summary>
    /// Points secondaryCollider at the view: a view at (1, 3) and a car at (0, 1) give offset (1,
    /// 2), flipped to (1, -2) when the motor drives opposite to the player.
    /// </summary>
    public override void UpdateColliderOffset(CarView carView)
    {
        base.UpdateColliderOffset(carView);

        if (secondaryCollider)
        {
            Vector3 dist = carView.transform.position - transform.position;

            Vector2 offset = new Vector2(dist.x, dist.y);

            if (_carMotor.DirectionOppositePlayer)
                offset.y = -offset.y;

            secondaryCollider.offset = offset;
        }
    }
}

/*
 * Base controller for one game session in either endless or level mode. It owns the player car,
 * the launch sequence, car swapping, level victory and the return to the menu. OnAwake gathers the
 * shared singletons and initialises resources and the road manager. Start launches immediately
 * when the scene parameters carry ForceGameLaunch. LaunchGame sets that flag itself, so the reload
 * performed by RestartScene relaunches straight away. Callers wait for launch through
 * FireOnGameLaunched. While performingPlayerCarSpawn is set, both LaunchGame and a further car
 * swap are refused. Subclasses supply road building, bridge rules and random sources.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PrireRel.Resources;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using PrireRel;
using PrireRel.Account;

public abstract class WorldManager : UnitySingleton<WorldManager>
{
	[HideInInspector]
	public UnityEvent onGameEnded = new UnityEvent();
	
	private PlayerCar _playerCar;
	private UnityAction onGameLaunched;
	private PlayerCarsContentStorage _contentStorage;
	protected ResourcesManager _resourcesManager;
	protected GameConfig _gameConfig;
	private PlayerAccount _playerAccount;
	private bool _gameEnded;

    

    #region Public delegates
        
        public UnityAction onPlayerDied;
	#endregion

	private bool _gameLaunched;

    private String GAME_ANALYTIC_LEVELS_MOD = "levels_mod";
    private String GAME_ANALYTIC_ENDLESS_MOD = "endless_mod";
    public float PlayerCarSpawnOffset = -5f;
    /// <summary>
    /// One road pattern is worth this many score points, which ties LevelSize to the victory score.
    /// </summary>
    private float SCORE_PER_PATTERN = 10f;

	protected override void OnAwake ()
	{
		base.OnAwake ();

		_gameConfig = GameConfig.GetInstance;        
		_playerAccount = PlayerAccount.GetOrCreateInstance;
		_contentStorage = PlayerCarsContentStorage.GetInstance;
		_resourcesManager = ResourcesManager.GetOrCreateInstance;
        _resourcesManager.InitializeResources();

        RoadManager.GetInstance.Init(this);

		var sceneParams = GetGameSceneParams;
	}



	/// <summary>
	/// Adds the secondary content scene additively only when it is not already loaded, so repeated
	/// calls do not load duplicate copies.
	/// </summary>
	private void CheckSecondaryContentLoaded()
    {
        var secondaryContentSceneName = "_SecondaryContentScene";
        if(!SceneManager.GetSceneByName(secondaryContentSceneName).isLoaded)
        {
            var loadOperation = SceneManager.LoadSceneAsync(secondaryContentSceneName, LoadSceneMode.Additive);


        }
    }

    private void Start()
	{
		var sceneParams = GetGameSceneParams;
		bool sceneParamsForceGameLaunch = false;
		if (sceneParams != null) {
			sceneParamsForceGameLaunch = sceneParams.ForceGameLaunch;
		}
		if (sceneParamsForceGameLaunch) 
		{
			LaunchGame ();
		}
	}

	#region Endgame

	/// <summary>
	/// Best score is submitted only in endless mode, and only when the car's score beats the stored
	/// best. Otherwise a finished level game submits its best level. Listeners to onGameEnded, such
	/// as the sound manager muting music, run after either submission.
	/// </summary>
	public virtual void PerformGameEnd(float submitBestScoreDelay)
    {
        _gameEnded = true;

        var playerCar = PlayerCar.GetInstance;
		var bestScore = PlayerAccount.GetInstance.BestScore.Value;

		if (bestScore < playerCar.Score && IsEndlessGame)
        {
            PlayerAccount.GetInstance.SubmitBestScore(playerCar.Score, submitBestScoreDelay);
        }
        else if (IsLevelGame && IsLevelFinished)
        {
            Debug.Log("DEBUG World manager try submit best level");
            PlayerAccount.GetInstance.SubmitBestLevel(submitBestScoreDelay);
        }


        onGameEnded.Invoke();
    }

    #endregion
    #region LevelGame
    /// <summary>
    /// IsLevelFinished makes this run once per session, even though score changes keep calling it.
    /// Afterwards the saved level is advanced unless the debug flag is set. The road manager and
    /// camera controller are then disabled to freeze play.
    /// </summary>
    public void HandleLevelVictory()
    {
        if (IsLevelFinished)
        {
            return;
        }
        IsLevelFinished = true;

        

        AudioPlayer.GetOrCreateInstance.Play(victorySound);
        if (!_gameConfig.DEBUG_DisableSetLevelCompleted)
        {
            _playerAccount.CurrentLevel.Value++;
        }
        UIManager.GetInstance.HandleGameEnded();
        RoadManager.GetInstance.enabled = false;
        MainCameraController.GetInstance.enabled = false;
    }
    #endregion

    
    internal bool IsGameLaunched
    {
        get
        {
            return _gameLaunched;
        }
        private set
        {
            _gameLaunched = value;
        }
    }

    /// <summary>
    /// Runs the action at once if the game already launched; otherwise it is queued on
    /// onGameLaunched and runs inside LaunchGame.
    /// </summary>
    public void FireOnGameLaunched(UnityAction nextOnGameLaunchedAction)
    {
        if (IsGameLaunched)
        {
            nextOnGameLaunchedAction();
        }
        else
        {
            onGameLaunched += nextOnGameLaunchedAction;
        }
    }

    #region LaunchGame
    public void LaunchGame()
	{
        // A car swap in progress blocks launching until its appearance callback clears the flag.
        if (performingPlayerCarSpawn)
        {
            return;
        }
        
        if (IsLevelGame)
        {
            CurrentLevel = PlayerAccount.GetInstance.CurrentLevel.Value;
        }

		var sceneParams = GetGameSceneParams;
		// Stored so that Start relaunches at once after the scene is reloaded.
		sceneParams.ForceGameLaunch = true;

		InitPlayer();
    
        // Set before InitRoadBuilder and the queued callbacks, so anything they register through
        // FireOnGameLaunched runs immediately.
        IsGameLaunched = true;
		InitRoadBuilder ();

        if (onGameLaunched != null)
        {
            onGameLaunched();
        }

        // Only level games watch the score for victory; endless games end on death instead.
        if (!IsEndlessGame)
        {
            CurrentPlayerCar.onScoreChanged += CurrentPlayerCar_OnScoreChanged;
        }
    }

    private void CurrentPlayerCar_OnScoreChanged()
    {
        // For example, with LevelSize 12 the victory score is 120, so victory fires on the first
        // score change that reaches 120.
        if (CurrentPlayerCar.Score >= LevelVictoryScore) {
            HandleLevelVictory();
        }
    }
    protected virtual void InitRoadBuilder()
    {
		
    }

	private void InitPlayer()
	{
		// Guards against subscribing OnPlayerDied twice if launch runs again.
		if (_playerCar != null)
		{
			Debug.LogWarning("Initialization already performed!");
			return;
		}

		_playerCar = PlayerCar.GetInstance;
		_playerCar.onCarDied += OnPlayerDied;
		_playerCar.StartScoreCalculation();
		_playerCar.SetupLivesCount(_gameConfig.PlayerLives);
    }
	#endregion
   
    protected virtual void OnPlayerDied()
    {
        // The LevelFail analytics event, carrying the distance as the car's score, is sent in
        // endless mode only; the onPlayerDied delegate is forwarded in both modes.
        if (IsEndlessGame)
        {
            UnitySingleton<AnalyticsManager>.GetInstance.AnalyticsMediator.LogAnalyticsEventWithParameters("LevelFail",
            new Dictionary<string, double>() {
                        {"Distance" , PlayerCar.GetInstance.Score}
       });
        }
        
        if (onPlayerDied != null)
		{
            onPlayerDied();
		}
    }

	public void RestartScene()
	{
		GotoMainMenu ();
	}
    
/// <summary>
/// Records the score for the next scene, starts the fade and unpauses time, then stops all cars.
/// The scene load is scheduled after the fade-in finishes, or right away when no fader exists.
/// Invoke looks the loader up by its name string, so renaming INTERNAL_LoadMainMenu silently breaks
/// it.
/// </summary>
private void GotoMainMenu()
{
    var sceneParams = UnitySingleton<WorldManager>.GetInstance.GetGameSceneParams;
    sceneParams.PreviousScore = PlayerCar.GetInstance.Score;

    var fader = ScreenFader.GetInstance;
    if (fader)
    {
        fader.StartFadeIn();
    }

    float loadSceneTimeDelay = 0f;

    var adsMgr = AdsManager.GetInstance;

    // When no interstitial is due by session count, the ads manager is asked to check its
    // interstitial fetch instead.
    if (adsMgr.ShouldShowInterstitialAdBySessionCount())
    {
        loadSceneTimeDelay = 0f;
    }
    else
    {
        adsMgr.CheckInterstitialFetch();
    }

    SceneTimeManager.GetInstance.SetPause(false);
    GlobalSpeedManager.GetInstance.StopAllCars();

    // Exposed so car views can stop updating while the scene is being left.
    UpdateCarViewsDisabled = true;
    if (!fader)
    {
        Invoke("INTERNAL_LoadMainMenu", loadSceneTimeDelay);
        return;
    }
    fader.onFadeIn.AddListener(() =>
    {
        Invoke("INTERNAL_LoadMainMenu", loadSceneTimeDelay);
    });
}

    public bool UpdateCarViewsDisabled { get; private set; }

    

    private void INTERNAL_LoadMainMenu()
    {
        // Reloads whichever scene is active, so the game scene comes back fresh and Start reads
        // the stored ForceGameLaunch flag.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public bool UIBlockInput { get; set; }

    public PrireRel.GameManagement.GameSceneParams GetGameSceneParams
	{
		get 
		{			
			var sceneParams = UnitySingleton<PrireRel.GameManagement.GameSceneParams>.GetOrCreateInstance;
			if (sceneParams == null) {
				sceneParams.ForceGameLaunch = _gameLaunched;
			}
			return sceneParams;
		}
	}

	/// <summary>
	/// Resolved lazily. It uses the stored car first, then any PlayerCar already in the scene, and
	/// spawns the first car from the current prefab only as a last resort.
	/// </summary>
	public PlayerCar CurrentPlayerCar { 
		get{
			if (_currentPlayerCar == null) {
				_currentPlayerCar = FindObjectOfType<PlayerCar> ();
				if (_currentPlayerCar == null) {
					SpawnFirstPlayerCar ();
				}
			}
			return _currentPlayerCar;
		} 
		private set{
			_currentPlayerCar = value;
		}

	}
    private PlayerCar _currentPlayerCar;
    public Transform FirstPlayerCarSpawnPosition;

    /// <summary>
    /// Goes through SetPlayerCar, so onPlayerCarSwitched fires for the first car as well.
    /// </summary>
    private void SpawnFirstPlayerCar()
    {
        PlayerCar carPlayer = ResourcesManager.GetInstance.Spawn<PlayerCar>(PlayerCarPrefab, FirstPlayerCarSpawnPosition.transform.position);
        SetPlayerCar(carPlayer);
    }

	/// <summary>
	/// An empty stored car name falls back to the storage's first car prefab. The setter persists
	/// only the prefab's Id, and the getter looks the prefab up again from that name.
	/// </summary>
	public PlayerCar PlayerCarPrefab
	{
		get
		{
            PlayerCar car = null;
			var carName = PlayerAccount.GetOrCreateInstance.CurrentPlayerCarName.Value;
            if (string.IsNullOrEmpty(carName))
            {
                car = _contentStorage.GetFirstPlayerCarPrefab();
            }
            else
            {
                car = _contentStorage.GetPlayerCarPrefab(carName);
            }

			return car;
		}
		set
		{
			PlayerAccount.GetOrCreateInstance.CurrentPlayerCarName.Value = value.Id;
		}
	}

	

	/// <summary>
	/// Returns 0 to range minus 1 from Unity's generator; virtual so subclasses can replace the
	/// source.
	/// </summary>
	public virtual int GetNextPseudorandomInt (int range)
	{
		return UnityEngine.Random.Range (0, range);
	}
    public virtual int GetNextPseudorandomIntRoadBlocks(int range)
    {
        return UnityEngine.Random.Range(0, range);
    }

	public bool IsLevelFinished { get; private set; }

	/// <summary>
	/// The first activated car is kept; later activations are ignored while one is set.
	/// </summary>
	public void OnPlayerCarActivated(PlayerCar playerCar)
	{
		if (_currentPlayerCar == null) {
			_currentPlayerCar = playerCar;
		}
    }

	public bool IsLaunchEnabled
	{
		get
		{
			return !performingPlayerCarSpawn;
		}
    }

    public float DeltaTime { get; internal set; }

    public bool IsEndlessGame
    {
        get
        {
            return GetGameSceneParams.IsEndlessGame;
        }
    }

	public bool IsLevelGame
    {
        get
        {
            return !GetGameSceneParams.IsEndlessGame;
        }
    }

    public int LevelSize { get; protected set; }

    public float LevelVictoryScore
    {
        get { return LevelSize * SCORE_PER_PATTERN; }
    }

    public abstract bool BridgeSpawnDisabled { get; }

    public int CurrentLevel { get; private set; }

    /// <summary>
    /// Endless games always allow crossroads; level games allow them from the configured minimum
    /// level upward.
    /// </summary>
    public bool CrossroadsEnabled
    {
        get
        {
            if (IsEndlessGame)
            {
                return true;
            }
            else
            {
                return (CurrentLevel >= _gameConfig.MinimumLevelCrossroads);
            }
        }
    }

    /// <summary>
    /// Ignored during another swap or when the prefab is already selected. The chosen prefab is
    /// stored first, then the new car is spawned PlayerCarSpawnOffset units vertically from the old
    /// one while the old car fades out. The thief's offsets from the old car are captured now, so
    /// they can be reapplied to the new car once its appearance completes.
    /// </summary>
    public void SpawnNewPlayerCar(PlayerCar playerCarPrefab)
    {
        if (performingPlayerCarSpawn)
        {
            return;
        }

        if (playerCarPrefab == PlayerCarPrefab)
        {
            return;
        }

        SoundManager.GetInstance.PlayCarSwitchSound();
        PlayerCarPrefab = playerCarPrefab;
        if (onPlayerCarPrefabSwitched != null)
        {
            onPlayerCarPrefabSwitched.Invoke();
        }
        var thief = ThiefCar.Instance;

        PlayerCar prevCar = PlayerCar.GetInstance;
        Vector3 thiefCarOffset = thief.transform.position - prevCar.transform.position;
        Vector3 thiefCarViewOffset = thief.MyCarView.transform.position - prevCar.MyCarView.transform.position;
        Vector3 offset = Vector3.up * PlayerCarSpawnOffset;
        Vector3 newCarPosition = prevCar.transform.position + offset;
        PlayerCar newPlayerCar = ResourcesManager.GetInstance.Spawn<PlayerCar>(playerCarPrefab, newCarPosition);

        prevCar.StartDisappear();


        // Set after spawning and cleared only in the appearance callback. Until then LaunchGame,
        // IsLaunchEnabled and further swaps see a swap in progress.
        performingPlayerCarSpawn = true;
        newPlayerCar.StartAppearance(prevCar, () =>
        {
            performingPlayerCarSpawn = false;
            SetPlayerCar(newPlayerCar);
            StartCoroutine(DisposePrevCar(prevCar, thiefCarOffset, thiefCarViewOffset));
        });
    }

    /// <summary>
    /// Waits one yield, then places the thief at the same offsets from the new car and its view.
    /// Only after that are the old car's view and the car itself destroyed and returned to the
    /// resources manager.
    /// </summary>
    private IEnumerator DisposePrevCar(PlayerCar prev, Vector3 thiefCarOffset, Vector3 thiefCarViewOffset)
    {
        yield return new WaitForSeconds(0);

        Vector3 newPlayerPosition = PlayerCar.GetInstance.transform.position;
        Vector3 newPlayerViewPosition = PlayerCar.GetInstance.MyCarView.transform.position;

        var thiefCar = ThiefCar.Instance;
        thiefCar.transform.position = newPlayerPosition + thiefCarOffset;
        thiefCar.MyCarView.transform.position = newPlayerViewPosition + thiefCarViewOffset;

        prev._playerCarView.Destroy();
        prev.Kill();
        ResourcesManager.GetInstance.Dispose(prev);
    }

    private void SetPlayerCar(PlayerCar newPlayerCar)
    {

        CurrentPlayerCar = newPlayerCar;
        if (onPlayerCarSwitched != null)
        {
            onPlayerCarSwitched();
        }
    }

    public UnityAction onPlayerCarSwitched;

    public AudioClip victorySound;

    private bool performingPlayerCarSpawn = false;
    internal Action onPlayerCarPrefabSwitched;

    void Update()
    {
        // At normal speed or faster, the frame time is capped at 0.015 s; a 0.033 s frame yields
        // 0.015. Slowed time passes the raw delta through.
        if (Time.timeScale >= 1)
        {
            DeltaTime = Mathf.Min(Time.deltaTime, 0.015f);
        }
        else
        {
            DeltaTime = Time.deltaTime;
        }

    }
}

/*
 * Switches the UI between a fixed set of submenu roots and two popups, and runs the end-of-run
 * sequence. Start initialises every root and popup, shows the main menu unless a game launch is
 * already under way, and subscribes to game launch and player death. Every submenu switch goes
 * through DisplayNoDelay or DisplayWithDelay. Each activates the target, deactivates the other
 * roots and records the target in _targetSubmenu. That field then decides whether the back button
 * exits the game, and it gets OnLateUpdate while no popup is active. After a death the flow runs
 * from the video popup to the words submenu, the mission-completed submenu and the game results.
 */
using PrireRel.Account;
using PrireRel.Challenges;
using PrireRel.GameManagement;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// This class manages updating UI elements, activating, deactivating UI elements
/// </summary>
public class UIManager : PrefabSingleton<UIManager>
{

    //In the editor, you can set these to refer to the submenus directly
    public UISubmenu MainMenuRoot;
    public UISubmenu GameplayRoot;
    public UISubmenu PauseMenuRoot;
    public UWordsSubmenu WordsPopupRoot;
    public UContinueGameSubmenu VideoPopupRoot;
    public UMissionCompletedSubmenu MissionCompletedRoot;
    public UISubmenu GameResultRoot;
    public USettingsSubmenu settingsSubmenu;
    public UShopSubmenu shopSubmenu;
    public UWordTaken wordTaken;
    /// <summary>
    /// Filled in Start with nine submenu references; each display call walks this list, activating
    /// the target and deactivating every other entry.
    /// </summary>
    private List<UISubmenu> allRoots;

    public UIAPPopup iapPopup;
    public UReceiveCoinsPopup receiveCoinsPopup;
    /// <summary>
    /// Order matters: LateUpdate stops at the first active popup, so iapPopup takes precedence over
    /// receiveCoinsPopup.
    /// </summary>
    private List<IPopup> allPopups;

    private WorldManager _worldManager;
    private EventSystem _eventSystem;

    public UMissionStartInfo missionStartInfo;
    /// <summary>
    /// Last submenu requested through a display call; read by CheckExitGameOnBackButtonClick and
    /// LateUpdate.
    /// </summary>
    private UISubmenu _targetSubmenu = null;

    #region Rate popups
    public URatePopup popupRateGame;
    #endregion

    public EasyTween gameplayUIFader;

    #region Innter game UI display params
    public float resultsDisplayDelayScaled = 0.1f;
    #endregion

    #region Popup Display Stats

    #region Rate Popup Stats
    /// <summary>
    /// ShouldShowRatePopup needs a previous score strictly above this, so a score of exactly 30
    /// never qualifies.
    /// </summary>
    public int RATE_POPUP_MINIMUM_SCORE = 30;
    #endregion

    #region Video Popup Stats
    /// <summary>
    /// In endless games a score below this stops CheckDisplayVideoOnPlayerDied from returning true;
    /// a score of 29 fails and 30 passes.
    /// </summary>
    public int VIDEO_POPUP_MINIMUM_SCORE = 30;
    #endregion

    #endregion

    #region Debug params
    public bool DEBUG_ForceRatePopup;
    public bool DEBUG_ForceVideoPopup;
    private bool DEBUG_ForceMissionCompleted;
    #endregion

    private GameConfig _gameConfig;
    /// <summary>
    /// These one-shot flags are never reset in this class, so the words and mission-completed
    /// submenus each appear at most once per UIManager instance.
    /// </summary>
    private bool _missionCompletedDisplayed = false;
    private bool wordsSubmenuDisplayed = false;

    /// <summary>
    /// Stored by DisplayIAPPopup and handed to the receive-coins popup, then cleared.
    /// </summary>
    private UnityAction _iapPopupAction = null;
    private bool _exitGameOnBackButtonPress;

    void Start()
    {
        _gameConfig = UnitySingleton<GameConfig>.GetInstance;
        _worldManager = UnitySingleton<WorldManager>.GetInstance;

        _eventSystem = EventSystem.current;

        allRoots = new List<UISubmenu>();
        allRoots.Add(MainMenuRoot);
        allRoots.Add(GameplayRoot);
        allRoots.Add(PauseMenuRoot);
        allRoots.Add(VideoPopupRoot);
        allRoots.Add(WordsPopupRoot);
        allRoots.Add(GameResultRoot);
        allRoots.Add(settingsSubmenu);
        allRoots.Add(shopSubmenu);
        allRoots.Add(MissionCompletedRoot);

        // Every root must be initialised before any Activate or Deactivate call reaches it.
        foreach (UISubmenu current in allRoots)
        {
            current.Init();
        }

        allPopups = new List<IPopup>();
        allPopups.Add(iapPopup);
        allPopups.Add(receiveCoinsPopup);
        foreach (IPopup current in allPopups)
        {
            // Popups start hidden, passing true, the same flag DisplayNoDelay calls
            // deactivateImmediately.
            current.Deactivate(true);
        }

        GameSceneParams gameSceneParams = GameSceneParams.GetInstance;
        bool gameLaunched = false;
        // GameSceneParams takes precedence when it exists; only without it does WorldManager's
        // IsGameLaunched decide. If a launch is reported, the gameplay UI comes later from
        // OnGameLaunched instead of the main menu.
        if (gameSceneParams != null)
        {
            gameLaunched = gameSceneParams.ForceGameLaunch;
        }
        else
        {
            gameLaunched = WorldManager.GetInstance.IsGameLaunched;
        }

        if (!gameLaunched)
        {
            DisplayNoDelay(MainMenuRoot);
        }

        WorldManager.GetInstance.FireOnGameLaunched(OnGameLaunched);

        wordTaken.Init();
        // A player death routes to the parameterless HandleGameEnded.
        WorldManager.GetInstance.onPlayerDied += HandleGameEnded;

        // Polls the back-button exit flag every 0.1 s, in addition to the checks made at each
        // submenu or popup change.
        InvokeRepeating("CheckExitGameOnBackButtonClick", .1f, .1f);
    }

    public void TryDisplayRatePopup()
    {
        // TV builds never get the rate popup.
        if (_gameConfig.isTVGame) return;

        CheckDisplayUnityPopup();
    }

    private void CheckDisplayNativeIOSPopup()
    {
        var displayRateGamePopup = DEBUG_ForceRatePopup;
        var isLevelFinished = _worldManager.IsLevelFinished;

        displayRateGamePopup = displayRateGamePopup ||
            isLevelFinished ||
            ShouldShowRatePopup(_worldManager.GetGameSceneParams.PreviousScore);

        if (displayRateGamePopup)
        {
            DisplayUnityRatePopup(false);
        }
    }

    private void CheckDisplayUnityPopup()
    {
        var displayRateGamePopup = DEBUG_ForceRatePopup;
        var isLevelFinished = _worldManager.IsLevelFinished;

        // Shown when forced, on a finished level or by score chance, and only if the app is not
        // yet rated. For example, PreviousScore 45 with a roll of 0.9 gives true, but AppRated
        // true turns it false, which closes an open popup.
        displayRateGamePopup = (displayRateGamePopup ||
            isLevelFinished ||
            ShouldShowRatePopup(_worldManager.GetGameSceneParams.PreviousScore)) &&
            !PlayerAccount.GetInstance.AppRated.Value;

        DisplayUnityRatePopup(displayRateGamePopup);
    }

    private bool ShouldShowRatePopup(int previousScore)
    {
        if (previousScore > RATE_POPUP_MINIMUM_SCORE)
        {
            // A roll of 0.85 or more gives about a 15% chance per call once the score threshold is
            // passed.
            bool displayByChance = Random.Range(0f, 1f) >= 0.85f;
            if (displayByChance) return true;
        }

        return false;
    }

    internal void DisplayReceiveCoins(int money)
    {
        // The IAP popup is hidden first so that only the coins popup is active; the exit flag is
        // then recomputed. The stored action is cleared so that a later coin receipt without a new
        // IAP popup gets null.
        if (iapPopup.IsActivated)
        {
            iapPopup.Hide();
        }

        receiveCoinsPopup.Activate(money, _iapPopupAction);

        CheckExitGameOnBackButtonClick();

        _iapPopupAction = null;
    }

    private void OnGameLaunched()
    {
        DisplayGameUI();
    }

    public void DisplayGameUI()
    {
        // Cars resume and the fader closes before GameplayRoot becomes the only active root.
        GlobalSpeedManager.GetInstance.ResumeAllCars();
        DisplayGameplayUIFader(false);
        DisplayNoDelay(GameplayRoot);
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            // On an application pause the pause menu opens only while gameplay is shown and no
            // popup is open.
            bool isPopupActive = false;

            // if one of the following were open, do not display the PLAY submenu
            foreach (IPopup current in allPopups)
            {
                if (current.IsActivated)
                {
                    isPopupActive = true;
                    break;
                }
            }

            if (!isPopupActive)
            {
                if (GameplayRoot.IsActivated)
                {
                    PauseGameUI();
                }
            }
        }
    }

    public void PauseGameUI()
    {
        // Does nothing off a gameplay road; otherwise it hides the mission banner and opens the
        // fader behind the pause menu.
        if (!RoadManager.GetInstance.IsGameplayRoad) return;
        missionStartInfo.ForceHide();
        DisplayGameplayUIFader(true);
        DisplayNoDelay(PauseMenuRoot);
    }

    public void HandleGameEnded()
    {
        missionStartInfo.ForceHide();
        // Cars are stopped only on a failed run; a finished level keeps them as they are.
        if (!_worldManager.IsLevelFinished)
        {
            GlobalSpeedManager.GetInstance.StopAllCars();
        }

        bool continuePopup = CheckDisplayVideoOnPlayerDied();

        SoundManager.GetInstance.gameMusicController.Mute = true;

        continuePopup = continuePopup || DEBUG_ForceVideoPopup;

        // An unfinished level shows the video popup after resultsDisplayDelayScaled; a finished
        // one goes straight to the next stage with no Invoke delay.
        if (!_worldManager.IsLevelFinished)
        {
            DisplayVideoPopup(resultsDisplayDelayScaled);
        }
        else
            HandleGameEnded(0);
    }

    private bool CheckDisplayVideoOnPlayerDied()
    {
        Debug.Log("Video: Check to Display");
        // Non-endless games always qualify; endless games fail when ads are disabled or the score
        // is below VIDEO_POPUP_MINIMUM_SCORE.
        if (!WorldManager.GetInstance.IsEndlessGame) return true;
        if (_gameConfig.AdsDisabled)
        {
            Debug.Log("Video: ads disabled");
            return false;
        }

        if (PlayerCar.GetInstance.Score < VIDEO_POPUP_MINIMUM_SCORE)
        {
            Debug.Log("Video: not enough score");
            return false;
        }
        Debug.Log("Video: Should Display");
        return true;
    }

    private void DisplayVideoPopup(float delay)
    {
        System.Action action = delegate ()
        {
            DisplayGameplayUIFader(true);
        };
        // The fader and the popup are queued with the same delay, so they appear together.
        Loom.QueueOnMainThread(action, delay);
        DisplayWithDelay(VideoPopupRoot, delay);
    }

    public void HandleGameEnded(float delay)
    {
        LetterManager letterManager = LetterManager.GetInstance;
        // Each call shows one stage only: words submenu, then mission completed, then results.
        // Because the flags are already set, a repeated call moves on to the next stage.
        if (!wordsSubmenuDisplayed)
        {
            if (letterManager.ShouldDisplayWordSubmenu)
            {
                wordsSubmenuDisplayed = true;
                // The words submenu uses its own resultsDisplayDelayScaled delay, not the delay
                // parameter.
                DoDisplayWordsSubmenu();
                return;
            }
        }

        var missionManager = MissionManager.GetInstance;
        if (missionManager.CanTakeRewardForMission || DEBUG_ForceMissionCompleted)
        {
            if (!_missionCompletedDisplayed)
            {
                // Called by name through Invoke, so renaming DisplayMissionCompletedSubmenu breaks
                // this call silently.
                Invoke("DisplayMissionCompletedSubmenu", delay);
                _missionCompletedDisplayed = true;
                return;
            }
        }
        // Also an Invoke by name; the results then use resultsDisplayDelayScaled regardless of
        // delay.
        Invoke("DisplayGameResultsPredefinedDelay", delay);
    }
    private void DisplayMissionCompletedSubmenu()
    {
        var delay = resultsDisplayDelayScaled;
        System.Action action = delegate ()
        {
            DisplayGameplayUIFader(true);
        };
        Loom.QueueOnMainThread(action, delay);
        DisplayWithDelay(MissionCompletedRoot, delay);
    }

    private void DoDisplayWordsSubmenu()
    {
        var delay = resultsDisplayDelayScaled;
        System.Action action = delegate ()
        {
            DisplayGameplayUIFader(true);
        };
        Loom.QueueOnMainThread(action, delay);
        DisplayWithDelay(WordsPopupRoot, delay);
    }

    private void DisplayGameResultsPredefinedDelay()
    {
        DisplayGameResults(resultsDisplayDelayScaled);
    }

    public void DisplayGameResults(float delay)
    {
        AdsManager.TryShowInterstitial();
        // A failed run restarts the scene instead of showing results; only a finished level opens
        // GameResultRoot with the fader.
        if (!WorldManager.GetInstance.IsLevelFinished)
        {
            WorldManager.GetInstance.RestartScene();
        }
        else
        {
            System.Action action = delegate ()
            {
                DisplayGameplayUIFader(true);
            };
            Loom.QueueOnMainThread(action, delay);
            DisplayWithDelay(GameResultRoot, delay);
        }
    }

    public void DoDisplayGameResultsNoDelay()
    {
        DisplayGameResults(0.0f);
    }

    private void DisplayWithDelay(UISubmenu target, float delay)
    {
        // The target and the exit flag are updated at once, before the target is actually
        // activated.
        _targetSubmenu = target;
        CheckExitGameOnBackButtonClick();

        missionStartInfo.ForceHide();

        for (int i = 0; i < allRoots.Count; i++)
        {
            var root = allRoots[i];
            if (root == target)
            {
                // A delay of zero or less activates synchronously; otherwise activation is queued,
                // while the other roots are deactivated straight away.
                if (delay <= 0) root.Activate();
                else
                {
                    System.Action action = delegate ()
                    {
                        // Captures the loop-local root, so the queued action activates this
                        // iteration's submenu.
                        root.Activate();
                    };
                    Loom.QueueOnMainThread(action, delay);
                }
            }
            else
            {
                root.Deactivate(false);
            }
        }
    }

    public void HideIAPPopup()
    {
        SetIAPPopupDisplayed(false);
    }

    public void DisplayIAPPopup(UnityAction action)
    {
        _iapPopupAction = action;
        SetIAPPopupDisplayed(true);
    }

    private void SetIAPPopupDisplayed(bool display)
    {
        if (display) iapPopup.Activate();
        else iapPopup.Deactivate(false);

        // Recomputed because an active IAP popup forces the exit flag off.
        CheckExitGameOnBackButtonClick();
    }

    private void DisplayNoDelay(UISubmenu target, bool deactivateImmediately = false)
    {
        // Every root other than the target is deactivated, immediately if deactivateImmediately is
        // true.
        _targetSubmenu = target;
        CheckExitGameOnBackButtonClick();

        for (int i = 0; i < allRoots.Count; i++)
        {
            var root = allRoots[i];
            if (root == target)
            {
                root.Activate();
            }
            else
            {
                root.Deactivate(deactivateImmediately);
            }
        }
    }

    void Update()
    {
        // Each frame, WorldManager learns whether the pointer is over UI, so it can block input.
        _worldManager.UIBlockInput = _eventSystem.IsPointerOverGameObject();
    }

    #region Unity pulgin
    private void DisplayUnityRatePopup(bool displayRateGamePopup)
    {
        if (displayRateGamePopup)
        {
            // Opening is skipped if already open; closing is skipped if already closed.
            if (!popupRateGame.IsOpen) StartCoroutine(DisplayRatePopupCoroutine());
        }
        else
        {
            if (popupRateGame.IsOpen) popupRateGame.ClosePopup();
        }
    }

    private IEnumerator DisplayRatePopupCoroutine()
    {
        // Scaled-time wait of 0.5 s; the popup then opens only if the main menu is still active.
        yield return new WaitForSeconds(0.5f);

        if (MainMenuRoot.IsActivated)
            popupRateGame.OpenPopup();
    }
    #endregion

    #region Game internals
    private void DisplayGameplayUIFader(bool display)
    {
        // OpenCloseObjectAnimation runs only when the opened state differs from the requested one,
        // so asking for the current state does nothing.
        if (gameplayUIFader.IsObjectOpened() != display)
            gameplayUIFader.OpenCloseObjectAnimation();
    }

    internal void OpenMainMenu()
    {
        // Returning to the main menu deactivates every other root immediately.
        DisplayNoDelay(MainMenuRoot, true);
    }
    #endregion

    #region Other
    public void OrderDisplaySubmenu(UISubmenu submenuTarget, bool immediately)
    {
        DisplayNoDelay(submenuTarget, immediately);
    }
    #endregion

    /// <summary>
    /// Check whether the game should close (user pressed back button), when submenu changes
    /// </summary>
    private void CheckExitGameOnBackButtonClick()
    {
        // An active IAP popup forces false; with no target submenu the flag keeps its previous
        // value; otherwise the target's setting is copied.
        if (iapPopup.IsActivated)
        {
            ExitGameOnBackButtonPress = false;
            return;
        }

        if (!_targetSubmenu) return;

        ExitGameOnBackButtonPress = _targetSubmenu.ExitGameOnBackButtonPress;
    }

    public bool ExitGameOnBackButtonPress
    {
        get { return _exitGameOnBackButtonPress; }
        set { _exitGameOnBackButtonPress = value; }
    }

    private void LateUpdate()
    {
        // Only the first active popup gets OnLateUpdate, and while any popup is active the target
        // submenu gets none.
        bool isPopupActive = false;

        // if one of the following were open, do not display the PLAY submenu
        foreach (IPopup current in allPopups)
        {
            if (current.IsActivated)
            {
                isPopupActive = true;
                current.OnLateUpdate();
                break;
            }
        }

        if (!isPopupActive)
        {
            if (_targetSubmenu)
                _targetSubmenu.OnLateUpdate();
        }
    }
}

/*
 * Drives the in-game HUD panel: on its first enable it registers with WorldManager for game
 * launch, and at launch it shows either the tutorial or the free-booster offer and calls the given
 * action once that finishes. Activate opens the level-progress and score tweens.
 * OnDeactivateStarted closes the nitro button tween and hides the level text. Every tween check
 * comes before a call to OpenCloseObjectAnimation, which toggles the tween, so calling it without
 * the check could close a panel that is already open.
 */
using AutoLocalization;
using UnityEngine;
using UnityEngine.UI;

public class UGamePlayRoot : UISubmenu
{
    /// <summary>
    /// Set to false on the first OnEnable, so launch registration happens only once per component
    /// lifetime.
    /// </summary>
    private bool firstLaunch = true;
    public RectTransform GameplayDebugRoot;
    public EasyTween levelProgressTweener;
    public Animator leftArrowAnimator;
    public Animator rightArrowAnimator;

    public EasyTween nitroButtonAnchor;
    public EasyTween[] scoresUI;

    public Text levelText;
    /// <summary>
    /// Cleared the first time DisplayLevelText runs; OnDeactivateStarted hides levelText only after
    /// that has happened.
    /// </summary>
    private bool firstTimeDisplaying = true;

    public GameObject getFreeBoostersRoot;
    public UGetRandomBoost getRandomBoost;

    public float HideLevelTextTime = 3;

    /// <summary>
    /// The tutorial branch hides the booster offer both before and after the tutorial. The other
    /// branch shows the root and lets UGetRandomBoost decide. If no rewarded video is available,
    /// TryDisplay calls the callback at once, so the root is hidden again right away and action
    /// runs without waiting.
    /// </summary>
    internal void OnGameLaunched(UnityEngine.Events.UnityAction action)
    {
        var tutorialManager = UnitySingleton<TutorialManager>.GetInstance;
        if (tutorialManager && TutorialManager.CanDisplayTutorial())
        {
            getFreeBoostersRoot.gameObject.SetActive(false);
            tutorialManager.CheckDisplayTutorial(() =>
            {
                getFreeBoostersRoot.gameObject.SetActive(false);
                action.Invoke();
            });
        }
        else
        {
            getFreeBoostersRoot.gameObject.SetActive(true);
            getRandomBoost.TryDisplay(() =>
            {
                getFreeBoostersRoot.gameObject.SetActive(false);
                action.Invoke();
            });
            
        }
    }

    public override void Activate()
    {
        // Hidden before base.Activate, so the nitro button stays off until LaunchNitroButton shows
        // it.
        nitroButtonAnchor.gameObject.SetActive(false);
        base.Activate();
        if (!levelProgressTweener.IsObjectOpened())
        {
            levelProgressTweener.OpenCloseObjectAnimation();
        }

        foreach (var scoreUI in scoresUI)
        {
            // Score tweens on objects that are inactive in the hierarchy are skipped, so they are
            // not animated open.
            var isActive = scoreUI.gameObject.activeInHierarchy;
            if (isActive && !scoreUI.IsObjectOpened())
            {
                scoreUI.OpenCloseObjectAnimation();
            }
        }
    }

    private void OnEnable()
    {
        _gameConfig = UnitySingleton<GameConfig>.GetInstance;
            
        // The debug root follows GameConfig.IsDebug on every enable, not only the first one.
        bool debugEnabled = _gameConfig.IsDebug;
        GameplayDebugRoot.gameObject.SetActive(debugEnabled);
            
        if (firstLaunch)
        {
            firstLaunch = false;
            // Invoke with zero delay defers PrepareForGameplay rather than running it inside
            // OnEnable.
            Invoke("PrepareForGameplay", 0);
            nitroButtonAnchor.gameObject.SetActive(false);

            var worldManager = UnitySingleton<WorldManager>.GetInstance;
            // Which OnGameLaunched overload binds here depends on the parameter type of
            // FireOnGameLaunched.
            worldManager.FireOnGameLaunched(OnGameLaunched);
        }
        else
        {
            // On later enables the level text starts hidden, both its component and its
            // GameObject.
            levelText.enabled = false;
            levelText.gameObject.SetActive(false);
        }
    }

    private void OnGameLaunched()
    {
    }

    private void DisplayLevelText()
    {
        if (firstTimeDisplaying)
        {
            firstTimeDisplaying = false;
        }

        levelText.gameObject.SetActive(true);
			
        // The "level_x" localized template is filled with WorldManager.CurrentLevel through
        // string.Format, and the text is hidden again after HideLevelTextTime seconds, 3 by
        // default.
        var localization = LocalizationData.Entity;
        var title = localization.GetLocalizedText("level_x");
        var levelName = string.Format(title, UnitySingleton<WorldManager>.GetInstance.CurrentLevel);

        levelText.text = levelName;

        Invoke("HideLevelText", HideLevelTextTime);
    }

    private void HideLevelText()
    {
        // Closes the level text through its own EasyTween, and only if that tween is open.
        var tween = levelText.GetComponent<EasyTween>();
        if (tween.IsObjectOpened())
        {
            tween.OpenCloseObjectAnimation();
        }
    }

    private void LaunchNitroButton()
    {
        nitroButtonAnchor.gameObject.SetActive(true);
        if (!nitroButtonAnchor.IsObjectOpened())
        {
            nitroButtonAnchor.OpenCloseObjectAnimation();
        }
    }

    private void PrepareForGameplay()
    {
        if (!UnitySingleton<WorldManager>.GetInstance.IsGameLaunched)
        {
            return;
        }
    }

    protected override void OnBackButtonPressed()
    {
        // Off the gameplay road, back does nothing; on it, back opens the pause UI.
        if (!UnitySingleton<RoadManager>.GetInstance.IsGameplayRoad)
        {
            return;
        }

        PrefabSingleton<UIManager>.GetInstance.PauseGameUI();
    }

    protected override void OnDeactivateStarted()
    {
        base.OnDeactivateStarted();
        if (nitroButtonAnchor.IsObjectOpened())
        {
            nitroButtonAnchor.OpenCloseObjectAnimation();
        }

        if (!firstTimeDisplaying)
        {
            levelText.gameObject.SetActive(false);
        }
    }

    protected override bool ShouldExitGameOnBackButtonClick()
    {
        return false;
    }

    private void FixedUpdate()
    {
        // Runs every physics step while this component is enabled, forcing the shop and settings
        // submenus inactive for the whole time gameplay HUD is up.
        var ui = PrefabSingleton<UIManager>.GetInstance;
        ui.shopSubmenu.gameObject.SetActive(false);
        ui.settingsSubmenu.gameObject.SetActive(false);
    }
}

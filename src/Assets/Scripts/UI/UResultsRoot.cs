/*
 * Results screen after a run. Activate opens the watch-video button on a deferred call and
 * configures the UI for endless or level mode. In level mode it shows a "level passed" or "percent
 * completed" message, and it may ask UIManager to show the rate popup. Leaving through the back
 * button restarts the scene.
 */
using AutoLocalization;
using UnityEngine;

public class UResultsRoot : UISubmenu
{
    public EasyTween watchVideoForMoney;
    public EasyTween[] scoresUI;
    public GameObject[] endlessGameUI;
    public GameObject[] levelGameUI;
    public UnityEngine.UI.Text levelPassedText;

    public UCrashesToNextAd crashesToNextAd;

    public override void Activate()
    {
        base.Activate();

        Invoke("ShowVideoButton", 0);
        Invoke("OnLoadedUI", 0.4f);
        InitByGameMode();

        var playerAccount = UnitySingleton<PrireRel.Account.PlayerAccount>.GetOrCreateInstance;

        var wm = UnitySingleton<WorldManager>.GetInstance;
        // The rate popup is requested only when an endless run makes the session total exactly 4,
        // or when level 4 is finished.
        if ((wm.IsEndlessGame && playerAccount.SessionTotal.Value - 4 == 0) ||
            (wm.IsLevelFinished && wm.CurrentLevel - 4 == 0))
        {
            PrefabSingleton<UIManager>.GetInstance.TryDisplayRatePopup();
        }
    }

    private void InitByGameMode()
    {
        var isEndless = UnitySingleton<WorldManager>.GetInstance.IsEndlessGame;
        // In level mode all score tweens are hidden. In endless mode, open ones on active objects
        // are toggled closed.
        foreach (var ui in scoresUI)
        {
            if (!isEndless)
            {
                ui.gameObject.SetActive(false);
                continue;
            }

            var isActive = ui.gameObject.activeInHierarchy;
            if (isActive && ui.IsObjectOpened())
            {
                ui.OpenCloseObjectAnimation();
            }
        }

        // Endless mode hides levelGameUI. Level mode hides endlessGameUI and handles the level
        // result instead.
        var gameUI = levelGameUI;
        if (!isEndless)
        {
            gameUI = endlessGameUI;
            HandleLevelEnded();
        }

        foreach (var ui in gameUI)
        {
            ui.gameObject.SetActive(false);
        }
    }

    private void HandleLevelEnded()
    {
        // A won level shows the passed message, hides the crashes-to-next-ad widget and calls
        // PerformGameEnd(0.1f). A lost level only shows the percentage.
        bool isLevelWon = UnitySingleton<WorldManager>.GetInstance.IsLevelFinished;
        if (isLevelWon)
        {
            HandleLevelFinished();
            crashesToNextAd.gameObject.SetActive(false);
            Debug.Log("DEBUG UI submitting best level");
            UnitySingleton<WorldManager>.GetInstance.PerformGameEnd(0.1f);
            return;
        }

        HandleLevelFailed();
    }

    private void HandleLevelFinished()
    {
        LocalizationData localization = LocalizationData.Entity;
        var title = localization.GetLocalizedText("level_x_passed");
        var message = string.Format(title, UnitySingleton<WorldManager>.GetInstance.CurrentLevel);

        levelPassedText.text = message;

        levelPassedText.gameObject.SetActive(true);
    }

    private void HandleLevelFailed()
    {
        var wm = UnitySingleton<WorldManager>.GetInstance;

        LocalizationData localization = LocalizationData.Entity;
        var title = localization.GetLocalizedText("x_percent_completed");

        var score = wm.CurrentPlayerCar.Score;
        var victoryScore = (int) wm.LevelVictoryScore;

        // The multiplication by 100 comes first. With integer scores, 45 of 120 gives 4500 / 120 =
        // 37, which truncates rather than rounds.
        var value = 100 * score / victoryScore;

        var message = string.Format(title, value);

        levelPassedText.text = message;
        levelPassedText.gameObject.SetActive(true);
    }

    private void OnLoadedUI()
    {
    }

    private void ShowVideoButton()
    {
        watchVideoForMoney.gameObject.SetActive(true);
        if (!watchVideoForMoney.IsObjectOpened())
        {
            watchVideoForMoney.OpenCloseObjectAnimation();
        }
    }

    protected override void OnDeactivateStarted()
    {
        base.OnDeactivateStarted();
        if (watchVideoForMoney.IsObjectOpened())
        {
            watchVideoForMoney.OpenCloseObjectAnimation();
        }
    }

    protected override void OnBackButtonPressed()
    {
        UnitySingleton<WorldManager>.GetInstance.RestartScene();
    }

    protected override bool ShouldExitGameOnBackButtonClick()
    {
        return false;
    }
}

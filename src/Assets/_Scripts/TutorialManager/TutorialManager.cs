/*
 * Decides whether a first-play tutorial should run and, if so, starts the one that matches the
 * device and control mode. CheckDisplayTutorial chooses the TV or handheld tap controller from
 * GameConfig. It checks CanDisplayTutorial, logs analytics, and hands the controller a completion
 * callback. That callback logs completion, runs the caller's action, records the tutorial as done
 * on the player account and hides the controller.
 */
using PrireRel;
using PrireRel.Account;
using System;
using UnityEngine;

public class TutorialManager : UnitySingleton<TutorialManager>
{
    #region Declarations

    public TutorialController handHeldTapTutorial;
    public TutorialController tvOsTutorial;
    private TutorialController _swipeTutorial;
    private TutorialController _tapTutorial;

    #endregion


    #region Tutorial

    /// <summary>
    /// When the tutorial is not allowed, both controllers are hidden and the method returns without
    /// calling tutorialEndedAction, so callers must not rely on that action for the skip case.
    /// </summary>
    internal void CheckDisplayTutorial(Action tutorialEndedAction)
    {
        // Runs before the display check, so the tap controller is chosen even when no tutorial is
        // then shown.
        if (UnitySingleton<GameConfig>.GetInstance.isTVGame)
        {
            _tapTutorial = tvOsTutorial;
        }
        else
        {
            _tapTutorial = handHeldTapTutorial;
        }

        if (!CanDisplayTutorial())
        {
            handHeldTapTutorial.gameObject.SetActive(false);
            tvOsTutorial.gameObject.SetActive(false);
            return;
        }
        Debug.Log("Select tutorial");

        var playerAccount = PlayerAccount.GetOrCreateInstance;
        AnalyticsMediator analytics = AnalyticsManager.GetInstance.AnalyticsMediator;
        analytics.LogAnalyticsEvent("TutorialStart");
        if (playerAccount.IsControlSwipe.Value)
        {
            Debug.LogError("WTF we disabled swipe controls in game!!!");
            _swipeTutorial.StartTutorial((direction) =>
            {
                OnTutorialPerformed();
                tutorialEndedAction();
                playerAccount.SwipeTutorialPerformed.Value = true;
                _swipeTutorial.Hide();
            });
        }
        else
        {
            _tapTutorial.StartTutorial((direction) =>
            {
                OnTutorialPerformed();
                tutorialEndedAction();
                playerAccount.TapTutorialPerformed.Value = true;
                _tapTutorial.Hide();
            });
        }
    }

    private void OnTutorialPerformed()
    {        
     AnalyticsMediator analytics = AnalyticsManager.GetInstance.AnalyticsMediator;
    analytics.LogAnalyticsEvent("TutorialLevelComplete");
}

    /// <summary>
    /// Level 1 always allows the tutorial, even if it was already performed. On any other level it
    /// is allowed only while the flag for the current control mode is unset. For example, level 3
    /// with tap control and TapTutorialPerformed true returns false.
    /// </summary>
    public static bool CanDisplayTutorial()
    {        
        var playerAccount = PlayerAccount.GetOrCreateInstance;

        if (WorldManager.GetInstance.CurrentLevel == 1)
        {
            return true;
        }

        if (playerAccount.IsControlSwipe.Value)
        {
            if (playerAccount.SwipeTutorialPerformed.Value)
            {
                return false;
            }
        }
        else
        {
            if (playerAccount.TapTutorialPerformed.Value)
            {
                return false;
            }
        }
        return true;
    }

    #endregion  

    #region UnitySingleton

    protected override bool OrderDontDestroyOnLoad
    {
        get
        {
            return false;
        }
    }

    #endregion
}

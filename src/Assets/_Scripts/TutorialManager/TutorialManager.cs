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

    internal void CheckDisplayTutorial(Action tutorialEndedAction)
    {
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

        var pa = PlayerAccount.GetOrCreateInstance;
        AnalyticsMediator am = AnalyticsManager.GetInstance.AnalyticsMediator;
        am.LogAnalyticsEvent("TutorialStart");
        if (pa.IsControlSwipe.Value)
        {
            Debug.LogError("WTF we disabled swipe controls in game!!!");
            _swipeTutorial.StartTutorial((direction) =>
            {
                OnTutorialPerformed();
                tutorialEndedAction();
                pa.SwipeTutorialPerformed.Value = true;
                _swipeTutorial.Hide();
            });
        }
        else
        {
            _tapTutorial.StartTutorial((direction) =>
            {
                OnTutorialPerformed();
                tutorialEndedAction();
                pa.TapTutorialPerformed.Value = true;
                _tapTutorial.Hide();
            });
        }
    }

    private void OnTutorialPerformed()
    {        
     AnalyticsMediator am = AnalyticsManager.GetInstance.AnalyticsMediator;
    am.LogAnalyticsEvent("TutorialLevelComplete");
}

    public static bool CanDisplayTutorial()
    {        
        var pa = PlayerAccount.GetOrCreateInstance;

        if (WorldManager.GetInstance.CurrentLevel == 1)
        {
            return true;
        }

        if (pa.IsControlSwipe.Value)
        {
            if (pa.SwipeTutorialPerformed.Value)
            {
                return false;
            }
        }
        else
        {
            if (pa.TapTutorialPerformed.Value)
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

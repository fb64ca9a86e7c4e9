/*
 * Shows a short popup each time a mission completes during gameplay. At launch it subscribes to
 * MissionManager only on the gameplay road and only when a MissionManager exists. The tween's exit
 * event deactivates the object after the close animation, and OnDestroy removes the subscription.
 */
using PrireRel.Challenges;
using UnityEngine;

public class UMissionCompletedPopup : MonoBehaviour
{
    private EasyTween _easyTween;
    private MissionManager _missionManager;
    public float hidePeriod = 2;

    private void Start()
    {
        UnitySingleton<WorldManager>.GetInstance.FireOnGameLaunched(OnRaceStart);
    }

    private void OnRaceStart()
    {
        var roadManager = UnitySingleton<RoadManager>.GetInstance;
        if (!roadManager.IsGameplayRoad)
        {
            return;
        }

        _missionManager = UnitySingleton<MissionManager>.GetInstance;
        if (!_missionManager)
        {
            return;
        }

        _missionManager.onMissionCompleted.AddListener(OnMissionCompleted);
        // _easyTween is assigned here, before Display or Hide can run, since both are reached only
        // through this subscription.
        _easyTween = GetComponent<EasyTween>();

        _easyTween.animationParts.ExitEvents.AddListener(() =>
        {
            gameObject.SetActive(false);
        });
    }

    private void OnMissionCompleted()
    {
        // The popup opens 0.1 s after completion and closes hidePeriod seconds (2 by default)
        // after opening.
        Invoke("Display", 0.1f);
    }

    private void Display()
    {
        gameObject.SetActive(true);
        if (!_easyTween.IsObjectOpened())
        {
            _easyTween.OpenCloseObjectAnimation();
        }

        Invoke("Hide", hidePeriod);
    }

    private void Hide()
    {
        if (_easyTween.IsObjectOpened())
        {
            _easyTween.OpenCloseObjectAnimation();
        }
    }

    private void OnDestroy()
    {
        if (_missionManager)
        {
            _missionManager.onMissionCompleted.RemoveListener(OnMissionCompleted);
        }

        _missionManager = null;
    }
}

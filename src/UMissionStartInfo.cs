/*
 * Shows a banner with the current mission's title and progress message for five seconds of real
 * time after a game launches. ForceHide lets other code close it early.
 */
using PrireRel.Challenges;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UMissionStartInfo : MonoBehaviour {

    public Text missionTitle;
    public Text description;

    public EasyTween missionInfoTween;
    private GameConfig _gameConfig;

    void Start () {
        WorldManager.GetInstance.FireOnGameLaunched(OnGameLaunched);
    }

    private void OnGameLaunched()
    {
        // The banner appears only on a gameplay road, with missions enabled, a mission manager
        // present, and a current mission that is not completed.
        if (!RoadManager.GetInstance.IsGameplayRoad) return;

        _gameConfig = UnitySingleton<GameConfig>.GetInstance;

        if (!_gameConfig.missionsEnabled) return;

        var missionManager = MissionManager.GetInstance;

        if (!missionManager) return;

        var mission = missionManager.CurrentMission;

        if (mission != null && !mission.IsCompleted)
        {
            missionTitle.text = mission.Title;
            description.text = mission.GetMissionStateMessage;

            StartCoroutine(DoDisplay());
        }
    }

    private IEnumerator DoDisplay()
    {
        if(!missionInfoTween.IsObjectOpened()) missionInfoTween.OpenCloseObjectAnimation();
        // Real-time wait, so the banner still hides while scene time is paused or scaled.
        yield return new WaitForSecondsRealtime(5);
        ForceHide();
    }

    public void ForceHide()
    {
        if (missionInfoTween.IsObjectOpened()) missionInfoTween.OpenCloseObjectAnimation();
    }
}

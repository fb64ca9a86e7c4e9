/*
 * Rewarded-video button that appears only in some sessions and, once the video completes, shows a
 * coin reward of moneyForVideo. A click subscribes OnVideoCompleted, starts the video and closes
 * the target tween. The handler removes itself after one reward, and OnDestroy also removes it.
 */
using PrireRel.Account;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UButtonWatchVideoForMoney : UBaseButton
{
    public int moneyForVideo = 30;

    public EasyTween _targetTweeener;
    
    AdsManager _adsManager;
    protected override void Start() 
    {
        base.Start();
        _adsManager = AdsManager.GetInstance;

        gameObject.SetActive(ShouldActivate());
    }

    private bool ShouldActivate()
    {
        if(!_adsManager)
        {
            return false;
        }
        var sceneParams = WorldManager.GetInstance.GetGameSceneParams;
        // Hides the button if a video was watched in the previous session or later; with 5 total
        // sessions, only a last-watched session below 4 passes.
        bool result = sceneParams.LastWatchingVideoSession < PlayerAccount.GetInstance.SessionTotal.Value - 1;
        if(!result)
        {
            return false;
        }
        // Only every third session qualifies: totals of 2, 5 and 8 pass, because 3, 6 and 9 divide
        // evenly by 3.
        result = (PlayerAccount.GetInstance.SessionTotal.Value + 1) % 3 == 0; 
        if(!result)
        {
            return false;
        }
        var isReady = _adsManager.GetIsRewardedVideoAvailable();
        // In the editor the button shows even when no video is ready.
        if(!isReady && !Application.isEditor)
        {
            return false;
        }
        return true;
    }

    protected override void OnDestroy() 
    {
        base.OnDestroy();
        if(_adsManager)
        {
            _adsManager.onVideoCompletedEvent.RemoveListener(OnVideoCompleted);
        }
    }

    private void OnVideoCompleted()
    {

        UIManager manager = PrefabSingleton<UIManager>.GetInstance;
        manager.DisplayReceiveCoins(moneyForVideo);
        _adsManager.onVideoCompletedEvent.RemoveListener(OnVideoCompleted);
    }


    
    protected override void OnClickActionLogic()
    {
       
        _adsManager.onVideoCompletedEvent.AddListener(OnVideoCompleted);
        _adsManager.ShowRewardedVideo();
        if(_targetTweeener.IsObjectOpened())
        {
            _targetTweeener.OpenCloseObjectAnimation();
        }
    }

    protected override void UpdateVisualsActionLogic()
    {
    }
}

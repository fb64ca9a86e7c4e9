/*
 * Offers one random booster in exchange for a rewarded video. TryDisplay stores the caller's
 * onHide callback, picks a booster, and opens the panel only when AdsManager reports a video
 * ready; otherwise it calls onHide at once. Watching, cancelling, Escape and the video outcome all
 * end up calling _onHide exactly once per path. When the video completes, that call is deferred
 * until the booster-received panel closes. TryDisplay must run before any button handler, since it
 * sets _hayzapManager and _onHide.
 */
using System;
using UnityEngine.UI;
using UnityEngine;
using Random = UnityEngine.Random;
using UnityEngine.Events;

public class UGetRandomBoost : MonoBehaviour
{
    public EasyTween myEasyTween;

    public Button watchVideo;
    public Button cancel;

    public GameObject receiveBoosterRoot;
    public UBoosterReceived boosterReceived;
    public GameObject getFreeBoostersRoot;

    private AdsManager _hayzapManager;

    private UnityAction _onHide;

    /// <summary>
    /// Invoked from ContinuePlay; this class adds no listeners to it.
    /// </summary>
    private UnityEvent OnContinuePlayEvent = new UnityEvent();

    public Image targetBoosterImage;
    public Text targetBoosterName;

    /// <summary>
    /// Index 0, 1 or 2 meaning Magnet, Shield or Double Coin; it selects the name, the sprite and
    /// the perk granted.
    /// </summary>
    private int _targetBooster;
    private string _boosterName;

    public Sprite[] boosterSprites;

    private void Start()
    {
        watchVideo.onClick.AddListener(ButtonClick_WatchVideo);
        cancel.onClick.AddListener(ButtonClick_IgnoreBooster);
    }

    public void TryDisplay(UnityEngine.Events.UnityAction onHide)
    {
        _onHide = onHide;

        Init();

        _hayzapManager = UnitySingleton<AdsManager>.GetInstance;
        if (_hayzapManager.GetIsRewardedVideoAvailable())
        {
            if (!myEasyTween.IsObjectOpened())
            {
                myEasyTween.OpenCloseObjectAnimation();
            }
            return;
        }

        onHide();
    }

    private void Init()
    {
        // The integer Random.Range excludes its upper bound, so this yields 0, 1 or 2.
        // boosterSprites must hold at least three sprites in that order.
        _targetBooster = UnityEngine.Random.Range(0, 3);
        if (_targetBooster == 0)
        {
            _boosterName = "Magnet";
        }
        else if (_targetBooster == 1)
        {
            _boosterName = "Shield";
        }
        else
        {
            _boosterName = "Double Coin";
        }

        targetBoosterName.text = _boosterName;

        targetBoosterImage.sprite = boosterSprites[_targetBooster];
    }

    private void ButtonClick_WatchVideo()
    {
        // The panel's GameObject is deactivated before the video plays. Both outcome listeners are
        // added just before ShowRewardedVideo, so whichever fires can remove them.
        gameObject.SetActive(false);

        _hayzapManager.onVideoCompletedEvent.AddListener(OnVideoCompleted);
        _hayzapManager.onVideoIncompletedEvent.AddListener(OnVideoIncompleted);

        _hayzapManager.ShowRewardedVideo();
    }

    private void OnVideoCompleted()
    {
        // Both listeners are removed in either outcome, so a later video elsewhere cannot re-enter
        // these handlers.
        _hayzapManager.onVideoCompletedEvent.RemoveListener(OnVideoCompleted);
        _hayzapManager.onVideoIncompletedEvent.RemoveListener(OnVideoIncompleted);

        ClaimRandomBooster();

        ContinuePlay();
    }

    private void OnVideoIncompleted()
    {
        _hayzapManager.onVideoCompletedEvent.RemoveListener(OnVideoCompleted);
        _hayzapManager.onVideoIncompletedEvent.RemoveListener(OnVideoIncompleted);
        // A failed or skipped video grants nothing and returns control to the caller immediately.
        _onHide();

        ContinuePlay();
    }

    /// <summary>
    /// Adds the perk matching _targetBooster. It then shows the received panel, and _onHide runs
    /// only when that panel's callback fires.
    /// </summary>
    private void ClaimRandomBooster()
    {
        var pm = UnitySingleton<PowerupsManager>.GetInstance;
        if (_targetBooster == 0)
        {
            pm.AddMagnetPerk();
        }
        else if (_targetBooster == 1)
        {
            pm.AddShieldPerk();
        }
        else
        {
            pm.AddDoubleCoinPerk();
        }

        receiveBoosterRoot.SetActive(true);
        boosterReceived.Activate(_boosterName, () =>
        {
            receiveBoosterRoot.SetActive(false);
            _onHide();
        });
    }

    private void ContinuePlay()
    {
        OnContinuePlayEvent.Invoke();
        if (myEasyTween.IsObjectOpened())
        {
            myEasyTween.OpenCloseObjectAnimation();
        }
    }

    private void ButtonClick_IgnoreBooster()
    {
        _onHide();
        ContinuePlay();
    }

    private void Update()
    {
        // Escape is handled after a 0.1 s delay. GoBack acts only while the panel tween is open,
        // so Escape elsewhere is ignored.
        if (Input.GetKeyUp(KeyCode.Escape))//for tv
        {
            Invoke("GoBack", 0.1f);
        }
    }

    private void GoBack()
    {
        if (myEasyTween.IsObjectOpened())
            ButtonClick_IgnoreBooster();
    }
}

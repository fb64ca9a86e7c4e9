// Stand-in for the game's ad-network wrapper (no ad network: rewarded videos always complete; interstitials are counted and logged).
using UnityEngine;
using UnityEngine.Events;

public class AdsManager : MonoBehaviour
{
    public UnityEvent onVideoCompletedEvent = new UnityEvent();
    public UnityEvent onVideoIncompletedEvent = new UnityEvent();

    // An interstitial is shown at every this many-th game over.
    [SerializeField]
    int _gameOversPerInterstitial = 3;

    static AdsManager _instance;
    static int _gameOversSinceInterstitial;
    static int _interstitialsShown;

    static AdsManager()
    {
        Driver.ResetHooks += () =>
        {
            _instance = null;
            _gameOversSinceInterstitial = 0;
            _interstitialsShown = 0;
        };
    }

    public static AdsManager GetInstance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<AdsManager>();
            }
            return _instance;
        }
    }

    // Called once a game over: counts it and shows an interstitial when its turn has come.
    public static void TryShowInterstitial()
    {
        AdsManager ads = GetInstance;
        if (ads == null)
        {
            Debug.Log("Ads: no AdsManager, no interstitial");
            return;
        }
        _gameOversSinceInterstitial++;
        if (_gameOversSinceInterstitial >= ads.GameOversPerInterstitial)
        {
            _gameOversSinceInterstitial = 0;
            _interstitialsShown++;
            Debug.Log("Ads: interstitial shown (" + _interstitialsShown + " so far)");
        }
        else
        {
            Debug.Log("Ads: no interstitial, " + ads.GetCrashesToNextAd() + " game overs to the next");
        }
    }

    int GameOversPerInterstitial
    {
        get { return Mathf.Max(1, _gameOversPerInterstitial); }
    }

    // Game overs until the next interstitial, the one that shows it included.
    public int GetCrashesToNextAd()
    {
        return GameOversPerInterstitial - _gameOversSinceInterstitial;
    }

    // True when the next game over shows an interstitial.
    public bool ShouldShowInterstitialAdBySessionCount()
    {
        return GetCrashesToNextAd() <= 1;
    }

    public void CheckInterstitialFetch()
    {
        Debug.Log("Ads: interstitial fetched");
    }

    public bool GetIsRewardedVideoAvailable()
    {
        return true;
    }

    public void OrderFetchRewardedVideo(float delay)
    {
        Debug.Log("Ads: rewarded video fetched");
    }

    // The video plays to its end at once.
    public void ShowRewardedVideo()
    {
        Debug.Log("Ads: rewarded video shown");
        onVideoCompletedEvent.Invoke();
    }

    public void PauseExpensiveWork()
    {
    }

    public void ResumeExpensiveWork()
    {
    }
}

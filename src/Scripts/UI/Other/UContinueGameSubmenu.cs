/*
 * Offers the player a way to continue after a crash, either by watching a rewarded video or by
 * paying coins. The first offer uses the video when one is available and isTVGame is not set.
 * Later offers, and any case without a loaded video, show the paid popup, whose price rises with
 * each continue. Both paths end in OnContinuedPlay, which counts the continue, returns to the game
 * UI and resurrects the car. Declining, pressing back or leaving the video unfinished ends the
 * game.
 */
using UnityEngine;
using UnityEngine.UI;
using PrireRel.GameManagement;
using PrireRel.Account;
using UnityEngine.Events;
using AutoLocalization;

public class UContinueGameSubmenu : UISubmenu
{
    public EasyTween[] animatedWidgets;
    public GameObject videoPopup;
    public GameObject noVideoPopup;
    public Text[] payMoneyTexts;
    public Text levelPassedText;
    AdsManager _hayzapManager;
    /// <summary>
    /// Counts the continues granted so far. It sets the price and turns off the video option after
    /// the first continue, and nothing in this class resets it.
    /// </summary>
    int _continuedGameTimes;
    /// <summary>
    /// Coin prices by continue count. Indices past the end reuse the last price, so the 11th and
    /// every later continue cost 500.
    /// </summary>
    int[] _continueGamePrizes = new int[]{ 30, 50, 70, 100, 140, 180, 220, 300, 400, 500 };
    public GameObject EndlessGameUIRoot;

    public override void Activate()
    {
        bool useVideo = _continuedGameTimes == 0;

        if (_gameConfig.isTVGame) {
          useVideo = false;
        }

        // In the editor the video popup is offered even without a loaded video. Elsewhere a
        // missing video orders a fetch, passing 2f, and falls back to the paid popup.
        if (useVideo && !Application.isEditor && !AdsManager.GetInstance.GetIsRewardedVideoAvailable())
        {
            Debug.Log("Video: not fetched");
            AdsManager.GetInstance.OrderFetchRewardedVideo(2f);
            useVideo = false;
        }

        videoPopup.SetActive(useVideo);
        noVideoPopup.SetActive(!useVideo);

        // Game music is muted while this submenu is open and is unmuted only in OnContinuedPlay.
        SoundManager.GetInstance.gameMusicController.Mute = true;
        PrepareTextForMoneyButtons();
        PrepareLevelPassedText();
        PrepareBestScoreText();

        base.Activate();
    }

    void PrepareBestScoreText()
    {
        WorldManager world = WorldManager.GetInstance;
        if(world.IsEndlessGame)
        {
            EndlessGameUIRoot.SetActive(true);
        }
        else
        {
            EndlessGameUIRoot.SetActive(false);
        }
    }

    void PrepareLevelPassedText()
    {
        WorldManager world = WorldManager.GetInstance;
        
        if (world.IsEndlessGame)
        {
            levelPassedText.enabled = false;
        } else
        {
            levelPassedText.enabled = true;
            
            LocalizationData localization = LocalizationData.Entity;
            string localizeBase = localization.GetLocalizedText("x_percent_completed");
            int currentScore = world.CurrentPlayerCar.Score;
            int victoryScore = (int)world.LevelVictoryScore;
            // Multiplying before dividing keeps integer precision; a score of 450 out of 1000
            // gives 100*450/1000 = 45.
            int percentCompleted = 100 * currentScore / victoryScore;
            string localizedFormat = string.Format(localizeBase, percentCompleted);
            levelPassedText.text = localizedFormat;
        }
    }

    protected override EasyTween[] CalculateWidgets()
    {
        return animatedWidgets;
    }

    protected override void PlayOpenAnimations()
    {
        for (int i = 0; i < widgets.Length; i++)
        {
            EasyTween w = widgets[i];

            // Widgets that are not active in the hierarchy are skipped and keep their current
            // state.
            if (!w.gameObject.activeInHierarchy) continue;

            if (!w.IsObjectOpened())
            {
                w.OpenCloseObjectAnimation();
            }
        }
    }

    protected override void PlayHideAnimation()
    {
        for (int i = 0; i < widgets.Length; i++)
        {
            EasyTween w = widgets[i];

            if (!w.gameObject.activeInHierarchy) continue;

            if (w.IsObjectOpened())
            {
                w.OpenCloseObjectAnimation();
            }
        }
    }

    void PrepareTextForMoneyButtons()
    {
        int cost = CalculateMoneyForContinuePlay();

        string localized = LocalizationData.Entity.GetLocalizedText("Coins");
        // Every pay text shows the same localized price, with the cost filling {0}; for example,
        // the third offer, at _continuedGameTimes 2, shows 70.
        string formatted = string.Format(localized, cost);

        foreach (Text payMoneyText in payMoneyTexts)
        {
            payMoneyText.text = formatted;
        }
    }

    int CalculateMoneyForContinuePlay()
    {
        int clamped = Mathf.Clamp(_continuedGameTimes, 0, _continueGamePrizes.Length - 1);
        return _continueGamePrizes[clamped];
    }

    void Awake()
    {
        _hayzapManager = AdsManager.GetInstance;
    }

    public void OnClickedWatchVideo()
    {
        // The listeners are added on each click and removed again when either result arrives or
        // the submenu is disabled.
        _hayzapManager.onVideoCompletedEvent.AddListener(OnVideoCompleted);
        _hayzapManager.onVideoIncompletedEvent.AddListener(OnIncompletedVideo);
        _hayzapManager.ShowRewardedVideo();
    }

    public void OnClickedPayMoney()
    {
        Debug.Log("Pay money click");
        TryPurchase();
    }

    void TryPurchase()
    {
        int cost = CalculateMoneyForContinuePlay();
        if (cost > PlayerAccount.GetOrCreateInstance.CoinsTotal.Value)
        {
            // When coins are short, the IAP popup is shown with PurchaseLifeSafety passed as its
            // action.
            PrefabSingleton<UIManager>.GetInstance.DisplayIAPPopup(PurchaseLifeSafety);
        }
        else
        {
            PurchaseLifeSafety();
        }
    }

    void PurchaseLifeSafety()
    {
        if (!_purchaseLifePerforming)
        {
            _purchaseLifePerforming = true;
            PurchaseLife_Implementation();
        }
    }

    bool _purchaseLifePerforming;

    void PurchaseLife_Implementation()
    {
        _purchaseLifePerforming = false;

        int cost = CalculateMoneyForContinuePlay();
        // Coins are checked again because this can be reached from the IAP popup action as well as
        // directly. If the player is still short, nothing happens and the submenu stays open.
        bool costConstrain = cost <= PlayerAccount.GetOrCreateInstance.CoinsTotal.Value;
        if (costConstrain)
        {
            int moneyForContinue = CalculateMoneyForContinuePlay();
            PlayerAccount.GetInstance.PayCoins(moneyForContinue);
            OnContinuedPlay();
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Removing the listeners on disable stops a video result that arrives after closing from
        // continuing or ending the game.
        _hayzapManager.onVideoCompletedEvent.RemoveListener(OnVideoCompleted);
        _hayzapManager.onVideoIncompletedEvent.RemoveListener(OnIncompletedVideo);
    }

    void OnVideoCompleted()
    {
        _hayzapManager.onVideoCompletedEvent.RemoveListener(OnVideoCompleted);
        _hayzapManager.onVideoIncompletedEvent.RemoveListener(OnIncompletedVideo);

        OnContinuedPlay();
    }

    void OnContinuedPlay()
    {
        // Incrementing first means the next Activate charges the following price tier and offers
        // no video.
        _continuedGameTimes++;
        PrefabSingleton<UIManager>.GetInstance.DisplayGameUI();
        PlayerCar.GetInstance.Resurrect();
        SoundManager.GetInstance.gameMusicController.Mute = false;
    }

    void OnIncompletedVideo()
    {
        OnIgnoredContinuePlay();

        _hayzapManager.onVideoCompletedEvent.RemoveListener(OnVideoCompleted);
        _hayzapManager.onVideoIncompletedEvent.RemoveListener(OnIncompletedVideo);
    }

    public void OnIgnoredContinuePlay()
    {
        // Clears the forced-launch flag, then ends the game through the UI manager with 0f and the
        // world manager with 0.6f, and asks for iOS authentication.
        GameSceneParams.GetInstance.ForceGameLaunch = false;

        PrefabSingleton<UIManager>.GetInstance.HandleGameEnded(0f);
        WorldManager.GetInstance.PerformGameEnd(0.6f);
        SocialManager.GetInstance.AskAuthenticateIOS();
    }

    protected override void OnBackButtonPressed()
    {
        OnIgnoredContinuePlay();
    }

    /// <summary>
    /// Returning false keeps the back button from exiting the game; OnBackButtonPressed ends the
    /// run instead.
    /// </summary>
    protected override bool ShouldExitGameOnBackButtonClick()
    {
        return false;
    }
}

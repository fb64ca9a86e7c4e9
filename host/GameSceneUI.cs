/*
 * Builds the user-interface half of the game scene in code. Services come first (event system,
 * ads, social, analytics, sound, missions, letters, fader), then a UIManager whose transform is
 * the parent of every submenu and popup. Each Build* method creates one screen's objects through
 * UiKit and Host.Build and assigns them to the fields of the game's components. A Parts record
 * carries references from one builder to the next, so their order matters: the main menu leaves
 * shopButton, settingsButton, carsUnlocked and noAdsRemover for the settings, shop and purchaser
 * builders to complete. Last, every non-empty label without a localizer gets one keyed by its
 * text.
 */
using System.Collections.Generic;
using AutoLocalization;
using PrireRel.Challenges;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Host
{
    // The UI side of "_GameScene" (built after GameSceneWorld): UIManager with every submenu and popup,
    // their widgets and buttons, and the services the UI reaches (ads, social, analytics, fader, sound,
    // missions, letters, tutorial, purchases, localization, event system).
    public static class GameSceneUI
    {
        /// <summary>
        /// Eight tiles per word row; "CHAMPION", the longest built-in word, has eight letters.
        /// </summary>
        const int LetterTiles = 8;

        public static void Build()
        {
            // Runs before any button is created, so the table is already set when those buttons
            // wake.
            EnsureLocalization();
            Host.Build.Add<EventSystem>("EventSystem");
            Host.Build.Add<AdsManager>("AdsManager");
            Host.Build.Add<SocialManager>("SocialManager");
            Host.Build.Add<AnalyticsManager>("AnalyticsManager");
            BuildSound();
            BuildMissions();
            BuildLetters();
            BuildFader();

            // UIManager gets no parent; its transform is the root every screen below is built
            // under.
            var ui = new Parts();
            ui.manager = UiKit.Add<UIManager>("UIManager", null);
            ui.canvas = ui.manager.transform;

            // BuildMainMenu must come first, because later builders point back buttons at
            // MainMenuRoot and complete Parts fields it set. BuildIapPopup must come before
            // BuildPurchaser, which reads its coin, remove-ads and restore buttons.
            BuildMainMenu(ui);
            BuildGameplay(ui);
            BuildPause(ui);
            BuildContinue(ui);
            BuildWords(ui);
            BuildMissionCompleted(ui);
            BuildResults(ui);
            BuildSettings(ui);
            BuildShop(ui);
            BuildIapPopup(ui);
            BuildReceiveCoins(ui);
            BuildWordTaken(ui);
            BuildMissionStartInfo(ui);
            BuildOverlays(ui);
            BuildTutorial(ui);
            BuildPurchaser(ui);

            // Each fixed label has its localizer, its English text being the id in the localization table.
            foreach (var label in ui.canvas.GetComponentsInChildren<Text>(true))
            {
                // GetComponentsInChildren(true) includes inactive objects, so hidden panels are
                // localized too. A label built as "Paused" gets textId "Paused", while labels
                // created empty, such as "Score", are skipped.
                if (label.text.Length > 0 && label.GetComponent<UILocalizer>() == null)
                {
                    label.gameObject.AddComponent<UILocalizer>().Set("textId", label.text).UpdateUI();
                }
            }
        }

        // The localization table every UBaseButton reaches in Awake; the language choice lives in PlayerPrefs.
        public static void EnsureLocalization()
        {
            // The table is loaded only while it is null, so a rebuilt scene keeps the table from
            // the first build.
            var localization = LocalizationData.Entity;
            if (localization.table == null)
            {
                localization.table = Host.Build.Data("Localization.tsv");
            }
        }

        /// <summary>
        /// References shared between the builders of one Build call.
        /// </summary>
        class Parts
        {
            public UIManager manager;
            public Transform canvas;
            public IAPButton[] coinButtons;
            public IAPButton removeAdsButton;
            public Button restorePurchasesButton;
            public URemoveAds noAdsRemover;
            public UActivateSubmenuButton shopButton;
            public UActivateSubmenuButton settingsButton;
            public UCarsUnlocked carsUnlocked;
        }

        // A submenu: its own object, inactive until UIManager first shows it; its EasyTween opens and closes
        // the panel under it that holds its content (the submenu's object stays active once shown).
        static T Submenu<T>(string name, Transform parent, out Transform panel) where T : UISubmenu
        {
            // The content panel is named after the submenu, e.g. "MainMenuPanel", and comes back
            // through panel so the caller builds the screen's content under it.
            var go = UiKit.Go(name, parent, false);
            var content = UiKit.Rect(name + "Panel", go.transform);
            UiKit.Tween(go).rectTransform = content;
            panel = content;
            return go.AddComponent<T>();
        }

        // ---- Services ----

        static void BuildSound()
        {
            var sound = Host.Build.Add<SoundManager>("SoundManager");
            var t = sound.transform;

            // The music source also gets an AudioSourceController, which the sound manager holds
            // instead of the raw source.
            sound.gameMusicController = UiKit.Sound("GameMusic", t).gameObject.AddComponent<AudioSourceController>();

            // Horn, crash and lane-switch sounds each get two sources.
            sound.hornSounds = new[] { UiKit.Sound("Horn1", t), UiKit.Sound("Horn2", t) };
            sound.buttonSound = UiKit.Sound("ButtonSound", t);
            sound.buyCarAudio = UiKit.Sound("BuyCarSound", t);
            sound.selectCarAudio = UiKit.Sound("SelectCarSound", t);
            sound.coinSound = UiKit.Sound("CoinSound", t);
            sound.crashSounds = new[] { UiKit.Sound("Crash1", t), UiKit.Sound("Crash2", t) };
            sound.carSwitchLaneSounds = new[] { UiKit.Sound("SwitchLane1", t), UiKit.Sound("SwitchLane2", t) };
            sound.gameLaunchSound = UiKit.Sound("GameLaunchSound", t);
            sound.carSwitchSound = UiKit.Sound("CarSwitchSound", t);
            sound.letterSound = UiKit.Sound("LetterSound", t);
            sound.fullWordSound = UiKit.Sound("FullWordSound", t);
            sound.popupActivateSound = UiKit.Sound("PopupSound", t);
        }

        // Kept across scene loads: a reloaded scene does not bring a second one.
        static void BuildMissions()
        {
            if (Object.FindObjectOfType<MissionManager>() != null)
            {
                return;
            }
            var missions = Host.Build.Add<MissionManager>("MissionManager");
            missions.challengesSource = Host.Build.Data("Challenges.xml");
            // The event is created here with no listeners attached.
            missions.onMissionCompleted = new UnityEvent();
        }

        static void BuildLetters()
        {
            // Same guard as BuildMissions: a kept LetterManager also keeps its word list.
            if (Object.FindObjectOfType<LetterManager>() != null)
            {
                return;
            }
            // The bonus words the player collects letter by letter.
            Host.Build.Add<LetterManager>("LetterManager").allWords = new[] { "RACE", "SPEED", "DRIVER", "HIGHWAY", "CHAMPION" };
        }

        static void BuildFader()
        {
            var fader = Host.Build.Add<ScreenFader>("ScreenFader");
            var fade = UiKit.Image("ScreenFade", fader.transform, false);
            // The fader starts as fully transparent black, so the screen is visible until the
            // fader raises the alpha.
            fade.color = new Color(0f, 0f, 0f, 0f);
            fader.fadeGraphic = fade;
        }

        // ---- Main menu ----

        static void BuildMainMenu(Parts ui)
        {
            Transform t;
            var menu = Submenu<UMainMenuSubmenu>("MainMenu", ui.canvas, out t);
            ui.manager.MainMenuRoot = menu;

            var best = UiKit.Text("BestScore", t);
            best.gameObject.AddComponent<UBestScore>().text = best;
            UiKit.Text("Coins", t).gameObject.AddComponent<UCurrentCoins>();
            ui.carsUnlocked = UiKit.Text("CarsUnlocked", t).gameObject.AddComponent<UCarsUnlocked>();
            UiKit.Text("TapToRide", t).gameObject.AddComponent<USwipeTapToRide>();
            UiKit.Text("CrashesToNextAd", t).gameObject.AddComponent<UCrashesToNextAd>();

            var start = UiKit.Button<UButtonStartGame>("StartButton", t);
            // An empty array rather than null, so the start button has no objects to deactivate.
            start.deactivateCandidates = new GameObject[0];
            menu.startGameButtonGO = start.gameObject;

            var level = UiKit.Button<UButtonStartGame>("LevelButton", t);
            // Same component as StartButton but with StartEndlessGame off, plus a label for the
            // current level.
            level.StartEndlessGame = false;
            level.deactivateCandidates = new GameObject[0];
            level.currentLevelText = UiKit.Text("LevelButtonText", level.transform);

            var shopButton = UiKit.Button<UActivateSubmenuButton>("ShopButton", t);
            var badge = UiKit.Image("ShopExclamationMark", shopButton.transform);
            badge.gameObject.AddComponent<UShopExclamationMark>().image = badge;
            ui.shopButton = shopButton;
            ui.settingsButton = UiKit.Button<UActivateSubmenuButton>("SettingsButton", t);

            UiKit.Button<ULeaderBoardButton>("LeaderboardButton", t);
            Share("ShareButton", t);
            UiKit.Button<UShowIAPPopup>("GetCoinsButton", t);

            // The no-ads button is both an IAPButton for RemoveAdsProduct and a URemoveAds; its
            // purchaser is set later in BuildPurchaser.
            ui.noAdsRemover = Product("NoAdsButton", RemoveAdsProduct, t).gameObject.AddComponent<URemoveAds>();

            var daily = UiKit.Add<UDRewardButton>("DailyReward", t);
            daily.DEBUG_ForceAvailable = false;
            var dailyPanel = UiKit.Go("DailyRewardPanel", daily.transform, false);
            daily.rewardTween = UiKit.Tween(dailyPanel);
            daily.rewardButton = UiKit.Button("DailyRewardButton", dailyPanel.transform);
            daily.rewardMoneyLabel = UiKit.Text("DailyRewardAmount", dailyPanel.transform);
            // The reward button is wired in code to the daily reward's GetReward.
            daily.rewardButton.onClick.AddListener(daily.GetReward);

            var rate = UiKit.Add<URatePopup>("RatePopup", t, false);
            var ratePanel = UiKit.Go("RatePanel", rate.transform, false);
            rate.targets = new[] { UiKit.Tween(ratePanel) };
            UiKit.Text("RateText", ratePanel.transform, "Enjoying the game? Rate us!");
            UiKit.Button<URateButton>("RateButton", ratePanel.transform);
            // "Later" only closes the popup; rating goes through URateButton.
            UiKit.Button("RateLaterButton", ratePanel.transform).onClick.AddListener(rate.ClosePopup);
            menu.ratePopup = rate;
            // The same popup is reachable both from the main menu and from UIManager.
            ui.manager.popupRateGame = rate;
        }

        static UShareButton Share(string name, Transform parent)
        {
            var share = UiKit.Button<UShareButton>(name, parent);
            // NativeShare sits on the share button's own object.
            share.NativeShare = share.gameObject.AddComponent<NativeShare>();
            return share;
        }

        // ---- Gameplay ----

        static void BuildGameplay(Parts ui)
        {
            Transform t;
            var root = Submenu<UGamePlayRoot>("Gameplay", ui.canvas, out t);
            ui.manager.GameplayRoot = root;

            root.GameplayDebugRoot = UiKit.Rect("GameplayDebug", t, false);

            // Score panel: open while riding; the endless or the level part shows by game mode.
            var scores = UiKit.Go("ScorePanel", t);
            // The score panel's tween is the one the gameplay root opens while riding.
            root.scoresUI = new[] { UiKit.Tween(scores) };
            var score = UiKit.Text("Score", scores.transform);
            score.gameObject.AddComponent<UScoreLabel>().text = score;
            var checker = scores.AddComponent<UScoreChecker>();
            var endless = UiKit.Go("EndlessScore", scores.transform);
            var rideBest = UiKit.Text("RideBestScore", endless.transform);
            rideBest.gameObject.AddComponent<UBestScore>().text = rideBest;
            var levelScore = UiKit.Go("LevelScore", scores.transform);
            checker.endlessScoreRoot = endless;
            // UScoreChecker gets both roots so it can show whichever fits the game mode.
            checker.levelScoreRoot = levelScore;

            // The level progress bar lives inside LevelScore, so it is shown only in level mode.
            var progressGo = UiKit.Go("LevelProgress", levelScore.transform, false);
            root.levelProgressTweener = UiKit.Tween(progressGo);
            var progress = progressGo.AddComponent<ULevelProgress>();
            progress.currentLevelText = UiKit.Text("CurrentLevel", progressGo.transform);
            progress.nextLevelText = UiKit.Text("NextLevel", progressGo.transform);
            progress.levelProgress = UiKit.Image("LevelProgressBar", progressGo.transform);

            var coins = UiKit.Text("RideCoins", t);
            coins.gameObject.AddComponent<UCurrentCoins>();
            var fuel = UiKit.Text("Fuel", t);
            fuel.gameObject.AddComponent<UPlayerBenzin>().text = fuel;

            root.levelText = UiKit.Text("LevelTitle", t, "", false);

            UiKit.Button<UPauseGameButton>("PauseButton", t);

            var nitroAnchor = UiKit.Go("NitroAnchor", t, false);
            root.nitroButtonAnchor = UiKit.Tween(nitroAnchor);
            // The nitro button and the gameplay root share one tween on the anchor.
            UiKit.Button<UButtonAddNitro>("NitroButton", nitroAnchor.transform).tweener = root.nitroButtonAnchor;

            var hint = UiKit.Text("RideHint", t, "Switch lanes to ride");
            hint.gameObject.AddComponent<UTapToRide>();

            var poison = UiKit.Image("PoisonOverlay", t);
            var blinking = poison.gameObject.AddComponent<BlinkingImage>();
            // The blinking image rests at alpha 0 with DeactivateObject set, and UPoisonScreen
            // drives it.
            blinking.DeactivateObject = true;
            blinking.normalAlpha = 0f;
            UiKit.Add<UPoisonScreen>("PoisonScreen", t).blinkingImage = blinking;

            var danger = UiKit.Add<OvertakingCarDanger>("OvertakeWarning", t);
            var marker = UiKit.Image("OvertakeMarker", danger.transform);
            // The warning's marker is a UIGraphicWidget on its own image.
            danger.marker = marker.gameObject.AddComponent<UIGraphicWidget>();

            var banner = UiKit.Go("MissionCompletedBanner", t);
            UiKit.Tween(banner);
            banner.AddComponent<UMissionCompletedPopup>();

            BuildRandomBoost(root, t);
        }

        // The free booster offered at ride start for a rewarded video.
        static void BuildRandomBoost(UGamePlayRoot root, Transform t)
        {
            var freeBoosters = UiKit.Go("FreeBoosters", t, false);
            root.getFreeBoostersRoot = freeBoosters;

            var offerGo = UiKit.Go("RandomBoost", freeBoosters.transform, false);
            var offer = offerGo.AddComponent<UGetRandomBoost>();
            offer.myEasyTween = UiKit.Tween(offerGo);
            UiKit.Text("BoostOfferText", offerGo.transform, "Watch a video to get a free booster");
            offer.targetBoosterName = UiKit.Text("BoosterName", offerGo.transform);
            offer.targetBoosterImage = UiKit.Image("BoosterImage", offerGo.transform);
            // Three sprite slots, all filled with Host.Build.Sprite.
            offer.boosterSprites = new[] { Host.Build.Sprite, Host.Build.Sprite, Host.Build.Sprite };
            offer.watchVideo = UiKit.Button("BoostWatchVideoButton", offerGo.transform);
            offer.cancel = UiKit.Button("BoostSkipButton", offerGo.transform);
            root.getRandomBoost = offer;

            // The received popup is built as a submenu under its own root rather than under the
            // canvas, and is reached only through the offer.
            var receivedRoot = UiKit.Go("BoosterReceivedRoot", t, false);
            offer.receiveBoosterRoot = receivedRoot;
            Transform panel;
            var popup = Submenu<UBoosterReceived>("BoosterReceived", receivedRoot.transform, out panel);
            popup.boosterText = UiKit.Text("BoosterReceivedName", panel);
            popup.getRewardButton = UiKit.Button("BoosterOkButton", panel);
            offer.boosterReceived = popup;
        }

        // ---- Pause ----

        static void BuildPause(Parts ui)
        {
            Transform t;
            var pause = Submenu<UPauseMenuRoot>("PauseMenu", ui.canvas, out t);
            ui.manager.PauseMenuRoot = pause;
            // An empty array rather than null: no widgets to close before pausing.
            pause.preDeactivateWidgets = new EasyTween[0];

            UiKit.Text("PausedTitle", t, "Paused");
            // Wired in the editor to UIManager's public handler.
            UiKit.Button("ResumeButton", t).onClick.AddListener(ui.manager.DisplayGameUI);
            var restart = UiKit.Button<UIRestartButton>("RestartButton", t);
            // The restart button's click is wired in code to its own Restart.
            restart.GetComponent<Button>().onClick.AddListener(restart.Restart);
            // Only stored on the pause menu; no listener is added here.
            pause.exitButton = UiKit.Button("ExitButton", t);
        }

        // ---- Continue after a crash ----

        static void BuildContinue(Parts ui)
        {
            Transform t;
            var popup = Submenu<UContinueGameSubmenu>("Continue", ui.canvas, out t);
            ui.manager.VideoPopupRoot = popup;
            // The tween Submenu put on this object is the popup's only animated widget.
            popup.animatedWidgets = new[] { popup.GetComponent<EasyTween>() };

            UiKit.Text("ContinueTitle", t, "Continue?");
            // Price labels are kept in offer order: the video offer first, then the coins-only
            // offer.
            var prices = new List<Text>();

            var video = UiKit.Go("VideoOffer", t, false);
            popup.videoPopup = video;
            UiKit.Button("WatchVideoButton", video.transform).onClick.AddListener(popup.OnClickedWatchVideo);
            prices.Add(PayButton(popup, video.transform));
            UiKit.Button("NoThanksButton", video.transform).onClick.AddListener(popup.OnIgnoredContinuePlay);

            var coins = UiKit.Go("CoinsOffer", t, false);
            popup.noVideoPopup = coins;
            prices.Add(PayButton(popup, coins.transform));
            // Both offers use the same child names, so the tap command would click whichever
            // active one it finds first.
            UiKit.Button("NoThanksButton", coins.transform).onClick.AddListener(popup.OnIgnoredContinuePlay);

            popup.payMoneyTexts = prices.ToArray();
            popup.levelPassedText = UiKit.Text("ContinueLevelText", t);

            var endless = UiKit.Go("ContinueEndless", t);
            popup.EndlessGameUIRoot = endless;
            var score = UiKit.Text("ContinueScore", endless.transform);
            score.gameObject.AddComponent<UScoreLabel>().text = score;
        }

        static Text PayButton(UContinueGameSubmenu popup, Transform parent)
        {
            var pay = UiKit.Button("PayCoinsButton", parent);
            pay.onClick.AddListener(popup.OnClickedPayMoney);
            // Returns the price label so the popup can write the cost under each pay button.
            return UiKit.Text("PayCoinsPrice", pay.transform);
        }

        // ---- Rewards after a ride ----

        static void BuildWords(Parts ui)
        {
            Transform t;
            var words = Submenu<UWordsSubmenu>("Words", ui.canvas, out t);
            ui.manager.WordsPopupRoot = words;

            UiKit.Text("WordsTitle", t, "Word collected!");
            // Tiles are named "WordLetter1" to "WordLetter8".
            words.letters = Letters("WordLetter", t);
            words.coinAnimationController = CoinAnimation("WordsCoins", t);
            words.getRewardButton = UiKit.Button("WordsRewardButton", t);
        }

        static void BuildMissionCompleted(Parts ui)
        {
            Transform t;
            var mission = Submenu<UMissionCompletedSubmenu>("MissionCompleted", ui.canvas, out t);
            ui.manager.MissionCompletedRoot = mission;

            UiKit.Text("MissionCompletedTitle", t, "Mission completed!");
            mission.coinAnimationController = CoinAnimation("MissionCoins", t);
            mission.getRewardButton = UiKit.Button("MissionRewardButton", t);
        }

        static ULetter[] Letters(string prefix, Transform parent)
        {
            var letters = new ULetter[LetterTiles];
            for (int i = 0; i < letters.Length; i++)
            {
                var text = UiKit.Text(prefix + (i + 1), parent);
                letters[i] = text.gameObject.AddComponent<ULetter>();
                letters[i].letterText = text;
            }
            return letters;
        }

        // Coin icons fly from the spawn point to the coin counter; each one credits its share.
        static UCoinAnimationManager CoinAnimation(string name, Transform parent)
        {
            var go = UiKit.Go(name, parent);
            var animation = go.AddComponent<UCoinAnimationManager>();
            // A particle system is added on the same object.
            animation.buttonParticleSystem = go.AddComponent<ParticleSystem>();
            animation.coinOriginal = (RectTransform)UiKit.Image(name + "Icon", go.transform).transform;
            animation.coinSpawnPosition = UiKit.Rect(name + "From", go.transform);
            var to = UiKit.Rect(name + "To", go.transform);
            // The target sits 5 units above the anchor in local space.
            to.localPosition = new Vector3(0f, 5f, 0f);
            animation.targetPosition = to;
            return animation;
        }

        // ---- Results (after a level is passed) ----

        static void BuildResults(Parts ui)
        {
            Transform t;
            var results = Submenu<UResultsRoot>("Results", ui.canvas, out t);
            ui.manager.GameResultRoot = results;

            results.levelPassedText = UiKit.Text("ResultsLevelText", t, "", false);

            var scores = UiKit.Go("ResultsScorePanel", t);
            // The results score panel opens through its own tween.
            results.scoresUI = new[] { UiKit.Tween(scores) };
            var score = UiKit.Text("ResultsScore", scores.transform);
            score.gameObject.AddComponent<UScoreLabel>().text = score;

            var endless = UiKit.Go("ResultsEndless", t);
            var best = UiKit.Text("ResultsBestScore", endless.transform);
            best.gameObject.AddComponent<UBestScore>().text = best;
            // Endless and level parts are separate arrays, so the results screen can show the one
            // that fits the mode.
            results.endlessGameUI = new[] { endless };
            results.levelGameUI = new[] { UiKit.Go("ResultsLevel", t) };

            results.crashesToNextAd = UiKit.Text("ResultsCrashesToNextAd", t).gameObject.AddComponent<UCrashesToNextAd>();

            var video = UiKit.Button<UButtonWatchVideoForMoney>("VideoForCoinsButton", t, false);
            // The button's own tween also serves as the results screen's watch-video widget.
            video._targetTweeener = UiKit.Tween(video.gameObject);
            results.watchVideoForMoney = video._targetTweeener;

            var next = UiKit.Button<URestartGameButton>("NextLevelButton", t);
            next.image = next.GetComponent<Image>();
            // The next-level button's image and victory sprite are set so the button can swap its
            // look.
            next.victorySprite = Host.Build.Sprite;

            UiKit.Button<UIMainMenuButton>("MainMenuButton", t);
            Share("ShareButton", t);
        }

        // ---- Settings ----

        static void BuildSettings(Parts ui)
        {
            Transform t;
            var settings = Submenu<USettingsSubmenu>("Settings", ui.canvas, out t);
            ui.manager.settingsSubmenu = settings;

            UiKit.Text("SettingsTitle", t, "Settings");
            // One button per AvailableLanguage value, named after the value plus "Button".
            foreach (AvailableLanguage language in System.Enum.GetValues(typeof(AvailableLanguage)))
            {
                UiKit.Button<USetLanguageButton>(language + "Button", t).targetLanguage = language;
            }
            UiKit.Button<UResetProgressButton>("ResetProgressButton", t);
            var gdpr = SceneBuilders.Gdpr(t);
            // The privacy button calls DisplaySettings(true) on the GDPR object built by
            // SceneBuilders.
            UiKit.Button("PrivacySettingsButton", t).onClick.AddListener(() => gdpr.DisplaySettings(true));
            UiKit.Button<UActivateSubmenuButton>("BackButton", t).target = ui.manager.MainMenuRoot;

            // Completes the main menu's settings button, which BuildMainMenu left without a
            // target.
            ui.settingsButton.target = settings;
        }

        // ---- Car shop ----

        static void BuildShop(Parts ui)
        {
            Transform t;
            var shop = Submenu<UShopSubmenu>("Shop", ui.canvas, out t);
            ui.manager.shopSubmenu = shop;

            var scroller = UiKit.Add<ScrollRectExtended>("CarScroller", t);
            // Car tiles go under CarButtons; the same container is later handed to UCarsUnlocked.
            var cars = UiKit.Rect("CarButtons", scroller.transform);
            shop.scroller = scroller;

            // One tile per player car; a tile clicked is the car centred.
            foreach (var car in GameSceneWorldAssets.Get().playerCars)
            {
                // Tiles are named "Car_" plus the car Id.
                var tile = UiKit.Button<UCarShopView>("Car_" + car.Id, cars);
                tile.target = car;
                tile.carImage = tile.GetComponent<Image>();
                var rect = (RectTransform)tile.transform;
                // rect is declared inside the loop, so each listener centres its own tile.
                tile.GetComponent<Button>().onClick.AddListener(() => scroller.Select(rect, false));
            }

            shop.currentCarTitle = UiKit.Text("CarTitle", t).gameObject.AddComponent<TextIdLocalizer>();
            UiKit.Text("ShopCoins", t).gameObject.AddComponent<UCurrentCoins>();

            var buy = UiKit.Button<UPurchaseCarButton>("BuyButton", t);
            buy.priceText = UiKit.Text("CarPrice", buy.transform);
            shop.buyCarButton = buy;
            shop.selectCarButton = UiKit.Button<USelectCarButton>("SelectButton", t);
            UiKit.Text("SelectLabel", shop.selectCarButton.transform, "Select");
            shop.likeUsGetCarButton = UiKit.Button<ULikeUsGetCarButton>("LikeUsButton", t);
            UiKit.Text("LikeUsLabel", shop.likeUsGetCarButton.transform, "Like us to get it");
            UiKit.Button<UActivateSubmenuButton>("BackButton", t).target = ui.manager.MainMenuRoot;

            ui.shopButton.target = shop;
            // Completes the main menu's shop button and cars-unlocked label, both from
            // BuildMainMenu.
            ui.carsUnlocked.shop = cars;
        }

        // ---- Purchases ----

        const string RemoveAdsProduct = "com.sylenix.cops.removeads";

        static void BuildIapPopup(Parts ui)
        {
            Transform t;
            var popup = Submenu<UIAPPopup>("IAPPopup", ui.canvas, out t);
            ui.manager.iapPopup = popup;

            UiKit.Text("IAPTitle", t, "Get more coins");
            // Order matters: BuildPurchaser maps indexes 0, 1 and 2 to coins1, coins2 and coins3.
            ui.coinButtons = new[]
            {
                Product("Coins100Button", "com.sylenix.cops.coins1", t),
                Product("Coins600Button", "com.sylenix.cops.coins2", t),
                Product("Coins1500Button", "com.sylenix.cops.coins3", t),
            };

            var removeAds = UiKit.Go("RemoveAds", t);
            popup.removeAdsRoot = removeAds;
            // Same product id as the main menu's no-ads button; the purchaser keeps this one as
            // removeAdsDefault.
            ui.removeAdsButton = Product("RemoveAdsButton", RemoveAdsProduct, removeAds.transform);

            var restore = UiKit.Button("RestorePurchasesButton", t);
            // UHideRestorePurchases holds the restore button's own object.
            restore.gameObject.AddComponent<UHideRestorePurchases>().restorePurchasesButton = restore.gameObject;
            ui.restorePurchasesButton = restore;

            // Wired in the editor to UIManager's public handler.
            UiKit.Button("IAPCloseButton", t).onClick.AddListener(ui.manager.HideIAPPopup);
        }

        static IAPButton Product(string name, string productId, Transform parent)
        {
            var button = UiKit.Button(name, parent).gameObject.AddComponent<IAPButton>();
            button.productId = productId;
            return button;
        }

        static void BuildReceiveCoins(Parts ui)
        {
            Transform t;
            var popup = Submenu<UReceiveCoinsPopup>("ReceiveCoins", ui.canvas, out t);
            ui.manager.receiveCoinsPopup = popup;

            UiKit.Text("ReceiveCoinsTitle", t, "You get coins!");
            popup._moneyReceivedText = UiKit.Text("ReceivedCoins", t);
            popup.coinAnimationController = CoinAnimation("ReceivedCoinsFly", t);
            popup.getRewardButton = UiKit.Button("CollectCoinsButton", t);
        }

        /// <summary>
        /// Must run after BuildIapPopup: it indexes coinButtons 0 to 2, which would throw while
        /// that array is still null.
        /// </summary>
        static void BuildPurchaser(Parts ui)
        {
            var loaderGo = UiKit.Go("PurchaseLoader", ui.canvas, false);
            var loader = loaderGo.AddComponent<UPurchaseLoader>();
            loader.tweeners = new[] { UiKit.Tween(loaderGo) };
            loader.loaderImage = (RectTransform)UiKit.Image("LoaderSpinner", loaderGo.transform).transform;
            UiKit.Text("LoaderText", loaderGo.transform, "Please wait...");

            var purchaser = Host.Build.Add<UPurchaser>("Purchaser");
            purchaser.UPurchaseLoader = loader;
            purchaser.coinButtons = ui.coinButtons;
            purchaser.coins1Button = ui.coinButtons[0];
            purchaser.coins2Button = ui.coinButtons[1];
            purchaser.coins3Button = ui.coinButtons[2];
            purchaser.removeAdsDefault = ui.removeAdsButton;
            purchaser.restorePurchasesButton = ui.restorePurchasesButton;

            // Completes the main menu's no-ads remover from BuildMainMenu.
            ui.noAdsRemover.purchaser = purchaser;
        }

        // ---- Overlays ----

        // The letters flash up for a moment when one is picked up.
        static void BuildWordTaken(Parts ui)
        {
            var go = UiKit.Go("WordTaken", ui.canvas);
            UiKit.Tween(go);
            ui.manager.wordTaken = go.AddComponent<UWordTaken>();
            // Tiles are named "TakenLetter1" to "TakenLetter8", under the UWordTaken object.
            Letters("TakenLetter", go.transform);
        }

        static void BuildMissionStartInfo(Parts ui)
        {
            var info = UiKit.Add<UMissionStartInfo>("MissionStartInfo", ui.canvas);
            var panel = UiKit.Go("MissionInfoPanel", info.transform, false);
            info.missionInfoTween = UiKit.Tween(panel);
            info.missionTitle = UiKit.Text("MissionTitle", panel.transform);
            info.description = UiKit.Text("MissionDescription", panel.transform);
            ui.manager.missionStartInfo = info;
        }

        static void BuildOverlays(Parts ui)
        {
            // The fader is an image under the canvas, held by UIManager as a tween.
            ui.manager.gameplayUIFader = UiKit.Tween(UiKit.Image("UIFader", ui.canvas, false).gameObject);
        }

        static void BuildTutorial(Parts ui)
        {
            var tutorial = Host.Build.Add<TutorialManager>("TutorialManager");
            // Two tutorials, each a hidden object with a hint, one per input style;
            // TutorialManager holds both.
            tutorial.handHeldTapTutorial = Tutorial("TapTutorial", "Tap left or right to switch lanes", ui.canvas);
            tutorial.tvOsTutorial = Tutorial("RemoteTutorial", "Press left or right to switch lanes", ui.canvas);
        }

        static TutorialController Tutorial(string name, string hint, Transform parent)
        {
            var go = UiKit.Go(name, parent, false);
            UiKit.Text(name + "Hint", go.transform, hint);
            return go.AddComponent<TutorialController>();
        }
    }
}

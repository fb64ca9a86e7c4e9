/*
 * Menu flows driven through the GameTest helpers: pause, back key, restart, settings, rate, share,
 * leaderboard, notifications and road visuals. StartRide reaches gameplay past the tutorial.
 * CrashIntoOncomingTraffic and PassLevel poll in half-second waits, up to 60 times (30 seconds),
 * then assert on the screen. Tests check the screen dump, singletons such as PlayerCar and
 * SceneTimeManager, and Log lines for platform calls such as OpenURL, Share, Quit, social sign-in
 * and notification registration.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Pause, restart, settings, rate, share, leaderboard, notifications and the look of the road.
    public class MenuTests : GameTest
    {
        // An endless ride on its gameplay road: the first lane switch ends the tutorial, the second one
        // brings the car back to its lane.
        void StartRide()
        {
            Do("tap StartButton", "wait 1", "left", "wait 0.3", "right", "wait 1");
            Assert.Contains("[Gameplay]", Screen());
            // The car must still be alive after swerving back, or later waits would run against a
            // crash screen.
            Assert.True(PlayerCar.GetInstance.IsAlive);
        }

        // Into the oncoming lane until a crash ends the ride; the continue offer shows.
        void CrashIntoOncomingTraffic()
        {
            Do("left");
            // The loop stops as soon as the car is dead, or after 60 half-second waits. The extra
            // second afterwards gives the continue offer time to appear.
            for (int i = 0; i < 60 && PlayerCar.GetInstance.IsAlive; i++)
            {
                Do("wait 0.5");
            }
            Do("wait 1");
            Assert.Contains("[Continue]", Screen());
        }

        // The first level ride to its finish: the results screen.
        void PassLevel()
        {
            Do("tap LevelButton", "wait 1", "left", "wait 0.3", "right");
            // Polls the screen every half second for at most 30 seconds; if the results never
            // show, the assert below fails.
            for (int i = 0; i < 60 && !Screen().Contains("[Results]"); i++)
            {
                Do("wait 0.5");
            }
            Assert.Contains("ResultsLevelText: Level 1 passed!", Screen());
        }

        static Vector3[] CarPositions()
        {
            // Assert.Equal compares these arrays element by element, so two calls must list the
            // cars in the same order.
            return UnityEngine.Object.FindObjectsOfType<Car>().Select(car => car.transform.position).ToArray();
        }

        static bool Near(Color expected, Color actual)
        {
            // Sums the absolute red, green and blue differences and ignores alpha. For example,
            // (0, 0.995, 1) against cyan (0, 1, 1) differs by 0.005 and passes.
            return Mathf.Abs(expected.r - actual.r) + Mathf.Abs(expected.g - actual.g) + Mathf.Abs(expected.b - actual.b) < 0.01f;
        }

        static int Count(string text, string part)
        {
            // Regex.Escape makes the part match literally, so this counts non-overlapping literal
            // occurrences.
            return Regex.Matches(text, Regex.Escape(part)).Count;
        }

        // ---- Pause, back key, restart ----

        [Fact]
        public void PauseFreezesTheRideAndResumeMovesItOn()
        {
            LaunchToMenu();
            StartRide();

            Do("tap PauseButton", "wait 0.1");
            Assert.Contains("[PauseMenu]", Screen());
            Assert.True(SceneTimeManager.GetInstance.IsPause);
            // Positions and score are taken once the pause is in effect; a full second later every
            // car must sit exactly where it was.
            var paused = CarPositions();
            int score = PlayerCar.GetInstance.Score;
            Do("wait 1");
            Assert.Equal(paused, CarPositions());

            Do("tap ResumeButton", "wait 1");
            Assert.Contains("[Gameplay]", Screen());
            Assert.False(SceneTimeManager.GetInstance.IsPause);
            // After resuming, both the score and the car positions have to move.
            Assert.True(PlayerCar.GetInstance.Score > score);
            Assert.NotEqual(paused, CarPositions());
        }

        [Fact]
        public void TheBackKeyRunsTheShownSubmenusBackAction()
        {
            LaunchToMenu();
            // The privacy popup closes too, its unsaved toggle dropped.
            Do("tap SettingsButton", "tap PrivacySettingsButton", "tap InterestBasedAdsToggle", "key Escape", "wait 0.1");
            Assert.Contains("[MainMenu]", Screen());
            Do("tap SettingsButton");
            Assert.DoesNotContain("GDPRSettingsTitle:", Screen());
            // Escape closed the privacy popup without saving, so the toggle is still on.
            Assert.True(Object.FindObjectOfType<UGDPR>().toggleInterestBasedAds.isOn);
            Do("tap BackButton");
            Do("tap ShopButton", "wait 0.1", "key Escape", "wait 0.1");
            Assert.Contains("[MainMenu]", Screen());
            Do("tap GetCoinsButton", "wait 0.1", "key Escape", "wait 0.1");
            Assert.DoesNotContain("[IAPPopup]", Screen());
            // Escape only quits from the bare main menu; every earlier Escape closed a submenu or
            // popup instead.
            Assert.DoesNotContain("Quit", Log.ToString());
            Do("key Escape", "wait 0.1");
            Assert.Contains("Quit", Log.ToString());

            StartRide();
            Do("key Escape", "wait 0.1");
            Assert.Contains("[PauseMenu]", Screen());
            // The back key is the pause menu's exit button.
            Do("key Escape", "wait 2");
            Assert.Contains("[MainMenu]", Screen());
            Assert.DoesNotContain("[Gameplay]", Screen());
            // Leaving through the pause menu must also clear the pause flag, or the next ride
            // would start frozen.
            Assert.False(SceneTimeManager.GetInstance.IsPause);
        }

        // A scene without a screen fader loads the main menu at once.
        [Fact]
        public void ExitReturnsToTheMainMenuWithoutAScreenFader()
        {
            LaunchToMenu();
            StartRide();
            // Object.Destroy takes effect at the end of the frame, which is why the command line
            // below waits before pausing.
            Object.Destroy(Object.FindObjectOfType<ScreenFader>().gameObject);

            Do("wait 0.1", "tap PauseButton", "wait 0.1", "key Escape", "wait 2");
            Assert.Contains("[MainMenu]", Screen());
        }

        [Fact]
        public void RestartOnThePauseMenuStartsANewRideAtOnce()
        {
            LaunchToMenu();
            StartRide();
            var oldCar = PlayerCar.GetInstance;

            Do("tap PauseButton", "wait 0.1", "tap RestartButton", "wait 2");

            // Unity's overloaded == reports a destroyed object as null, so this passes only if the
            // old car was destroyed.
            Assert.True(oldCar == null);
            Assert.Contains("[Gameplay]", Screen());
            Assert.DoesNotContain("[MainMenu]", Screen());
            // A score of 0 shows the new ride started from scratch and did not carry the old car's
            // score.
            Assert.Equal(0, PlayerCar.GetInstance.Score);
        }

        // ---- Settings ----

        [Fact]
        public void ALanguageButtonSwitchesTheTexts()
        {
            LaunchToMenu();
            Do("tap SettingsButton", "tap RussianButton", "wait 0.1");
            Assert.Contains("SettingsTitle: Настройки", Screen());

            Do("tap BackButton", "wait 0.1");
            string russian = Screen();
            Assert.Contains("CarsUnlocked: Открыто машин: 1/3", russian);
            // The crash counter text is localized too, not just the menu labels.
            Assert.Contains("CrashesToNextAd: Аварий до рекламы: 3", russian);

            Do("tap ShopButton", "wait 0.1");
            Assert.Contains("CarTitle: Классика", Screen());
            Assert.Contains("SelectLabel: Выбрать", Screen());

            Do("tap BackButton", "tap SettingsButton", "tap EnglishButton", "wait 0.1");
            Assert.Contains("SettingsTitle: Settings", Screen());
        }

        [Fact]
        public void ResetProgressWipesTheStoredProgress()
        {
            LaunchToMenu();
            Account.CoinsTotal.Value = 80;
            Account.BestScore.Value = 40;
            Account.CurrentLevel.Value = 3;
            Do("tap ShopButton", "tap Car_sport", "wait 0.1", "tap BuyButton", "tap BackButton", "wait 1");
            // The launch counter key exists before the reset, so its absence below shows the reset
            // removed it.
            Assert.True(PlayerPrefs.HasKey("_gameLaunchAmount"));

            Do("tap SettingsButton", "tap ResetProgressButton", "tap BackButton", "wait 2");

            Assert.Equal(0, Account.CoinsTotal.Value);
            Assert.Equal(0, Account.BestScore.Value);
            Assert.Equal(1, Account.CurrentLevel.Value);
            Assert.Equal(string.Empty, Account.CurrentPlayerCarName.Value);
            Assert.False(PlayerPrefs.HasKey("CarPurchased_sport"));
            Assert.False(PlayerPrefs.HasKey("_gameLaunchAmount"));
            // Consent survives the reset, so the game does not return to the consent scene.
            Assert.True(Account.GDPR_Accepted.Value);
            // The starting car is back at once, in the menu and for the next ride.
            Assert.Equal("classic", WorldManager.GetInstance.CurrentPlayerCar.Id);
            Do("tap StartButton", "wait 1");
            Assert.Equal("classic", WorldManager.GetInstance.CurrentPlayerCar.Id);
        }

        // ---- Rate, share, leaderboard, notifications ----

        [Fact]
        public void TheRateButtonStoresAppRatedAndOpensTheStoreLink()
        {
            LaunchToMenu();
            // The popup opens over the main menu (UIManager.DisplayRatePopupCoroutine).
            PrefabSingleton<UIManager>.GetInstance.popupRateGame.OpenPopup();
            Assert.Contains("RateText: Enjoying the game? Rate us!", Screen());

            Do("tap RateButton");

            Assert.True(Account.AppRated.Value);
            // The store link is checked through the OpenURL line in Log.
            Assert.Contains("OpenURL google.com", Log.ToString());
        }

        [Fact]
        public void ShareHandsTheTextWithTheScoreToTheShareSheet()
        {
            LaunchToMenu();
            PassLevel();
            // The score is read right after the results appear, and the shared text must contain
            // exactly this number.
            int score = PlayerCar.GetInstance.Score;

            Do("tap ShareButton");

            Assert.Contains("Share: Hell yeah, I'm sharing my screen! My score: " + score, Log.ToString());
        }

        [Fact]
        public void TheLeaderboardButtonShowsAfterSignInAtGameOver()
        {
            LaunchToMenu();
            // No leaderboard button exists before the first game over.
            Assert.Null(UnityEngine.Object.FindObjectOfType<ULeaderBoardButton>());

            Do("tap StartButton", "wait 1");
            CrashIntoOncomingTraffic();
            // The score at the crash is the one later expected in the leaderboard log.
            int score = PlayerCar.GetInstance.Score;
            Do("tap NoThanksButton", "wait 3");
            Assert.Contains("Social: signed in", Log.ToString());
            Assert.Contains("[MainMenu]", Screen());

            Do("tap LeaderboardButton");
            Assert.Contains("leaderboard: score " + score, Log.ToString());
        }

        [Fact]
        public void NotificationsRegisterOnceAfterConsent()
        {
            Launch();
            Do("wait 1");
            Assert.Equal(0, Count(Log.ToString(), "Register notifications"));

            Do("tap AcceptButton", "wait 1");
            // Accepting consent registers notifications exactly once.
            Assert.Equal(1, Count(Log.ToString(), "Register notifications"));

            StartRide();
            Do("tap PauseButton", "wait 0.1", "tap ExitButton", "wait 2");
            Assert.Contains("[MainMenu]", Screen());
            // Returning to the main menu after a ride does not register them again.
            Assert.Equal(1, Count(Log.ToString(), "Register notifications"));
        }

        // ---- The look of the road ----

        [Fact]
        public void TheLaneAndGlowColoursChangeAsTheScoreGrows()
        {
            LaunchToMenu();
            Do("wait 0.1");
            // On the menu both glow colours start as exact red.
            Assert.Equal(Color.red, RoadBlockColour<ColorLaneView>());
            Assert.Equal(Color.red, RoadBlockColour<ColorChangeView>());

            StartRide();
            // Rides until the score passes 11, for at most 20 seconds; the extra second lets the
            // colours settle before they are read.
            for (int i = 0; i < 40 && PlayerCar.GetInstance.Score <= 11; i++)
            {
                Do("wait 0.5");
            }
            Do("wait 1");

            Assert.True(PlayerCar.GetInstance.Score > 11);
            // Near allows for small differences in the stored colour channels.
            Assert.True(Near(Color.cyan, RoadBlockColour<ColorLaneView>()));
            Assert.True(Near(Color.blue, RoadBlockColour<ColorChangeView>()));
        }

        // The glow colour of a road block's lane markings or glow sprite.
        static Color RoadBlockColour<T>() where T : BaseColorChangeView
        {
            var block = UnityEngine.Object.FindObjectOfType<PrireRel.Road.RoadBlock>();
            // Reads _MKGlowColor from the sharedMaterial of the first child sprite holding T.
            // Using sharedMaterial reads the material asset itself and makes no per-renderer copy.
            return block.GetComponentInChildren<T>().GetComponent<SpriteRenderer>().sharedMaterial.GetColor("_MKGlowColor");
        }

        [Fact]
        public void TheCameraFollowsThePlayerAndTheCrashEffectsPlay()
        {
            LaunchToMenu();
            var camera = MainCameraController.GetInstance;
            var vfx = UnityEngine.Object.FindObjectOfType<MainCameraVFX>();
            // On the menu the camera sits at x 0.
            Assert.Equal(0f, camera.transform.position.x);

            StartRide();
            Do("wait 2");
            var car = PlayerCar.GetInstance.MyCarView.transform.position;
            Assert.True(camera.transform.position.x > 0.3f);
            // During the ride the camera's height above the car stays within half a unit of
            // PlayerOffsetY.
            Assert.InRange(camera.transform.position.y - car.y, camera.PlayerOffsetY - 0.5f, camera.PlayerOffsetY + 0.5f);

            CrashIntoOncomingTraffic();
            Assert.True(vfx.crashEffect.enabled);
            // At the crash only the crash effect is on; the death effect waits until the continue
            // offer is declined.
            Assert.False(vfx.deathEffect.enabled);

            Do("tap NoThanksButton", "wait 0.1");
            Assert.True(vfx.deathEffect.enabled);
        }
    }
}

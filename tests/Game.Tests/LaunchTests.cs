/*
 * Launch-time behaviour: the consent scene and its links, the settings and warning popups, and
 * what the main menu shows from stored values. Tests set values on PlayerAccount directly or
 * relaunch on the same prefs file. They then check the screen dump, the account and the OpenURL
 * lines that Log captured from standard error.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class LaunchTests : GameTest
    {
        [Fact]
        public void CoinsStayAfterTheGameSceneReloads()
        {
            LaunchToMenu();
            // The coins are changed through the account alone, with no button, so the check after
            // the reload shows the value outlived the scene.
            Account.CoinsTotal.Value += 7;
            UnityEngine.SceneManagement.SceneManager.LoadScene("_GameScene");
            Do("wait 1");

            Assert.Contains("Coins: 7", Screen());
            Assert.Equal(7, Account.CoinsTotal.Value);
        }

        [Fact]
        public void WithoutConsentTheStartPopupWaitsAndWithConsentTheGameSceneLoads()
        {
            Launch();
            // Without stored consent the game stays in the consent scene even after two seconds.
            Do("wait 2");
            Assert.Contains("scene: _GDPRScene", Screen());
            Assert.Contains("GDPRTitle:", Screen());

            Do("tap AcceptButton", "wait 1");
            Assert.Contains("scene: _GameScene", Screen());
            Assert.True(Account.GDPR_Accepted.Value);

            // Second launch on the same prefs file: the stored consent takes the game straight to
            // the game scene.
            Launch();
            Do("wait 2");
            Assert.Contains("scene: _GameScene", Screen());
        }

        [Fact]
        public void ConsentLinksOpenAndEscapeClosesTheSettingsWithTheTogglesReset()
        {
            Launch();
            // The link buttons reach the platform only through OpenURL lines, which Log collects
            // from standard error.
            Do("tap LearnMoreButton", "tap PrivacyPolicyButton");
            Assert.Contains("OpenURL https://www.publisher.example/mobile-user-privacy/", Log.ToString());
            Assert.Contains("OpenURL http://www.publisher.example/mobile-apps-privacy-policy/", Log.ToString());

            Do("tap GDPRSettingsButton");
            Assert.Contains("PersonalizedContentToggleLabel:", Screen());
            Assert.Contains("InterestBasedAdsToggleLabel:", Screen());

            // Escape drops the unsaved toggle change: the toggle is back on and the stored value
            // stays true.
            Do("tap InterestBasedAdsToggle", "key Escape");
            Assert.DoesNotContain("GDPRSettingsTitle:", Screen());
            Assert.True(Object.FindObjectOfType<UGDPR>().toggleInterestBasedAds.isOn);
            Assert.True(Account.GDPR_InterestBasedAds.Value);
        }

        [Fact]
        public void SavingChangedPrivacySettingsFromTheGameShowsTheWarningUntilClosed()
        {
            LaunchToMenu();
            // Saving settings that were not changed shows no warning.
            Do("tap SettingsButton", "tap PrivacySettingsButton", "tap SaveButton");
            Assert.DoesNotContain("GDPRWarningText:", Screen());

            // Switching personalized content off and saving is what brings up the warning and
            // stores false.
            Do("tap PrivacySettingsButton", "tap PersonalizedContentToggle", "tap SaveButton");
            Assert.Contains("GDPRWarningText:", Screen());
            Assert.False(Account.GDPR_PersonalizedContent.Value);

            Do("tap CloseWarningButton");
            Assert.DoesNotContain("GDPRWarningText:", Screen());
        }

        [Fact]
        public void MainMenuShowsWhatTheFirstLaunchStored()
        {
            LaunchToMenu();
            string menu = Screen();
            Assert.Contains("[MainMenu]", menu);
            Assert.Contains("BestScore: 0", menu);
            Assert.Contains("CarsUnlocked: Cars unlocked: 1/3", menu);
            Assert.Contains("LevelButtonText: LEVEL 1", menu);
            // On a first launch with no coins, the shop's exclamation mark is hidden.
            Assert.False(Object.FindObjectOfType<UShopExclamationMark>().image.enabled);

            var car = Object.FindObjectOfType<PlayerCar>();
            float y = car.transform.position.y;
            Do("wait 2");
            // Over two seconds the car on the menu road moves up by more than one unit.
            Assert.True(car.transform.position.y > y + 1f, "the player car cruises on the menu road");

            // These values go into the same prefs file, and the relaunch below reads them back
            // into the menu.
            Account.CoinsTotal.Value = 60;
            Account.BestScore.Value = 25;
            Account.CurrentLevel.Value = 3;
            Launch();
            Do("wait 2");
            menu = Screen();
            Assert.Contains("Coins: 60", menu);
            Assert.Contains("BestScore: 25", menu);
            Assert.Contains("LevelButtonText: LEVEL 3", menu);
            Assert.True(Object.FindObjectOfType<UShopExclamationMark>().image.enabled);
        }
    }
}

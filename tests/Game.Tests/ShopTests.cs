/*
 * Drives the game through the player commands (Launch, Do, Screen, Player.Execute) and checks the
 * car shop, in-app purchases and daily reward by what the screen text, the log, PlayerPrefs and
 * Account values show afterwards. Shop tests set coins on Account, tap through the shop and
 * compare the price paid, the stored purchase flag and the car driven after leaving. Purchase
 * tests mark products paid in IAPButton.IAPButtonStoreManager before tapping; a product left
 * unmarked is declined. Coins from a pack or the daily reward land in Account only after the
 * ReceiveCoins popup is collected and its animation has run.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Game.Tests
{
    // The car shop, the in-app purchases and the daily reward.
    public class ShopTests : GameTest
    {
        /// <summary>
        /// Store product ids, marked paid by id. CoinPack100 credits 100 coins: in the continue
        /// test 100 minus the 30-coin continue price leaves 70.
        /// </summary>
        const string CoinPack100 = "com.sylenix.cops.coins1";
        const string CoinPack600 = "com.sylenix.cops.coins2";
        const string RemoveAds = "com.sylenix.cops.removeads";

        // The stored values are written before the game starts, as a previous session left them.
        void LaunchToMenuWith(Action store)
        {
            Launch();
            store();
            LaunchToMenu();
        }

        static bool IsPurchased(string carId)
        {
            // The flag is an int under "CarPurchased_" plus the car id; a missing key reads 0, so
            // a car never bought counts as not purchased.
            return PlayerPrefs.GetInt("CarPurchased_" + carId, 0) == 1;
        }

        static string DrivenCar
        {
            // The car actually driven, which can differ from Account.CurrentPlayerCarName: after
            // only browsing, the stored name is empty while classic is driven.
            get { return WorldManager.GetInstance.CurrentPlayerCar.Id; }
        }

        // ---- Car shop ----

        static UnityEngine.UI.Image ShopBadge
        {
            // The badge is enabled with 60 coins and disabled with 49 or with 10 left after a
            // purchase, so it follows whether the 50-coin car can be bought.
            get { return UnityEngine.Object.FindObjectOfType<UShopExclamationMark>().image; }
        }

        [Fact]
        public void BuyingACarPaysItsPriceAndLeavingTheShopDrivesIt()
        {
            LaunchToMenu();
            // 60 coins against the sport car's price of 50 leaves 10 after buying; the short wait
            // lets the badge update first.
            Account.CoinsTotal.Value = 60;
            Do("wait 0.1");
            Assert.True(ShopBadge.enabled);
            Do("tap ShopButton", "tap Car_sport", "wait 0.1");
            Assert.Contains("CarPrice: 50", Screen());

            Do("tap BuyButton", "wait 0.1");
            Assert.Equal(10, Account.CoinsTotal.Value);
            Assert.True(IsPurchased("sport"));
            Assert.Contains("SelectLabel: Select", Screen());

            // Cars unlocked 2/3 counts classic, owned from a fresh start, plus sport; with 10
            // coins left the badge is off.
            Do("tap BackButton", "wait 1");
            Assert.Equal("sport", DrivenCar);
            Assert.Equal("sport", Account.CurrentPlayerCarName.Value);
            Assert.Contains("CarsUnlocked: Cars unlocked: 2/3", Screen());
            Assert.False(ShopBadge.enabled);
        }

        [Fact]
        public void TheShopShowsSelectForOwnedCarsLikeUsForTheLikeUsCarAndBuyForTheRest()
        {
            // A fresh account, so each of the three car kinds shows once: classic owned, sport
            // priced, police given for a like.
            LaunchToMenu();
            Do("tap ShopButton", "wait 0.1");
            string classic = Screen();
            Do("tap Car_sport", "wait 0.1");
            string sport = Screen();
            Do("tap Car_police", "wait 0.1");
            string police = Screen();

            Assert.Contains("CarTitle: Classic", classic);
            Assert.Contains("SelectLabel: Select", classic);
            Assert.DoesNotContain("CarPrice", classic);

            Assert.Contains("CarTitle: Sports car", sport);
            Assert.Contains("CarPrice: 50", sport);
            Assert.DoesNotContain("SelectLabel", sport);
            Assert.DoesNotContain("LikeUsLabel", sport);

            Assert.Contains("CarTitle: Police car", police);
            Assert.Contains("LikeUsLabel", police);
            Assert.DoesNotContain("CarPrice", police);
            Assert.DoesNotContain("SelectLabel", police);
        }

        [Fact]
        public void WithTooFewCoinsTheBuyButtonBuysNothing()
        {
            LaunchToMenu();
            // One coin short of the 50-coin price.
            Account.CoinsTotal.Value = 49;
            Do("wait 0.1");
            Assert.False(ShopBadge.enabled);
            Do("tap ShopButton", "tap Car_sport", "wait 0.1");

            // Player.Execute is called directly so that the text it returns, starting with
            // "error:", can be checked.
            Assert.StartsWith("error:", Player.Execute("tap BuyButton"));
            Do("wait 0.1");
            Assert.Equal(49, Account.CoinsTotal.Value);
            Assert.False(IsPurchased("sport"));
        }

        [Fact]
        public void BrowsingACarYouDoNotOwnDoesNotDriveIt()
        {
            LaunchToMenu();
            // Enough coins to buy, yet nothing is bought: the coins stay at 100 and no car name is
            // stored.
            Account.CoinsTotal.Value = 100;
            Do("tap ShopButton", "tap Car_sport", "wait 0.1", "tap BackButton", "wait 1");

            Assert.Equal("classic", DrivenCar);
            Assert.Equal(100, Account.CoinsTotal.Value);
            Assert.Equal(string.Empty, Account.CurrentPlayerCarName.Value);
        }

        [Fact]
        public void SelectingAnOwnedCarStoresTheChoiceForTheNextLaunch()
        {
            // Sport is stored as bought and chosen before the menu loads, so the game starts
            // driving it.
            LaunchToMenuWith(() =>
            {
                PlayerPrefs.SetInt("CarPurchased_sport", 1);
                PlayerPrefs.SetString("CurrentPlayerCarName", "sport");
            });
            Assert.Equal("sport", DrivenCar);

            Do("tap ShopButton", "wait 0.1");
            Assert.Contains("CarTitle: Sports car", Screen());
            Do("tap Car_classic", "wait 0.1", "tap SelectButton", "tap BackButton", "wait 1");
            Assert.Equal("classic", DrivenCar);
            Assert.Equal("classic", Account.CurrentPlayerCarName.Value);

            // A second launch without storing anything reads the choice saved by the Select tap.
            Launch();
            Do("wait 1");
            Assert.Equal("classic", DrivenCar);
        }

        [Fact]
        public void TheLikeUsCarIsGivenForALikeWithoutCoins()
        {
            LaunchToMenu();
            // 5 coins, below the 50-coin price, shows the like-us car costs nothing.
            Account.CoinsTotal.Value = 5;
            Do("tap ShopButton", "tap Car_police", "wait 0.1", "tap LikeUsButton", "wait 0.1");

            // The log records the URL opened for the like.
            Assert.Contains("OpenURL https://www.facebook.com", Log.ToString());
            Assert.True(IsPurchased("police"));
            Assert.Equal(5, Account.CoinsTotal.Value);
            Assert.Contains("SelectLabel: Select", Screen());

            Do("tap BackButton", "wait 1");
            Assert.Equal("police", DrivenCar);
        }

        // ---- In-app purchases ----

        [Fact]
        public void AnUnpaidPurchaseChangesNothingAndRestoreFindsNothing()
        {
            LaunchToMenu();
            Do("tap GetCoinsButton", "wait 0.1");
            Assert.Contains("[IAPPopup]", Screen());

            // Neither product is marked paid, so both purchases are declined and the restore logs
            // that it continues; the loader is hidden once the flow ends.
            Do("tap Coins100Button", "wait 0.5", "tap RemoveAdsButton", "wait 2");

            Assert.Contains("Purchase failed PaymentDeclined", Log.ToString());
            Assert.DoesNotContain("[ReceiveCoins]", Screen());
            Assert.Equal(0, Account.CoinsTotal.Value);
            Assert.False(Account.AdsRemoved.Value);
            Assert.Contains("RestorePurchases continuing: True", Log.ToString());
            Assert.False(UnityEngine.Object.FindObjectOfType<UPurchaseLoader>(true).gameObject.activeSelf);
        }

        [Fact]
        public void APaidCoinPackIsCreditedThroughTheReceiveCoinsPopup()
        {
            LaunchToMenu();
            // Marked before the tap; the 600 coins appear in the popup but Account stays at 0
            // until the popup is collected.
            IAPButton.IAPButtonStoreManager.Instance.MarkPaid(CoinPack600);
            Do("tap GetCoinsButton", "wait 0.1", "tap Coins600Button", "wait 0.5");

            string popup = Screen();
            Assert.Contains("[ReceiveCoins]", popup);
            Assert.DoesNotContain("[IAPPopup]", popup);
            Assert.Contains("ReceivedCoins: 600", popup);
            Assert.Equal(0, Account.CoinsTotal.Value);

            // The 3 s wait covers the coin animation that credits the account.
            Do("tap CollectCoinsButton", "wait 3");
            Assert.Equal(600, Account.CoinsTotal.Value);
            Assert.DoesNotContain("[ReceiveCoins]", Screen());
        }

        [Fact]
        public void APaidCoinPackBoughtForAContinuePaysItAndRidesOn()
        {
            LaunchToMenu();
            // A fresh account has 0 coins; turning left and riding on, for at most 60 half-second
            // waits, ends in a crash and a continue offer the player cannot pay.
            Do("tap StartButton", "wait 1", "left");
            for (int i = 0; i < 60 && PlayerCar.GetInstance.IsAlive; i++)
            {
                Do("wait 0.5");
            }
            Do("wait 1");
            Assert.Contains("PayCoinsPrice: 30 coins", Screen());

            Do("tap PayCoinsButton", "wait 0.1");
            Assert.Contains("[IAPPopup]", Screen());
            IAPButton.IAPButtonStoreManager.Instance.MarkPaid(CoinPack100);
            // 100 coins from the pack pay the 30-coin continue, leaving 70, and the ride resumes.
            Do("tap Coins100Button", "wait 0.5", "tap CollectCoinsButton", "wait 3");

            Assert.Equal(70, Account.CoinsTotal.Value);
            Assert.True(PlayerCar.GetInstance.IsAlive);
            Assert.Contains("[Gameplay]", Screen());
        }

        [Fact]
        public void PaidRemoveAdsSetsAdsRemovedAndHidesTheAdOffers()
        {
            LaunchToMenu();
            // Past the automatic restore at start, so that only the purchase can remove the ads.
            Do("wait 12");
            IAPButton.IAPButtonStoreManager.Instance.MarkPaid(RemoveAds);
            Do("tap GetCoinsButton", "wait 0.1", "tap RemoveAdsButton", "wait 0.5");

            Assert.True(Account.AdsRemoved.Value);
            // With ads removed the popup hides its remove-ads offer.
            Assert.False(UnityEngine.Object.FindObjectOfType<UIAPPopup>().removeAdsRoot.activeSelf);

            // Opening and leaving settings returns to the menu, whose screen then lists no crash
            // count before the next ad.
            Do("tap IAPCloseButton", "tap SettingsButton", "tap BackButton", "wait 0.1");
            Assert.DoesNotContain("CrashesToNextAd", Screen());
        }

        [Fact]
        public void RestoreFindsAPaidRemoveAds()
        {
            LaunchToMenu();
            // Marked paid after launch; the restore that runs at start finds it within the wait.
            IAPButton.IAPButtonStoreManager.Instance.MarkPaid(RemoveAds);
            Do("wait 1");

            Assert.Contains("Purchase restored " + RemoveAds, Log.ToString());
            Assert.True(Account.AdsRemoved.Value);
        }

        // ---- Daily reward ----

        static string Today
        {
            // Invariant culture and yyyy-MM-dd give the same form as the stored "2000-01-01".
            get { return DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture); }
        }

        [Fact]
        public void TheDailyRewardAdds150CoinsAndIsThenTaken()
        {
            // A long-past last day, so the reward is offered.
            LaunchToMenuWith(() => PlayerPrefs.SetString("DRewardLastDay", "2000-01-01"));
            Assert.Contains("DailyRewardAmount: 150", Screen());

            Do("tap DailyRewardButton", "wait 0.1");
            string popup = Screen();
            Assert.Contains("[ReceiveCoins]", popup);
            Assert.Contains("ReceivedCoins: 150", popup);
            Assert.DoesNotContain("DailyRewardAmount", popup);

            // The back key while the coins fly in pays nothing more.
            Do("tap CollectCoinsButton", "wait 0.1", "key Escape", "wait 3");
            Assert.Equal(150, Account.CoinsTotal.Value);
            // Taking the reward writes a new last day.
            Assert.NotEqual("2000-01-01", PlayerPrefs.GetString("DRewardLastDay"));
        }

        [Fact]
        public void ADailyRewardTakenTodayIsNotOfferedAgain()
        {
            // Read before launch and compared with a second reading afterwards.
            string today = Today;
            LaunchToMenuWith(() => PlayerPrefs.SetString("DRewardLastDay", today));
            string screen = Screen();

            // Should midnight pass during the test, the reward taken is yesterday's and a new one is offered.
            Assert.Equal(Today != today, screen.Contains("DailyRewardAmount"));
        }
    }
}

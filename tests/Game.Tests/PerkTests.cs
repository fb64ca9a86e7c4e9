using System.Linq;
using Host;
using PrireRel.Loot;
using PrireRel.Resources;
using PrireRel.Road;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Perks (magnet, shield, double coin, nitro, poison) and the random boost offered at ride start.
    public class PerkTests : GameTest
    {
        static GameSceneWorldAssets Assets
        {
            get { return GameSceneWorldAssets.Get(); }
        }

        static PlayerCar Car
        {
            get { return PlayerCar.GetInstance; }
        }

        static bool RoadStarted
        {
            get { return RoadManager.GetInstance.IsGameplayRoad; }
        }

        // The main menu with the tutorial done, so that a ride starts with the boost offer.
        void LaunchPastTutorial()
        {
            LaunchToMenu();
            // Set before the ride starts, so the ride opens with the boost offer.
            Account.TapTutorialPerformed.Value = true;
        }

        void StartRide()
        {
            LaunchPastTutorial();
            Do("tap StartButton", "wait 1", "tap BoostSkipButton", "wait 0.5");
        }

        // A pickup as a situation's LootSpawner puts it on the road, placed from the player car.
        static T Place<T>(T prefab, float dx, float dy) where T : LootItem
        {
            var at = Car.transform.position + new Vector3(dx, dy, 0f);
            return ResourcesManager.GetInstance.Spawn(prefab, at, Quaternion.identity);
        }

        // A slower car ahead in the player's lane, as a situation's SelectedCarSpawner puts it on the road.
        static Car CarAhead()
        {
            var car = ResourcesManager.GetInstance.Spawn(Assets.obstacleCar, Car.transform.position + new Vector3(0f, 4f, 0f));
            // Set up and activated by hand, 4 units ahead in the player's column.
            car.CarMotor.SetupMovement(null, false);
            car.CarController.SetActivated(true);
            return car;
        }

        // How far the player car drives in one second.
        float Travel()
        {
            // Measured along y, the direction the road runs.
            float from = Car.transform.position.y;
            Do("wait 1");
            return Car.transform.position.y - from;
        }

        // A ride the test does not steer through traffic: crashes cost nothing.
        static void IgnoreCrashes()
        {
            GameConfig.GetInstance.DEBUG_PlayerImmortal = true;
        }

        // The player's perks as the screen lists them.
        string Perks()
        {
            string screen = Screen();
            // Reads to the end of the screen text, so the perks field must come last.
            return screen.Substring(screen.IndexOf("perks=") + "perks=".Length).Trim();
        }

        // What the screen shows after a text's label.
        static string Shown(string screen, string label)
        {
            // The first matching line only; First throws when no line starts with the label.
            return screen.Split('\n').First(line => line.StartsWith(label)).Substring(label.Length);
        }

        [Fact]
        public void MagnetPickupPullsCoinsFromTheNextLane()
        {
            StartRide();
            Place(Assets.magnet, 0f, 2f);
            // The next lane toward the centre: a car right of 0 gets coins 1.5 to its left.
            float side = Car.transform.position.x > 0f ? -1.5f : 1.5f;
            var coins = new[] { Place(Assets.coin, side, 3f), Place(Assets.coin, side, 3.5f), Place(Assets.coin, side, 4f) };
            Do("wait 1");

            // All three coins were pulled in and picked up.
            Assert.All(coins, coin => Assert.True(coin.IsDisposed));
            Assert.Contains("perks=Magnet", Screen());
        }

        [Fact]
        public void ShieldAbsorbsExactlyOneCrash()
        {
            StartRide();
            PowerupsManager.GetInstance.AddShieldPerk();
            Assert.Contains("perks=Shield", Screen());

            var first = CarAhead();
            Do("wait 1");
            string screen = Screen();
            // The trailing space keeps "lives=1" from matching a longer number.
            Assert.Contains("lives=1 ", screen);
            Assert.Contains("alive=true perks=none", screen);
            // The car that was hit loses its collider, so it cannot hit a second time.
            Assert.False(first.GetComponent<Collider2D>().enabled);

            CarAhead();
            Do("wait 1");
            screen = Screen();
            Assert.Contains("lives=0 ", screen);
            Assert.Contains("alive=false", screen);
        }

        [Fact]
        public void RoadCoinsCountTwiceWithDoubleCoin()
        {
            StartRide();
            PowerupsManager.GetInstance.AddDoubleCoinPerk();
            int before = Account.CoinsTotal.Value;
            var coin = Place(Assets.coin, 0f, 1.5f);
            Do("wait 0.3");

            Assert.True(coin.IsDisposed);
            // One coin on the road counts as 2.
            Assert.Equal(before + 2, Account.CoinsTotal.Value);
            Assert.Contains("RideCoins: " + (before + 2), Screen());
        }

        // Reward coins come through the coin animation (PlayerCar.TakeCoin(int)), which double coin leaves alone.
        [Fact]
        public void DoubleCoinLeavesRewardCoinsSingle()
        {
            LaunchToMenu();
            PowerupsManager.GetInstance.AddDoubleCoinPerk();
            Do("tap DailyRewardButton", "wait 1", "tap CollectCoinsButton", "wait 3");

            // The reward's 150 arrive unchanged.
            Assert.Equal(150, Account.CoinsTotal.Value);
            Assert.Contains("perks=DoubleCoin", Screen());
        }

        [Fact]
        public void NitroPickupSpeedsTheCarUpAndEndsCleanly()
        {
            StartRide();
            IgnoreCrashes();
            var body = Car.GetComponent<Collider2D>();
            // Five seconds to reach cruise speed before it is measured.
            Do("wait 5");
            float cruise = Travel();
            Place(Assets.nitro, 0f, 2f).time = 2f;
            Do("wait 1");

            Assert.Contains("Nitro", Perks());
            Assert.True(Car.HasNitroEffects);
            // A trigger collider: the car passes through traffic while the nitro runs.
            Assert.True(body.isTrigger);
            // At least 1.6 times the cruise distance in a second.
            Assert.True(Travel() > 1.6f * cruise);

            // The perk ends 2 s after the pickup; the speed eases back over 4 s and the effects go 1 s later.
            Do("wait 5.5");
            // 1 + 1 + 5.5 = 7.5 s after the pickup, past its 2 + 4 + 1 = 7.
            Assert.DoesNotContain("Nitro", Perks());
            Assert.False(Car.HasNitroEffects);
            Assert.False(body.isTrigger);
            // Back under 1.3 times the cruise distance.
            Assert.True(Travel() < 1.3f * cruise);
        }

        // The immortality after a crash ends while the nitro runs on: the car stays untouchable.
        [Fact]
        public void NitroTakenWhileImmortalAfterACrashKeepsTheCarUntouchable()
        {
            LaunchPastTutorial();
            // Two lives, so the first crash leaves the car alive and immortal for a while.
            GameConfig.GetInstance.Set("PlayerLives", 2);
            Do("tap StartButton", "wait 1", "tap BoostSkipButton", "wait 0.5");
            CarAhead();
            Do("wait 1");
            // The first crash cost one life.
            Assert.Contains("lives=1 ", Screen());

            // 4 s of nitro, so it outlasts the immortality after the crash.
            Place(Assets.nitro, 0f, 2f).time = 4f;
            Do("wait 2");
            Assert.Contains("Nitro", Perks());
            Assert.True(Car.GetComponent<Collider2D>().isTrigger);
        }

        [Fact]
        public void PoisonPickupBlinksTheScreenUntilThePerkEnds()
        {
            StartRide();
            IgnoreCrashes();
            var overlay = Object.FindObjectOfType<UPoisonScreen>().blinkingImage;
            Place(Assets.poison, 0f, 2f).time = 2f;
            Do("wait 1");

            Assert.Equal("Poison", Perks());
            Assert.True(overlay.IsBlinking);
            Assert.True(overlay.gameObject.activeInHierarchy);

            // The perk ends after 2 s; then the overlay fades out over its blink period of 3 s.
            Do("wait 4.5");
            // 1 + 4.5 = 5.5 s after the pickup, past 2 + 3 = 5.
            Assert.Equal("none", Perks());
            Assert.False(overlay.IsBlinking);
            Assert.False(overlay.gameObject.activeSelf);
        }

        [Fact]
        public void WatchingTheBoostVideoGivesTheShownPerkAndItsPopupStartsTheRoad()
        {
            LaunchPastTutorial();
            string booster = Shown(Do("tap StartButton", "wait 1", "screen"), "BoosterName: ");
            Assert.False(RoadStarted);

            Do("tap BoostWatchVideoButton", "wait 1");
            string screen = Screen();
            Assert.Contains("[BoosterReceived]", screen);
            Assert.Contains("BoosterReceivedName: " + booster, screen);
            // The perk list writes the name without its spaces.
            Assert.Contains("perks=" + booster.Replace(" ", string.Empty), screen);
            // The road still waits until the popup is closed.
            Assert.False(RoadStarted);

            Do("tap BoosterOkButton", "wait 1");
            Assert.True(RoadStarted);
            Assert.DoesNotContain("[BoosterReceived]", Screen());
        }

        // Two quick back presses still start the road once.
        [Theory]
        [InlineData("tap BoostSkipButton", 1)]
        [InlineData("key Escape", 1)]
        [InlineData("key Escape", 2)]
        public void DecliningTheBoostStartsTheRoadWithoutAPerk(string decline, int times)
        {
            LaunchPastTutorial();
            Do("tap StartButton", "wait 1");
            Assert.Contains("BoosterName: ", Screen());
            Assert.False(RoadStarted);
            int starts = 0;
            // Counted from here, so only starts caused by the decline are seen.
            RoadManager.GetInstance.gameplayRoadStartedEvent.AddListener(() => starts++);

            // Repeated presses must start the road only once.
            Do(Enumerable.Repeat(decline, times).ToArray());
            Do("wait 1");
            Assert.True(RoadStarted);
            Assert.Equal(1, starts);
            string screen = Screen();
            Assert.DoesNotContain("BoosterName: ", screen);
            Assert.Contains("perks=none", screen);
        }

        // GameConfig gives the boost's magnet 10 s.
        [Theory]
        [InlineData(false, "none")]
        [InlineData(true, "Magnet")]
        public void PerksExpireOnlyWhenBoosterInfiniteTimeIsOff(bool infinite, string perksAfterTime)
        {
            LaunchToMenu();
            // Set before the perk is added.
            GameConfig.GetInstance.BoosterInfiniteTime = infinite;
            PowerupsManager.GetInstance.AddMagnetPerk();

            // 9.5 s, still under the magnet's 10 s.
            Do("wait 9.5");
            Assert.Equal("Magnet", Perks());
            // 10.5 s in all: past the limit, so the magnet stays only when the time is infinite.
            Do("wait 1");
            Assert.Equal(perksAfterTime, Perks());
        }
    }
}

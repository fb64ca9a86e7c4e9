/*
 * Plays the endless ride end to end through the GameTest harness: each test launches to the main
 * menu, sends scripted taps, waits and lane switches through Do, then checks the text from
 * Screen(), the Log and the game's singletons. The start helpers build on one another in order:
 * StartRide, then StartRideBehindTheThief (0.3 s on, back to the right) or CrashFirstRide (3 s on,
 * the continue offer asserted). Ride and RideUntilCrash move time on in 0.1 s steps, so checks see
 * the world between steps rather than only at the end. Rides longer than the first crash call
 * KeepPlayerAlive right after StartRide.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Host;
using PrireRel.Loot;
using PrireRel.Road;
using PrireRel.Situation;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The endless ride from the main menu's start button. With seed 1 the first ride goes the same way each time:
    // the tap tutorial waits for a lane switch; `left` (into the oncoming lane) starts the road and the car hits an
    // oncoming car at score 2, a little over a second later. Back in the right-hand lane the car follows the thief.
    public class EndlessRideTests : GameTest
    {
        /// <summary>
        /// Reads the singleton on every access, so after a scene reload it gives whatever instance
        /// GetInstance returns at that moment.
        /// </summary>
        static PlayerCar Driven
        {
            get { return PlayerCar.GetInstance; }
        }

        // The first ride, its road started by the tutorial's lane switch.
        void StartRide()
        {
            // The start-button test shows that 1 s after the tap the Gameplay screen is up; only
            // then is left sent to end the tutorial.
            LaunchToMenu();
            Do("tap StartButton", "wait 1", "left");
        }

        // The first ride, back in the right-hand lane behind the thief.
        void StartRideBehindTheThief()
        {
            StartRide();
            // At 0.3 s the lane-switch test finds the car in lane 0; right takes it back to lane 1
            // (x about 0.75), the thief's lane.
            Do("wait 0.3", "right");
        }

        // The first ride until the car has crashed and the continue offer shows.
        void CrashFirstRide()
        {
            StartRide();
            // The crash comes a little over a second after left, so 3 s leaves a margin; asserting
            // here makes a timing change fail in this helper instead of in each caller.
            Do("wait 3");
            Assert.Contains("[Continue]", Screen());
        }

        static void KeepPlayerAlive()
        {
            // Callers set it after StartRide; their rides then last 20 to 55 s, far past the crash
            // that comes a little over a second in.
            GameConfig.GetInstance.DEBUG_PlayerImmortal = true;
        }

        // Rides seconds in steps of 0.1 s, calling look after each step.
        void Ride(float seconds, System.Action look)
        {
            // The step count is seconds times ten, rounded: Ride(55f) runs 550 steps and calls
            // look 550 times.
            for (int i = 0; i < Mathf.RoundToInt(seconds * 10f); i++)
            {
                Do("wait 0.1");
                look();
            }
        }

        // Rides on (at most a minute) until the car has crashed and the continue offer shows.
        void RideUntilCrash()
        {
            // Caps the wait at 600 steps of 0.1 s, a minute; the screen is checked before each
            // wait, so no wait happens if the offer already shows, and the assert below fails if
            // the cap was reached.
            for (int i = 0; i < 600 && !Screen().Contains("[Continue]"); i++)
            {
                Do("wait 0.1");
            }
            Assert.Contains("[Continue]", Screen());
        }

        static IEnumerable<Car> Traffic()
        {
            // Everything but the player and the thief counts as traffic, e.g. obstacle cars, cops
            // and overtakers.
            return Object.FindObjectsOfType<Car>().Where(car => !(car is PlayerCar) && !(car is ThiefCar));
        }

        // ---- 1. Start a ride ----

        [Fact]
        public void StartButtonLaunchesTheEndlessRideAndTheRoadTurnsToPatternBlocks()
        {
            LaunchToMenu();
            // Taken before the tap so the test can show the music stays off until the gameplay
            // road starts.
            var music = SoundManager.GetInstance.gameMusicController.GetComponent<AudioSource>();
            Do("tap StartButton", "wait 1");

            Assert.Contains("[Gameplay]", Screen());
            Assert.DoesNotContain("[MainMenu]", Screen());
            Assert.True(WorldManager.GetInstance.IsEndlessGame);
            // Before the tutorial's lane switch the world holds no city simple block; after left
            // and 0.5 s one is there and IsGameplayRoad is true.
            Assert.DoesNotContain("city simple", Do("world"));
            Assert.False(music.isPlaying);

            Do("left", "wait 0.5");
            Assert.True(RoadManager.GetInstance.IsGameplayRoad);
            Assert.Contains("RoadBlock city simple 2(Clone)", Do("world"));
            Assert.True(music.isPlaying && !music.mute);
        }

        // ---- 2. The road world ----

        // A device whose culture writes decimals with a comma reads the world file's time scale the same.
        [Fact]
        public void TheWorldFilesTimeScaleReadsTheSameInEveryCulture()
        {
            LaunchToMenu();
            var builder = Object.FindObjectOfType<GameWorldManager>().endlessGameplayBuilder;
            // Changes the text "2" to "2.5"; in de-DE a culture-sensitive float parse reads the
            // dot as a group separator, giving 25, so expecting exactly 2.5 catches a parse that
            // ignores the invariant culture.
            builder.file = new TextAsset(builder.file.text.Replace("timeScale=\"2\"", "timeScale=\"2.5\""));
            var culture = CultureInfo.CurrentCulture;
            try
            {
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                builder.Create();
            }
            finally
            {
                // Restored in finally so a throwing Create does not leave the German culture for
                // the tests that follow.
                CultureInfo.CurrentCulture = culture;
            }
            Assert.Equal(2.5f, GlobalSpeedManager.GetInstance.maxGeneralTimeScale);
        }

        [Fact]
        public void TheRoadRunsThroughEveryBlockKindOfItsZonesAndPatterns()
        {
            StartRide();
            KeepPlayerAlive();
            var blocks = new HashSet<string>();
            var situations = new HashSet<string>();
            Ride(55f, () =>
            {
                foreach (var block in Object.FindObjectsOfType<RoadBlock>())
                {
                    // Builds keys such as "SimpleRoadBlock city 2": the block's type name, its
                    // zone's id and its lane count as an int.
                    blocks.Add(block.GetType().Name + " " + block.RoadZoneOwner.id + " " + (int)block.lanesCount);
                }
                foreach (var car in Traffic().Where(car => car.RaceSituation))
                {
                    situations.Add(car.RaceSituation.name);
                }
            });

            Assert.Contains("SimpleRoadBlock city 2", blocks);
            Assert.Contains("TransitionRoadBlock city 4", blocks);
            Assert.Contains("CrossroadRoadBlock city 4", blocks);
            Assert.Contains("TransitionRoadBlock city 2", blocks);
            Assert.Contains("ZoneStartRoadBlock river 2", blocks);
            Assert.Contains("SimpleRoadBlock river 2", blocks);
            Assert.Contains("ZoneStartRoadBlock city 2", blocks);
            // Situation names are compared with "(Clone)" kept, as they are taken from the spawned
            // instances.
            Assert.Contains("o401(Clone)", situations);
            Assert.Contains("o203(Clone)", situations);
        }

        // Cops come with their siren and flashers; an overtaking car is spawned behind the player and ordered by its
        // spawner's AI command to speed up, and the warning blinks while it is out of sight; cars left behind go back
        // to the pool and come again; the whole traffic speeds up over time.
        [Fact]
        public void TrafficCopsAndOvertakersFillTheRoadSpeedUpAndGoBackToThePool()
        {
            StartRide();
            KeepPlayerAlive();
            // Sampled at the start; the last assert needs it to have risen by more than 0.2 over
            // the 34 s ride.
            float startSpeed = GlobalSpeedManager.GetInstance.SpeedModif;
            var siren = SirenAudioController.GetInstance.audioController;
            var warning = Object.FindObjectOfType<OvertakingCarDanger>().marker;
            bool sirenHeard = false, flashersBlinked = false, overtakerCaughtUp = false, warned = false;
            var seen = new HashSet<Car>();
            var onRoad = new HashSet<Car>();
            int cameBack = 0;
            Ride(34f, () =>
            {
                var now = new HashSet<Car>(Traffic());
                // Counts cars found now that were seen on some earlier step but not on the
                // previous one: a car seen at step 3, gone at step 4 and found again at step 7
                // adds one at step 7, so the same instance came back.
                cameBack += now.Count(car => seen.Contains(car) && !onRoad.Contains(car));
                seen.UnionWith(now);
                // onRoad keeps only the previous step's cars, which is what lets a car's absence
                // be noticed.
                onRoad = now;
                // The flags are or-ed, so one sighting in any of the 340 steps is enough.
                sirenHeard |= siren.volumeModif > 0f;
                flashersBlinked |= Object.FindObjectsOfType<Flashers>().Any(f => f.GetComponent<Light>().intensity > 1f);
                warned |= warning.IsBlinking;
                // An overtaker counts only while alive, carrying a SwitchSpeedCommand and with a
                // motor faster than the player's.
                overtakerCaughtUp |= now.Any(car => car.CarController is OvertakingCarController && car.IsAlive
                    && car.GetComponent<SwitchSpeedCommand>() && car.CarMotor.IsFaster(Driven.CarMotor));
            });

            // Compares the exact type, so a subclass of ObstacleCar would not satisfy this check.
            Assert.Contains(seen, car => car.GetType() == typeof(ObstacleCar));
            Assert.Contains(seen, car => car is CopCar);
            Assert.True(sirenHeard);
            Assert.True(flashersBlinked);
            Assert.True(overtakerCaughtUp);
            Assert.True(warned);
            Assert.True(cameBack > 0);
            Assert.True(GlobalSpeedManager.GetInstance.SpeedModif > startSpeed + 0.2f);
        }

        // A random pattern may start with any of its situations (the avenue's crossroad one too).
        [Fact]
        public void ARandomPatternPicksAmongAllItsSituations()
        {
            LaunchToMenu();
            // No left is sent, so the road has not started; the builder's next situation is asked
            // for directly 120 times.
            Do("tap StartButton", "wait 1");
            var builder = Object.FindObjectOfType<GameWorldManager>().endlessGameplayBuilder;
            var order = new List<string>();
            for (int i = 0; i < 120; i++)
            {
                RaceSituation situation;
                builder.CalculateNextSituation(out situation);
                order.Add(situation.name.Replace("(Clone)", string.Empty));
            }

            // Keeps each situation that comes right after an "o201"; i > 0 keeps order[i - 1] in
            // range. For order o201, o4Cross1, o203 the list is just o4Cross1.
            var avenueStarts = order.Where((name, i) => i > 0 && order[i - 1] == "o201").ToList();
            Assert.True(avenueStarts.Count >= 5);
            Assert.Contains("o4Cross1", avenueStarts);
        }

        // ---- 3. Steer ----

        [Fact]
        public void LeftAndRightSwitchOneLaneWithTheSoundAndTheCount()
        {
            StartRide();
            Do("wait 0.3");
            // Right after the tutorial's left the car is in lane 0 and a switch sound is still
            // playing 0.3 s later.
            Assert.Contains("lane=0", Screen());
            Assert.Contains(SoundManager.GetInstance.carSwitchLaneSounds, sound => sound.isPlaying);

            Do("right", "wait 0.5");
            Assert.Contains("lane=1", Screen());
            Assert.True(Driven.transform.position.x > 0.7f);
            // One, not two: the tutorial's left is not counted, as the edge test's switches also
            // leave the count at 0.
            Assert.Equal(1, SessionStatistics.GetInstance.SwitchLaneCount);
        }

        [Fact]
        public void AtTheRoadEdgeTheCarKeepsItsLaneAndNoSwitchCounts()
        {
            LaunchToMenu();
            // The car starts in lane 1, so right is at the road edge: x stays 0.75, no sound plays
            // and the road does not start.
            Do("tap StartButton", "wait 1", "right", "wait 0.5");
            Assert.Contains("lane=1", Screen());
            Assert.Equal(0.75f, Driven.transform.position.x, 3);
            Assert.DoesNotContain(SoundManager.GetInstance.carSwitchLaneSounds, sound => sound.isPlaying);
            Assert.False(RoadManager.GetInstance.IsGameplayRoad);

            // The first left moves to lane 0 and the second finds the left edge; x above -0.76
            // shows it did not go past -0.75.
            Do("left", "wait 0.5", "left", "wait 0.5");
            Assert.Contains("lane=0", Screen());
            Assert.True(Driven.transform.position.x > -0.76f);
            Assert.Equal(0, SessionStatistics.GetInstance.SwitchLaneCount);
        }

        // ---- 4. Score ----

        [Fact]
        public void TheScoreLabelCountsTheRideAndABeatenBestScoreShowsInTheMenu()
        {
            StartRide();
            Do("wait 0.8");
            Assert.Equal(1, Driven.Score);
            // The trailing newline keeps "Score: 1" from matching a longer number such as "Score:
            // 12".
            Assert.Contains("Score: 1\n", Screen());

            Do("wait 3");
            Assert.Contains("ContinueScore: 2\n", Screen());
            Do("tap NoThanksButton", "wait 2");
            // A fresh account's best of 2 is beaten, so it is stored and submitted; the next test
            // shows that a best of 40 is not.
            Assert.Equal(2, Account.BestScore.Value);
            Assert.Contains("score submitted 2", Log.ToString());
            Assert.Contains("[MainMenu]", Screen());
            Assert.Contains("BestScore: 2\n", Screen());
        }

        [Fact]
        public void ABestScoreNotBeatenStaysAsItWas()
        {
            LaunchToMenu();
            // Set after launch; the ride scores 2, below 40, so nothing is stored or submitted.
            Account.BestScore.Value = 40;
            Do("tap StartButton", "wait 1", "left", "wait 3", "tap NoThanksButton", "wait 2");

            Assert.Equal(40, Account.BestScore.Value);
            Assert.Contains("BestScore: 40\n", Screen());
            Assert.DoesNotContain("score submitted", Log.ToString());
        }

        // ---- 5. Coins ----

        [Fact]
        public void EachCoinDrivenThroughAddsOneToTheStoredCoinsAndTheLabel()
        {
            StartRideBehindTheThief();
            Do("wait 3");

            int coins = Account.CoinsTotal.Value;
            Assert.True(coins > 1);
            // The stored total equals the coins taken this ride, so the account started the ride
            // at 0 coins.
            Assert.Equal(SessionStatistics.GetInstance.CoinReceived, coins);
            Assert.Contains("RideCoins: " + coins + "\n", Screen());
            Assert.True(SoundManager.GetInstance.coinSound.isPlaying);
        }

        // ---- 6. Fuel ----

        [Fact]
        public void AFuelCanIsTakenAndTheFullFuelShownStaysFull()
        {
            StartRideBehindTheThief();
            Do("wait 1");
            // Single throws unless exactly one fuel can lies right of the centre line, in the
            // player's lane.
            var can = Object.FindObjectsOfType<BenzinTank>().Single(tank => tank.transform.position.x > 0f);
            // Waits at most 100 steps, 10 s, for the can to go inactive.
            for (int i = 0; i < 100 && can.gameObject.activeSelf; i++)
            {
                Do("wait 0.1");
            }

            // Gone from the road where the player's car drove over it, not left behind in another lane.
            Assert.False(can.gameObject.activeSelf);
            // The car's x matches the can's to 2 decimals and their y differ by under 2, so the
            // can was taken where the car was.
            Assert.Equal(can.transform.position.x, Driven.transform.position.x, 2);
            Assert.True(Mathf.Abs(Driven.transform.position.y - can.transform.position.y) < 2f);
            Assert.Contains("Fuel: 10000\n", Screen());
        }

        // ---- 7. The thief ----

        // Each coin the thief drops comes with its spawn effect, left where the coin was put.
        [Fact]
        public void TheThiefAheadDropsATrailOfCoinsInItsLaneThatThePlayerTakes()
        {
            StartRideBehindTheThief();
            Do("wait 3");
            var thief = ThiefCar.Instance;
            float playerY = Driven.transform.position.y;
            // Each coin spawn effect stays where its coin was put, so the effects' positions mark
            // the drop points.
            var drops = Object.FindObjectsOfType<ParticleSystem>()
                .Where(effect => effect.name.StartsWith("Coin spawn VFX")).Select(effect => effect.transform.position).ToList();

            Assert.True(thief.transform.position.y > playerY);
            Assert.True(drops.Count >= 3);
            // Every drop is at x = 0.75, the thief's lane.
            Assert.All(drops, drop => Assert.Equal(0.75f, drop.x, 3));
            Assert.All(drops, drop => Assert.True(drop.y < thief.transform.position.y));
            // Drops below the player's y are ones the car has already driven over.
            var passed = drops.Where(drop => drop.y < playerY).ToList();
            Assert.NotEmpty(passed);
            // No coin remains within 0.5 of a passed drop point, so each of those coins was taken.
            Assert.DoesNotContain(Object.FindObjectsOfType<Coin>(), coin => passed.Any(drop => (coin.transform.position - drop).magnitude < 0.5f));
            Assert.True(Account.CoinsTotal.Value >= passed.Count);
        }

        // Coins come back from the pool for the thief again and again: each must lie in a lane, never snapped to x = 0.
        [Fact]
        public void CoinsFromThePoolStayInTheLaneTheyWereDroppedIn()
        {
            StartRide();
            KeepPlayerAlive();
            int coinsSeen = 0;
            Ride(20f, () =>
            {
                foreach (var coin in Object.FindObjectsOfType<Coin>())
                {
                    coinsSeen++;
                    float x = Mathf.Abs(coin.transform.position.x);
                    // Lane centres are ±0.75 and ±2.25; a coin at x = 0 or anywhere else fails and
                    // the message gives its x.
                    Assert.True(Mathf.Abs(x - 0.75f) < 0.01f || Mathf.Abs(x - 2.25f) < 0.01f, "coin at x = " + coin.transform.position.x);
                }
            });
            // Sums sightings over 200 steps, so the lane check above has not passed on almost no
            // coins.
            Assert.True(coinsSeen > 100);
        }

        // ---- 8. Crash ----

        [Fact]
        public void HittingACarWithTheLastLifeKillsTheCarAndShowsTheContinueOffer()
        {
            StartRide();
            Do("wait 3");

            string screen = Screen();
            // The trailing space keeps "lives=0" from matching a longer number.
            Assert.Contains("lives=0 ", screen);
            Assert.Contains("alive=false", screen);
            Assert.Contains("[Continue]", screen);
            Assert.Contains("PayCoinsPrice: 30 coins", screen);
            Assert.Contains(SoundManager.GetInstance.crashSounds, sound => sound.isPlaying);
            Assert.Contains("LevelFail", Log.ToString());
        }

        [Fact]
        public void ALifeLeftAfterAHitMakesTheCarBlinkImmortalForTwoSeconds()
        {
            LaunchToMenu();
            // Two lives: the hit a little over a second after left leaves one, and 1.5 s is just
            // past it.
            GameConfig.GetInstance.Set("PlayerLives", 2);
            Do("tap StartButton", "wait 1", "left", "wait 1.5");

            var blinking = Driven.MyCarView.GetComponent<BlinkingSprite>();
            var body = Driven.GetComponent<Collider2D>();
            Assert.Contains("lives=1 ", Screen());
            Assert.Contains("alive=true", Screen());
            Assert.True(blinking.IsBlinking);
            Assert.True(body.isTrigger);

            // The two seconds run from the hit, so 3.5 s after left the car is solid again and no
            // continue offer has shown.
            Do("wait 2");
            Assert.False(blinking.IsBlinking);
            Assert.False(body.isTrigger);
            Assert.DoesNotContain("[Continue]", Screen());
        }

        // ---- 9. Continue ----

        [Fact]
        public void WatchingTheVideoRidesOnImmortalForAMoment()
        {
            CrashFirstRide();
            // The score at the crash; after 2.5 s more riding it must be higher.
            int score = Driven.Score;
            Do("tap WatchVideoButton", "wait 0.5");

            Assert.Contains("[Gameplay]", Screen());
            Assert.Contains("alive=true", Screen());
            Assert.True(Driven.MyCarView.GetComponent<BlinkingSprite>().IsBlinking);
            Assert.False(SoundManager.GetInstance.gameMusicController.Mute);
            Do("wait 2");
            Assert.False(Driven.MyCarView.GetComponent<BlinkingSprite>().IsBlinking);
            Assert.True(Driven.Score > score);
        }

        [Fact]
        public void EachContinueCostsMoreCoins()
        {
            LaunchToMenu();
            // 200 coins cover all three continues, 30 + 50 + 70 = 150.
            Account.CoinsTotal.Value = 200;
            Do("tap StartButton", "wait 1", "left");
            var prices = new List<string>();
            var paid = new List<int>();
            for (int crash = 0; crash < 3; crash++)
            {
                RideUntilCrash();
                prices.Add(Screen().Split('\n').First(line => line.StartsWith("PayCoinsPrice:")));
                int before = Account.CoinsTotal.Value;
                Do("tap PayCoinsButton", "wait 0.1");
                // The coins taken by the tap, compared with the shown price below.
                paid.Add(before - Account.CoinsTotal.Value);
                Assert.Contains("alive=true", Screen());
            }

            // Each continue costs 20 coins more than the last.
            Assert.Equal(new[] { "PayCoinsPrice: 30 coins", "PayCoinsPrice: 50 coins", "PayCoinsPrice: 70 coins" }, prices);
            Assert.Equal(new[] { 30, 50, 70 }, paid);
        }

        [Fact]
        public void WithTooFewCoinsPayingOpensTheCoinShopAndDecliningEndsTheGame()
        {
            CrashFirstRide();
            // A fresh account has 0 coins, fewer than the 30 asked, so the coin shop opens and the
            // car stays dead.
            Do("tap PayCoinsButton", "wait 0.5");
            Assert.Contains("[IAPPopup]", Screen());
            Assert.Contains("alive=false", Screen());

            Do("tap IAPCloseButton", "wait 0.5", "tap NoThanksButton", "wait 2");
            Assert.Contains("[MainMenu]", Screen());
            // Declining after closing the shop takes no coins.
            Assert.Equal(0, Account.CoinsTotal.Value);
        }

        // ---- 10. Game over ----

        [Fact]
        public void GameOverReloadsTheMainMenuAndCountsDownToTheNextInterstitial()
        {
            LaunchToMenu();
            // A fresh account counts down from 3 game overs to the next interstitial.
            Assert.Contains("CrashesToNextAd: Crashes to next ad: 3\n", Screen());

            Do("tap StartButton", "wait 1", "left", "wait 3", "tap NoThanksButton", "wait 2");
            Assert.Contains("[MainMenu]", Screen());
            Assert.Contains("CrashesToNextAd: Crashes to next ad: 2\n", Screen());

            for (int ride = 0; ride < 2; ride++)
            {
                // Later rides are started with a tap on BoostSkipButton and without the tutorial's
                // left.
                Do("tap StartButton", "wait 1", "tap BoostSkipButton");
                RideUntilCrash();
                Do("tap NoThanksButton", "wait 2");
                // Only the first pass checks, after the second game over, that the next game waits
                // on an ad.
                if (ride == 0)
                {
                    Assert.Contains("CrashesToNextAd: The next game starts after an ad\n", Screen());
                }
            }
            // The third game over shows the interstitial once and the countdown starts again at 3.
            Assert.Contains("Ads: interstitial shown (1 so far)", Log.ToString());
            Assert.Contains("CrashesToNextAd: Crashes to next ad: 3\n", Screen());
        }
    }
}

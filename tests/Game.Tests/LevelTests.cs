using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using PrireRel.Road;
using PrireRel.Situation;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Rides in level mode: a game started with stored progress, as the host does with a prefs file.
    public abstract class RideTest : GameTest
    {
        /// <summary>
        /// The car of the world's current ride, read fresh each time so a relaunch never leaves a
        /// stale reference.
        /// </summary>
        protected static PlayerCar Car
        {
            get { return WorldManager.GetInstance.CurrentPlayerCar; }
        }

        protected static WorldManager World
        {
            get { return WorldManager.GetInstance; }
        }

        // Starts the game with consent given and these values stored (ints or strings), then waits at the main menu.
        protected void LaunchWith(params (string key, object value)[] stored)
        {
            Launch();
            // Prefs are wiped after the first launch, so the relaunch reads only the values set
            // here and nothing an earlier launch or test stored.
            PlayerPrefs.DeleteAll();
            PlayerPrefs.SetInt("GDPR_Accepted", 1);
            foreach (var (key, value) in stored)
            {
                if (value is string text)
                {
                    PlayerPrefs.SetString(key, text);
                }
                else
                {
                    // Unboxing needs the exact type: a bool or a long passed here throws
                    // InvalidCastException, so flags are passed as 1.
                    PlayerPrefs.SetInt(key, (int)value);
                }
            }
            // Stored values only count from the next start, so the game is started again on them.
            Relaunch();
        }

        // Starts the game again on what is stored, as the player reopening the app; waits at the main menu.
        protected void Relaunch()
        {
            Launch();
            Do("wait 1");
        }

        // From the main menu: the level button, then past the free-booster offer (shown when no tutorial is).
        protected void StartLevelPastTheBoostOffer()
        {
            Do("tap LevelButton", "wait 1", "tap BoostSkipButton");
        }

        // Rides on in steps of a tenth of a second until done holds; false when it did not within the time.
        protected bool RideUntil(Func<bool> done, float seconds)
        {
            // seconds * 10 steps of 0.1 s: 15 seconds gives 150 steps, and the check after the
            // loop lets the last step count too.
            for (int step = 0; step < seconds * 10f; step++)
            {
                if (done())
                {
                    return true;
                }
                Do("wait 0.1");
            }
            return done();
        }

        // After a crash: decline the continue offer; the ride ends.
        protected void DeclineContinue()
        {
            // Fails here when the crash brought no continue offer, instead of tapping a button
            // that is not there.
            Assert.Contains("[Continue]", Screen());
            Do("tap NoThanksButton", "wait 1");
        }
    }

    public class LevelTests : RideTest
    {
        // Level 1 starts with the tutorial: the first switch (left, into the oncoming lane) starts the road,
        // the switch back keeps the car on the free lane.
        void StartLevelOne()
        {
            Do("tap LevelButton", "wait 1", "left", "wait 0.3", "right");
        }

        [Fact]
        public void LevelButtonStartsTheLevelRideWithScoreAgainstTargetProgressAndFinishLine()
        {
            LaunchToMenu();
            // A fresh launch offers level 1.
            Assert.Contains("LevelButtonText: LEVEL 1", Screen());

            StartLevelOne();
            Do("wait 2");

            string screen = Screen();
            int score = Car.Score;
            Assert.True(score > 0);
            // The label is score/target; level 1's target is 20.
            Assert.Contains("Score: " + score + "/20", screen);
            Assert.Contains("CurrentLevel: 1", screen);
            Assert.Contains("NextLevel: 2", screen);
            // The bar fills in proportion: a score of 5 shows 5 / 20 = 0.25, compared to 3
            // decimals.
            Assert.Equal(score / 20f, UnityEngine.Object.FindObjectOfType<ULevelProgress>().levelProgress.fillAmount, 3);
            // The finish line stands where the car's y gives the target score of 20.
            Assert.Equal(Car.yPositionForScore(20), LevelFinishRenderer.GetInstance.transform.position.y, 3);
            Assert.Contains("RoadBlock city simple 2", Do("world"));
        }

        [Fact]
        public void ReachingTheTargetPassesTheLevelAtOnceStoresTheNextLevelOnceAndShowsTheResults()
        {
            LaunchToMenu();
            StartLevelOne();
            // Frame-sized steps of 1/60 s, at most 15 s: 900 frames.
            for (int frame = 0; frame < 60 * 15 && !World.IsLevelFinished; frame++)
            {
                // Every step starts unfinished, so the stored level must still be 1 until the
                // target is met.
                Assert.Equal(1, Account.CurrentLevel.Value);
                Do("wait 0.016667");
                // Finished on exactly the frame the score reaches 20, not one frame earlier or
                // later.
                Assert.Equal(Car.Score >= 20, World.IsLevelFinished);
            }
            Assert.True(World.IsLevelFinished);
            Do("wait 1");

            string screen = Screen();
            Assert.Contains("[Results]", screen);
            Assert.Contains("ResultsLevelText: Level 1 passed!", screen);
            Assert.Equal(2, Account.CurrentLevel.Value);
            // The victory sound: AudioPlayer makes its source on the first clip it plays.
            Assert.NotNull(AudioPlayer.GetInstance.GetComponent<AudioSource>());
            // The first session's results offer no video for coins.
            Assert.Contains("error:", Player.Execute("tap VideoForCoinsButton"));

            // The car rides on behind the results, its score still rising: the level is not raised again.
            Do("wait 2");
            // The score is past 20 but the level stays 2: a pass raises it only once.
            Assert.True(Car.Score > 20);
            Assert.Equal(2, Account.CurrentLevel.Value);
        }

        [Fact]
        public void AnEndlessRidePassesNoLevel()
        {
            LaunchToMenu();
            Do("tap StartButton", "wait 1", "left", "wait 2");

            // Past the level target, yet an endless ride neither finishes nor raises the level.
            Assert.True(Car.Score > World.LevelVictoryScore);
            Assert.False(World.IsLevelFinished);
            Assert.Equal(1, Account.CurrentLevel.Value);
        }

        [Fact]
        public void NextLevelButtonStartsTheNextLevelAfterTheReload()
        {
            LaunchToMenu();
            StartLevelOne();
            Assert.True(RideUntil(() => World.IsLevelFinished, 15));
            // With the tutorial done on level 1, level 2 opens with the boost offer, skipped here.
            Do("wait 1", "tap NextLevelButton", "wait 2", "tap BoostSkipButton", "wait 2");

            string screen = Screen();
            Assert.Contains("[Gameplay]", screen);
            // Level 2's target is 30.
            Assert.Contains("Score: " + Car.Score + "/30", screen);
            Assert.Contains("CurrentLevel: 2", screen);
            Assert.True(Car.Score > 0);
        }

        [Fact]
        public void MainMenuButtonOnTheResultsReturnsToTheMainMenu()
        {
            LaunchToMenu();
            StartLevelOne();
            Assert.True(RideUntil(() => World.IsLevelFinished, 15));
            Do("wait 1", "tap MainMenuButton", "wait 2");

            string screen = Screen();
            Assert.Contains("[MainMenu]", screen);
            Assert.Contains("LevelButtonText: LEVEL 2", screen);
            // Back at the menu the road is no longer the gameplay road.
            Assert.False(RoadManager.GetInstance.IsGameplayRoad);
        }

        [Fact]
        public void OnTheThirdSessionsResultsAVideoGivesThirtyCoins()
        {
            // This launch is the second session: (2 + 1) % 3 == 0.
            LaunchWith(("SessionTotal", 1), ("TapTutorialPerformed", 1), ("CurrentLevel", 2));
            StartLevelPastTheBoostOffer();
            Assert.True(RideUntil(() => World.IsLevelFinished, 15));
            // The video button only exists on this session's results.
            Do("wait 1", "tap VideoForCoinsButton", "wait 1");

            string screen = Screen();
            Assert.Contains("[ReceiveCoins]", screen);
            Assert.Contains("ReceivedCoins: 30", screen);

            // The car still rides behind the results and takes a coin now and then.
            int before = Account.CoinsTotal.Value;
            Do("tap CollectCoinsButton", "wait 3");
            // The video's 30 plus the road coins taken in 3 s; up to 10 more are allowed.
            Assert.InRange(Account.CoinsTotal.Value - before, 30, 40);
            Assert.DoesNotContain("[ReceiveCoins]", Screen());
        }

        [Fact]
        public void TheFirstRideWaitsInTheTutorialUntilThePlayerSwitchesLane()
        {
            LaunchToMenu();
            // Nothing stored, so the tutorial is not done and replaces the boost offer.
            Do("tap LevelButton", "wait 2");

            string screen = Screen();
            Assert.Contains("TapTutorialHint: Tap left or right to switch lanes", screen);
            Assert.DoesNotContain("BoostOfferText", screen);
            // The road waits for the first switch: not started and no score yet.
            Assert.False(RoadManager.GetInstance.IsGameplayRoad);
            Assert.Equal(0, Car.Score);

            // The first switch ends the tutorial, the second brings the car back to the free lane.
            Do("left", "wait 0.3", "right", "wait 1");
            Assert.DoesNotContain("TapTutorialHint", Screen());
            Assert.True(RoadManager.GetInstance.IsGameplayRoad);
            Assert.True(Car.Score > 0);
            Assert.True(Account.TapTutorialPerformed.Value);
            Assert.Contains("Analytics: TutorialLevelComplete", Log.ToString());
        }

        [Fact]
        public void TheTutorialShowsOnLevelOneAlwaysAndElsewhereUntilDone()
        {
            // Level 1 shows the tutorial even when it was done before.
            LaunchWith(("TapTutorialPerformed", 1), ("CurrentLevel", 1));
            Do("tap LevelButton", "wait 1");
            Assert.Contains("TapTutorialHint", Screen());

            // Level 2 with the tutorial done: no hint, the boost offer instead.
            LaunchWith(("TapTutorialPerformed", 1), ("CurrentLevel", 2));
            Do("tap LevelButton", "wait 1");
            string screen = Screen();
            Assert.DoesNotContain("TapTutorialHint", screen);
            Assert.Contains("BoostOfferText", screen);

            // Level 2 with the tutorial never done shows it again.
            LaunchWith(("CurrentLevel", 2));
            Do("tap LevelButton", "wait 1");
            Assert.Contains("TapTutorialHint", Screen());
        }

        [Fact]
        public void ADeathInLevelModeEndsTheRideWithoutRaisingTheLevel()
        {
            LaunchToMenu();
            // Into the oncoming lane and left there.
            Do("tap LevelButton", "wait 1", "left");
            // Left in the oncoming lane, the car must crash within 10 s.
            Assert.True(RideUntil(() => !Car.IsAlive, 10));
            Do("wait 1");
            // Integer percent, product first: a score of 13 shows 100 * 13 / 20 = 65, where 13 /
            // 20 first would give 0.
            Assert.Contains("ContinueLevelText: " + (100 * Car.Score / 20) + "% completed", Screen());

            DeclineContinue();
            Do("wait 3");
            string screen = Screen();
            Assert.Contains("[MainMenu]", screen);
            Assert.Contains("LevelButtonText: LEVEL 1", screen);
            // A death leaves the stored level where it was.
            Assert.Equal(1, Account.CurrentLevel.Value);
        }

        // The target of a level, as its ride shows it before the first metre.
        int TargetOfLevel(int level)
        {
            // The tutorial is marked done so the ride stops at the boost offer and the label shows
            // the target before any score.
            LaunchWith(("TapTutorialPerformed", 1), ("CurrentLevel", level));
            Do("tap LevelButton", "wait 0.5");
            // Single throws when there is no score line or more than one.
            var label = Screen().Split('\n').Single(line => line.StartsWith("Score: "));
            // The number after the slash: "Score: 0/40" gives 40.
            return int.Parse(label.Substring(label.IndexOf('/') + 1));
        }

        [Fact]
        public void TheLevelSizeAndTargetFollowTheLevelNumber()
        {
            // Up to level 10: 2 + level / 2 patterns of 10 points each.
            Assert.Equal(40, TargetOfLevel(4));
            // 2 + 10 / 2 = 7 patterns.
            Assert.Equal(70, TargetOfLevel(10));
            // Before level 20 the size is drawn below GameConfig.MaxLevelSizeBeforeAnchorLevel (6): 5 patterns.
            Assert.Equal(50, TargetOfLevel(12));
            // From level 20 below MaxLevelSizeAfterAnchorLevel (8), drawn with the level as seed: the same each time.
            int target = TargetOfLevel(24);
            // Between 5 and 7 patterns.
            Assert.InRange(target, 50, 70);
            // The level as seed gives the same size across launches.
            Assert.Equal(target, TargetOfLevel(24));
        }

        // The road blocks of a level's first seconds with their situations, and the traffic cars, in the order they come.
        List<string> RoadOfLevel(int level, int randomSeed)
        {
            LaunchWith(("TapTutorialPerformed", 1), ("CurrentLevel", level));
            // Set after the launch and before the level starts, so any road difference would come
            // from this seed.
            UnityEngine.Random.InitState(randomSeed);
            StartLevelPastTheBoostOffer();

            var road = new List<string>();
            // Blocks and cars share one set, so each is listed once however many steps it stays in
            // view.
            var seen = new HashSet<Component>();
            // 50 steps of 0.1 s: the first 5 seconds of road.
            for (int step = 0; step < 50; step++)
            {
                // Ordered by y, the order the car meets them.
                foreach (var block in UnityEngine.Object.FindObjectsOfType<RoadBlock>().OrderBy(b => b.transform.position.y))
                {
                    // Resizable blocks are left out of the list.
                    if (!block.IsResizable && seen.Add(block))
                    {
                        // "-" marks a block without a situation.
                        road.Add(block.name + " " + (block.AssignedSituation != null ? block.AssignedSituation.name : "-"));
                    }
                }
                foreach (var car in UnityEngine.Object.FindObjectsOfType<ObstacleCar>().OrderBy(c => c.transform.position.y))
                {
                    if (seen.Add(car))
                    {
                        // The name up to '(' drops the clone suffix, and x to one decimal marks
                        // the lane; a name without '(' makes Substring throw.
                        road.Add(car.name.Substring(0, car.name.IndexOf('(')) + " " + car.transform.position.x.ToString("0.0"));
                    }
                }
                Do("wait 0.1");
            }
            return road;
        }

        [Fact]
        public void ALevelsRoadIsTheSameEachTimeWhateverRandomSays()
        {
            var first = RoadOfLevel(8, 1);
            var second = RoadOfLevel(8, 12345);

            Assert.True(first.Count(item => item.Contains("(Clone) o")) >= 3);
            Assert.Equal(first, second);
            // Another level gives another road.
            Assert.NotEqual(first, RoadOfLevel(9, 1));
        }

        [Fact]
        public void EverySituationTheLevelGeneratorNamesIsInTheScene()
        {
            LaunchToMenu();
            var situations = SituationManager.GetInstance;
            var lists = new[] { ("situation2Names", LaneClass._2), ("situation4NamesTransition", LaneClass._4), ("situation4Names", LaneClass._4) };
            foreach (var (field, lanes) in lists)
            {
                // GetField returns null for a renamed or non-static field, and GetValue then
                // throws NullReferenceException.
                var names = (string[])typeof(LevelPatternsGenerator).GetField(field, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                foreach (var name in names)
                {
                    // The message names the situation and lane count that were not found.
                    Assert.True(situations.FindSituation(name, lanes) != null, name + " on " + lanes);
                }
            }
            var city = ContentStorage.GetInstance.roadZoneStorage.city;
            // The city zone must hold roads of both lane counts the lists need.
            Assert.Contains(city.roadClasses, c => c.lanesCount == LaneClass._2);
            Assert.Contains(city.roadClasses, c => c.lanesCount == LaneClass._4);
        }
    }
}

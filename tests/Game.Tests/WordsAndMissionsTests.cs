/*
 * Rides chosen levels through the RideTest helpers and checks letters, word rewards, missions and
 * the horn. LaunchWith writes stored values such as the level, word and mission before the game
 * starts; StartLevelPastTheBoostOffer begins a ride, RideUntil advances it until a condition holds
 * or a time limit runs out, and DeclineContinue skips the continue offer after a crash. Because a
 * level ridden straight on gives the same events at the same times, each test picks a level for
 * the letter, coins, crash or overtaking car it needs. Mission progress is read from Account by
 * challenge id and compared with BaseChallenge.MissionState values.
 */
using System;
using System.Linq;
using PrireRel.Challenges;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class WordsAndMissionsTests : RideTest
    {
        // Level 6 ridden straight on: a letter comes after some 4 s, a crash after some 8 s.
        const int LetterLevel = 6;

        static SessionStatistics Statistics
        {
            get { return SessionStatistics.GetInstance; }
        }

        static SoundManager Sound
        {
            get { return SoundManager.GetInstance; }
        }

        static BaseChallenge.MissionState MissionState(string id)
        {
            // Single fails the test at once when no challenge, or more than one, has that id.
            return Account.GetMissionState(MissionManager.GetInstance.AllChallenges.Single(c => c.Id == id)).Value;
        }

        // The letter on the road, once one is there.
        static Letter RoadLetter
        {
            // Null until a letter has spawned; FindObjectOfType returns the first active one.
            get { return UnityEngine.Object.FindObjectOfType<Letter>(); }
        }

        [Fact]
        public void ALetterShowsTheNextLetterOfTheWordAndIsCountedWhenTaken()
        {
            // No word is stored, so the first word is RACE with no letters open and the road
            // letter is R.
            LaunchWith(("TapTutorialPerformed", 1), ("CurrentLevel", LetterLevel));
            StartLevelPastTheBoostOffer();
            Assert.True(RideUntil(() => RoadLetter != null, 10));
            Assert.Contains("Letter label: R", Screen());

            Assert.True(RideUntil(() => Account.LetterTotal.Value == 1, 10));
            Do("wait 0.5");
            string screen = Screen();
            Assert.Contains("TakenLetter1: R", screen);
            // Only the first of RACE's four slots is filled.
            Assert.DoesNotContain("TakenLetter2: A", screen);
            Assert.Equal(1, Account.CurrentWordLettersOpened.Value);
            Assert.Equal("RACE", Account.CurrentWord.Value);
            Assert.True(Sound.letterSound.isPlaying);
            Assert.False(Sound.fullWordSound.isPlaying);

            // After 3 s in all since the letter was counted, the taken-letter display is gone.
            Do("wait 2.5");
            Assert.DoesNotContain("TakenLetter1", Screen());
        }

        [Fact]
        public void TheLastLetterCompletesTheWordWithItsSound()
        {
            // Three of RACE's four letters are open, so the road letter is the last one, E.
            LaunchWith(("TapTutorialPerformed", 1), ("CurrentLevel", LetterLevel),
                ("CurrentWord", "RACE"), ("CurrentWordLettersOpened", 3));
            StartLevelPastTheBoostOffer();
            Assert.True(RideUntil(() => RoadLetter != null, 10));
            Assert.Contains("Letter label: E", Screen());

            Assert.True(RideUntil(() => Account.LetterTotal.Value == 1, 10));
            Do("wait 0.5");
            string screen = Screen();
            Assert.Contains("TakenLetter1: R", screen);
            Assert.Contains("TakenLetter4: E", screen);
            Assert.Equal(4, Account.CurrentWordLettersOpened.Value);
            Assert.True(Sound.fullWordSound.isPlaying);
            // With all four letters open there is no next letter.
            Assert.False(LetterManager.GetInstance.HasNextLetter());
        }

        [Theory]
        [InlineData("RACE", 3, "SPEED")]
        [InlineData("CHAMPION", 7, "RACE")]
        public void AtGameEndTheWordsPopupPaysAHundredCoinsAndMovesToTheNextWord(string word, int opened, string next)
        {
            // Each row opens all but one letter (RACE 4 and 3, CHAMPION 8 and 7), so the one
            // letter taken completes the word; CHAMPION is followed by RACE again.
            LaunchWith(("TapTutorialPerformed", 1), ("CurrentLevel", LetterLevel),
                ("CurrentWord", word), ("CurrentWordLettersOpened", opened));
            StartLevelPastTheBoostOffer();
            Assert.True(RideUntil(() => Account.LetterTotal.Value == 1, 10));
            Assert.True(RideUntil(() => !Car.IsAlive, 10));
            Do("wait 1");
            DeclineContinue();

            string screen = Screen();
            Assert.Contains("[Words]", screen);
            for (int i = 0; i < word.Length; i++)
            {
                Assert.Contains("WordLetter" + (i + 1) + ": " + word[i], screen);
            }

            int coins = Account.CoinsTotal.Value;
            // The back key while the coins fly in pays nothing more.
            Do("tap WordsRewardButton", "wait 0.1");
            // The reward button turns non-interactable after the first tap, so the back key that
            // follows cannot pay a second time.
            Assert.False(UnityEngine.Object.FindObjectOfType<UWordsSubmenu>().getRewardButton.interactable);
            Do("key Escape", "wait 3");
            Assert.Equal(coins + 100, Account.CoinsTotal.Value);
            Assert.Equal(next, Account.CurrentWord.Value);
            // The new word starts with no letters open.
            Assert.Equal(0, Account.CurrentWordLettersOpened.Value);
            Do("wait 2");
            Assert.Contains("[MainMenu]", Screen());
        }

        [Fact]
        public void AnUnfinishedWordShowsNoWordsPopup()
        {
            LaunchWith(("TapTutorialPerformed", 1), ("CurrentLevel", LetterLevel));
            StartLevelPastTheBoostOffer();
            // Level 6 gives one letter at about 4 s and a crash at about 8 s, within the 15 s
            // limit.
            Assert.True(RideUntil(() => !Car.IsAlive, 15));
            Assert.Equal(1, Account.LetterTotal.Value);
            Do("wait 1");
            DeclineContinue();
            Do("wait 3");

            string screen = Screen();
            Assert.DoesNotContain("[Words]", screen);
            Assert.Contains("[MainMenu]", screen);
            Assert.Equal("RACE", Account.CurrentWord.Value);
            // The one letter taken stays counted for the next ride.
            Assert.Equal(1, Account.CurrentWordLettersOpened.Value);
        }

        /// <summary>
        /// Maps a mission type to the session counter it should follow; an unknown type throws, so
        /// a data row naming a wrong type fails.
        /// </summary>
        static int CountFor(string type)
        {
            switch (type)
            {
                case "distance": return Statistics.ScoreReceived;
                case "switchLane": return Statistics.SwitchLaneCount;
                case "coin": return Statistics.CoinReceived;
                case "overtake": return Statistics.CarsOvertaken;
                default: throw new ArgumentException(type);
            }
        }

        [Theory]
        [InlineData("1", "distance", false)]
        [InlineData("2", "switchLane", true)]
        [InlineData("3", "coin", false)]
        [InlineData("5", "overtake", false)]
        public void EachMissionIsDoneWhenItsOwnCountReachesTheTarget(string id, string type, bool switchLanes)
        {
            // Level 12 ridden straight on (or with six lane switches at its start): a score of 50, coins, cars overtaken.
            LaunchWith(("TapTutorialPerformed", 1), ("CurrentLevel", 12), ("CurrentMission", id));
            // The mission is picked by id; comparing its type catches a data row whose id and type
            // do not match.
            var mission = MissionManager.GetInstance.CurrentMission;
            Assert.Equal(type, mission.type);

            StartLevelPastTheBoostOffer();
            Do("wait 1");
            // At most 60 × 20 = 1200 steps of one sixtieth of a second, about 20 s of riding.
            for (int frame = 0; frame < 60 * 20 && !MissionState(id).complited; frame++)
            {
                // Frames 0, 30, … 150 switch: right at multiples of 60, left otherwise, so right,
                // left, right, left, right, left ends back in the starting lane.
                bool switchNow = switchLanes && frame < 180 && frame % 30 == 0;
                Do(switchNow ? (frame % 60 == 0 ? "right" : "left") : "wait 0.016667");
                // Never done while its own count is short of the target, whatever the other counts are.
                Assert.False(CountFor(type) < mission.target && MissionState(id).complited);
            }
            Assert.True(MissionState(id).complited);
        }

        [Fact]
        public void ASingleRideMissionDoesNotAddUpOverRides()
        {
            // Twice a score of 23 on level 6: 46 in all, but 50 is wanted in one ride.
            LaunchWith(("TapTutorialPerformed", 1), ("CurrentLevel", LetterLevel));
            // Each ride scores 20 to 49, under the 50 one ride needs, so two rides together cannot
            // count.
            for (int ride = 0; ride < 2; ride++)
            {
                StartLevelPastTheBoostOffer();
                Assert.True(RideUntil(() => !Car.IsAlive, 15));
                Assert.InRange(Car.Score, 20, 49);
                Do("wait 1");
                DeclineContinue();
                Do("wait 3");
            }
            Assert.False(MissionState("1").complited);
            Assert.Equal("1", Account.CurrentMission.Value);
        }

        [Fact]
        public void AnAccumulativeMissionAddsUpOverRidesAndPaysFiftyCoinsAtGameEndThenTheNextMissionFollows()
        {
            // Level 10 ridden straight on: under 10 coins, then a crash.
            LaunchWith(("TapTutorialPerformed", 1), ("CurrentLevel", 10), ("CurrentMission", "3"));
            StartLevelPastTheBoostOffer();
            Assert.True(RideUntil(() => !Car.IsAlive, 15));
            int firstRide = Statistics.CoinReceived;
            Assert.InRange(firstRide, 1, 9);
            EndTheRide();
            // After the first ride the mission is not done and its value holds the coins collected
            // so far.
            Assert.Equal(new BaseChallenge.MissionState(false, firstRide), MissionState("3"));

            StartLevelPastTheBoostOffer();
            Assert.True(RideUntil(() => MissionState("3").complited, 15));
            // The second ride needs only the rest: with 6 coins in the first ride, it completes at
            // the 4th coin.
            Assert.Equal(10 - firstRide, Statistics.CoinReceived);
            Assert.Contains("Mission: Has completed current mission - 3", Log.ToString());

            Assert.True(RideUntil(() => !Car.IsAlive, 20));
            Do("wait 1");
            DeclineContinue();
            Assert.Contains("[MissionCompleted]", Screen());
            int coins = Account.CoinsTotal.Value;
            // The back key while the coins fly in pays nothing more.
            Do("tap MissionRewardButton", "wait 0.1", "key Escape", "wait 3");
            Assert.Equal(coins + 50, Account.CoinsTotal.Value);
            // The next mission is the first one not done.
            Assert.Equal("1", Account.CurrentMission.Value);
            Assert.Equal("1", MissionManager.GetInstance.CurrentMission.Id);
            Do("wait 2");
            Assert.Contains("[MainMenu]", Screen());
        }

        // Level 17 ridden straight on: an overtaking car comes up from behind in the player's lane.
        void RideUntilHonkedAndGetOutOfTheWay()
        {
            StartLevelPastTheBoostOffer();
            // The horn is counted when the overtaking car comes close; moving right lets it pass
            // without a crash.
            Assert.True(RideUntil(() => Statistics.HornCount == 1, 15));
            Do("right");
        }

        [Fact]
        public void ACarPassingCloseHonksAndTheHornIsCounted()
        {
            LaunchWith(("TapTutorialPerformed", 1), ("CurrentLevel", 17));
            RideUntilHonkedAndGetOutOfTheWay();
            Do("wait 0.2");

            Assert.Contains(Sound.hornSounds, horn => horn.isPlaying);
            // A running horn sound and a spawned horn effect show the honk was played, not only
            // counted.
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<ParticleSystem>(), effect => effect.name == "Horn VFX(Clone)");
            Do("wait 1");
            Assert.True(Car.IsAlive);
            Assert.Equal(1, Statistics.HornCount);
        }

        [Fact]
        public void TheHornMissionWantsItsTargetInTwoRidesInARow()
        {
            LaunchWith(("TapTutorialPerformed", 1), ("CurrentLevel", 17), ("CurrentMission", "4"));
            var mission = MissionManager.GetInstance.CurrentMission;
            Assert.Equal("beep", mission.type);
            Assert.Equal(2, mission.sessions);

            // A ride with a horn: one session of two.
            RideUntilHonkedAndGetOutOfTheWay();
            EndTheRide();
            // After one ride with a horn the stored value is 2 and the mission is not done.
            Assert.Equal(new BaseChallenge.MissionState(false, 2), MissionState("4"));

            // A ride without (level 16 ridden straight on): the count starts again.
            Account.CurrentLevel.Value = 16;
            Relaunch();
            StartLevelPastTheBoostOffer();
            Assert.True(RideUntil(() => !Car.IsAlive, 20));
            Assert.Equal(0, Statistics.HornCount);
            EndTheRide();
            // A ride without a horn leaves the stored value at 1.
            Assert.Equal(new BaseChallenge.MissionState(false, 1), MissionState("4"));

            // Two rides with a horn in a row: done.
            Account.CurrentLevel.Value = 17;
            Relaunch();
            RideUntilHonkedAndGetOutOfTheWay();
            EndTheRide();
            Assert.False(MissionState("4").complited);
            Relaunch();
            RideUntilHonkedAndGetOutOfTheWay();
            // The second horn ride in a row completes the mission as soon as the horn is counted,
            // before that ride ends.
            Assert.True(MissionState("4").complited);
        }

        // Rides on to a crash, declines the continue offer and waits for the main menu.
        void EndTheRide()
        {
            // Up to 20 s of riding to the crash, then 1 s for the continue offer and 3 s for the
            // menu to appear.
            Assert.True(RideUntil(() => !Car.IsAlive, 20));
            Do("wait 1");
            DeclineContinue();
            Do("wait 3");
            Assert.Contains("[MainMenu]", Screen());
        }

        [Fact]
        public void TheLastMissionIsDoneAndOffersItsReward()
        {
            // Missions 1 to 4 are stored as done, so 5 is current and the last one left.
            LaunchWith(("TapTutorialPerformed", 1), ("CurrentLevel", 12), ("CurrentMission", "5"),
                ("MissionState_1", "1;-1"), ("MissionState_2", "1;-1"), ("MissionState_3", "1;10"), ("MissionState_4", "1;2"));
            Assert.Equal("5", MissionManager.GetInstance.CurrentMission.Id);
            StartLevelPastTheBoostOffer();
            Assert.True(RideUntil(() => MissionState("5").complited, 20));

            Assert.True(RideUntil(() => World.IsLevelFinished, 20));
            Do("wait 1");
            Assert.Contains("[MissionCompleted]", Screen());
            Assert.True(MissionManager.GetInstance.AllChallenges.All(c => c.IsCompleted));

            int coins = Account.CoinsTotal.Value;
            Do("tap MissionRewardButton", "wait 3");
            // The car rides on behind the results after a victory, so road coins may come too.
            Assert.InRange(Account.CoinsTotal.Value, coins + 50, coins + 60);
            // With every mission done there is no current mission.
            Assert.Null(MissionManager.GetInstance.CurrentMission);

            Do("tap MainMenuButton", "wait 2", "tap StartButton", "wait 2");
            Assert.Contains("[Gameplay]", Screen());
            // A new ride with no current mission must start without a NullReferenceException in
            // the log.
            Assert.DoesNotContain("NullReferenceException", Log.ToString());
        }
    }
}

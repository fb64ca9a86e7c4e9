/*
 * OnAwake creates a single DataStorage and one typed stored value per fixed key, each with its
 * default. Car ownership and mission states get their stored values lazily per Id and are cached
 * in dictionaries, so repeated lookups return the same object and its subscribers. Leaderboard
 * submissions are deferred by a coroutine and are dropped if no SocialManager exists by then.
 * ResetProgress deletes the progress keys, fills the caches from the car prefabs and challenges so
 * unseen ones are wiped too, and then tells registered users and managers to refresh.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PrireRel.Challenges;
using UnityEngine;

namespace PrireRel.Account
{
    /// <summary>
    /// The player's persistent state (PlayerPrefs through DataStorage): coins, scores, level, words,
    /// missions, cars and flags. It also pays, purchases cars, reports scores to the leaderboard
    /// and resets the progress.
    /// </summary>
    public class PlayerAccount : UnitySingleton<PlayerAccount>
    {
        /// <summary>
        /// Created in OnAwake, so anything that touches stored values before OnAwake finds them
        /// null.
        /// </summary>
        private DataStorage _dataStorage;
        /// <summary>
        /// Filled by Register; ResetProgress prunes destroyed Unity objects from it and then calls
        /// OnReset on the rest.
        /// </summary>
        private List<IDataStorageUser> _dataStorageUsers = new List<IDataStorageUser>();
        /// <summary>
        /// Maps a car Id to its ownership flag. GetIsCarPurchased fills it, and ResetProgress fills
        /// it for every car prefab before clearing.
        /// </summary>
        private Dictionary<string, StoredBoolValue> _carsPurchased = new Dictionary<string, StoredBoolValue>();
        /// <summary>
        /// Maps a challenge Id to its stored state, filled the same way as the car cache through
        /// GetMissionState.
        /// </summary>
        private Dictionary<string, StoredMissionStateValue> _missionStates = new Dictionary<string, StoredMissionStateValue>();
        private StoredBoolValue _displayVisualEffects;

        public bool DISPLAY_DEBUG;
        public bool IsNetworkDisabled;

        /// <summary>
        /// Raised whenever IsControlSwipe is written or reset, through OnSwipeControlChanged.
        /// </summary>
        public event Action onSwipeControlChanged;
        public event Action onDisplayVisualEffectsChanged;

        #region Stored values
        public StoredIntValue BestScore { get; private set; }
        public StoredIntValue CoinsTotal { get; private set; }
        public StoredIntValue CurrentLevel { get; private set; }
        public StoredIntValue SessionTotal { get; private set; }
        public StoredIntValue LetterTotal { get; private set; }
        public StoredIntValue CurrentWordLettersOpened { get; private set; }
        public StoredStringValue CurrentWord { get; private set; }
        public StoredStringValue CurrentMission { get; private set; }
        public StoredStringValue CurrentPlayerCarName { get; private set; }
        public StoredBoolValue AppRated { get; private set; }
        public StoredBoolValue AdsRemoved { get; private set; }
        public StoredBoolValue GDPR_Accepted { get; private set; }
        public StoredBoolValue GDPR_PersonalizedContent { get; private set; }
        public StoredBoolValue GDPR_InterestBasedAds { get; private set; }
        public StoredBoolValue IsControlSwipe { get; private set; }
        public StoredBoolValue SwipeTutorialPerformed { get; private set; }
        public StoredBoolValue TapTutorialPerformed { get; private set; }
        #endregion

        public DRewardManager DRewardManager { get; private set; }

        protected override void OnAwake()
        {
            base.OnAwake();

            _dataStorage = new DataStorage();

            BestScore = new StoredIntValue("BestScore", _dataStorage, 0);
            CoinsTotal = new StoredIntValue("CoinsTotal", _dataStorage, 0);
            // Defaults only apply while a key is absent, so after a Reset CurrentLevel reads 1
            // again, not 0.
            CurrentLevel = new StoredIntValue("CurrentLevel", _dataStorage, 1);
            SessionTotal = new StoredIntValue("SessionTotal", _dataStorage, 0);
            LetterTotal = new StoredIntValue("LetterTotal", _dataStorage, 0);
            CurrentWordLettersOpened = new StoredIntValue("CurrentWordLettersOpened", _dataStorage, 0);
            CurrentWord = new StoredStringValue("CurrentWord", _dataStorage, string.Empty);
            CurrentMission = new StoredStringValue("CurrentMission", _dataStorage, string.Empty);
            CurrentPlayerCarName = new StoredStringValue("CurrentPlayerCarName", _dataStorage, string.Empty);
            AppRated = new StoredBoolValue("AppRated", _dataStorage, false);
            AdsRemoved = new StoredBoolValue("AdsRemoved", _dataStorage, false);
            GDPR_Accepted = new StoredBoolValue("GDPR_Accepted", _dataStorage, false);
            // Both consent toggles read true until a value is written.
            GDPR_PersonalizedContent = new StoredBoolValue("GDPR_PersonalizedContent", _dataStorage, true);
            GDPR_InterestBasedAds = new StoredBoolValue("GDPR_InterestBasedAds", _dataStorage, true);
            IsControlSwipe = new StoredBoolValue("IsControlSwipe", _dataStorage, false);
            SwipeTutorialPerformed = new StoredBoolValue("SwipeTutorialPerformed", _dataStorage, false);
            TapTutorialPerformed = new StoredBoolValue("TapTutorialPerformed", _dataStorage, false);
            // The class exposes this flag only through the read-only displayVisualEffects
            // property.
            _displayVisualEffects = new StoredBoolValue("DisplayVisualEffects", _dataStorage, true);

            // This forwards both Value writes and Reset of IsControlSwipe to
            // onSwipeControlChanged.
            IsControlSwipe.onValueChanged += OnSwipeControlChanged;

            // The daily reward shares this storage, but ResetProgress does not touch it.
            DRewardManager = new DRewardManager(_dataStorage);
        }

        protected override bool OrderDontDestroyOnLoad
        {
            get { return true; }
        }

        private void OnSwipeControlChanged()
        {
            // The null check keeps the call from throwing when no one has subscribed.
            if (onSwipeControlChanged != null)
            {
                onSwipeControlChanged();
            }
        }

        public bool displayVisualEffects
        {
            get { return _displayVisualEffects.Value; }
        }

        #region Coins and cars
        public int GetCoinsTotal
        {
            get { return CoinsTotal.Value; }
        }

        /// <summary>
        /// Takes the coins; callers check the balance first.
        /// </summary>
        public void PayCoins(int coins)
        {
            // There is no balance check here: paying 50 out of 30 stores -20.
            CoinsTotal.Value -= coins;
        }

        public StoredBoolValue GetIsCarPurchased(PlayerCar car)
        {
            StoredBoolValue purchased;
            // The key is "CarPurchased_" plus the car Id, with a default of false. The same Id
            // always returns the cached object.
            if (!_carsPurchased.TryGetValue(car.Id, out purchased))
            {
                purchased = new StoredBoolValue("CarPurchased_" + car.Id, _dataStorage, false);
                _carsPurchased.Add(car.Id, purchased);
            }
            return purchased;
        }

        /// <summary>
        /// Marks the car as owned; the payment is the caller's.
        /// </summary>
        public void PurchaseCar(PlayerCar car)
        {
            // Writing through the cached value fires its onValueChanged for every subscriber.
            GetIsCarPurchased(car).Value = true;
        }
        #endregion

        #region Missions
        public StoredMissionStateValue GetMissionState(BaseChallenge challenge)
        {
            StoredMissionStateValue state;
            // The key is "MissionState_" plus the challenge Id, with
            // BaseChallenge.MissionState.defaultProgress as the default.
            if (!_missionStates.TryGetValue(challenge.Id, out state))
            {
                state = new StoredMissionStateValue("MissionState_" + challenge.Id, _dataStorage, BaseChallenge.MissionState.defaultProgress);
                _missionStates.Add(challenge.Id, state);
            }
            return state;
        }
        #endregion

        #region Leaderboard
        public void SubmitBestScore(int score, float delay)
        {
            // The score is stored at once without comparing it to the old best; only the
            // leaderboard call waits.
            BestScore.Value = score;
            StartCoroutine(SubmitCoroutine(socialManager => socialManager.SubmitScore(score), delay));
        }

        public void SubmitBestLevel(float delay)
        {
            // The level is read now, so a change during the delay is not sent.
            int level = CurrentLevel.Value;
            StartCoroutine(SubmitCoroutine(socialManager => socialManager.SubmitLevel(level), delay));
        }

        private IEnumerator SubmitCoroutine(Action<SocialManager> submit, float delay)
        {
            // WaitForSecondsRealtime ignores Time.timeScale, so a paused game does not hold up the
            // submission.
            yield return new WaitForSecondsRealtime(delay);

            SocialManager socialManager = SocialManager.GetInstance;
            // If there is no SocialManager after the delay, the score is silently dropped.
            if (socialManager != null)
            {
                submit(socialManager);
            }
        }
        #endregion

        #region Storage users and reset
        /// <summary>
        /// Keeps the user for progress resets and hands it the storage at once.
        /// </summary>
        public void Register(IDataStorageUser user)
        {
            // There is no duplicate check, so registering a user twice calls its OnReset twice on
            // a reset.
            _dataStorageUsers.Add(user);
            user.Init(_dataStorage);
        }

        /// <summary>
        /// Wipes the game progress (coins, scores, level, words, missions, cars, tutorials) and the values
        /// of every registered storage user. The ads purchase, the GDPR consent, the rating and the
        /// control settings are kept.
        /// </summary>
        public void ResetProgress()
        {
            // Reset deletes each key, so later reads return the defaults: 0, empty, or 1 for the
            // level.
            BestScore.Reset();
            CoinsTotal.Reset();
            CurrentLevel.Reset();
            SessionTotal.Reset();
            LetterTotal.Reset();
            CurrentWordLettersOpened.Reset();
            CurrentWord.Reset();
            CurrentMission.Reset();

            // The starting car comes back through the game's own car switch, as the shop makes it.
            PlayerCarsContentStorage carsStorage = PrefabSingleton<PlayerCarsContentStorage>.GetInstance;
            WorldManager worldManager = WorldManager.GetInstance;
            // Runs only when both singletons exist and the current car is not already the first
            // prefab. The camera is told of the switch before the new car spawns.
            if (carsStorage != null && worldManager != null && worldManager.PlayerCarPrefab != carsStorage.GetFirstPlayerCarPrefab())
            {
                PrefabSingleton<MainCameraController>.GetInstance.OnPlayerCarSwitch();
                worldManager.SpawnNewPlayerCar(carsStorage.GetFirstPlayerCarPrefab());
            }
            CurrentPlayerCarName.Reset();
            SwipeTutorialPerformed.Reset();
            TapTutorialPerformed.Reset();

            if (carsStorage != null)
            {
                foreach (PlayerCar car in carsStorage.playerCarPrefabs)
                {
                    // The lookup alone adds the car to the cache, so the loop below also clears
                    // cars never looked up in this session.
                    GetIsCarPurchased(car);
                }
            }
            foreach (StoredBoolValue purchased in _carsPurchased.Values)
            {
                // Deleting the key returns the flag to false, so the car is no longer owned.
                purchased.Reset();
            }

            MissionManager missionManager = MissionManager.GetInstance;
            if (missionManager != null && missionManager.AllChallenges != null)
            {
                foreach (BaseChallenge challenge in missionManager.AllChallenges)
                {
                    // Like the cars, every challenge is put in the cache so its saved state gets
                    // cleared.
                    GetMissionState(challenge);
                }
            }
            foreach (StoredMissionStateValue state in _missionStates.Values)
            {
                state.Reset();
            }

            // Unity's overloaded == reports destroyed objects as null; plain C# users are never
            // removed here.
            _dataStorageUsers.RemoveAll(user => user is UnityEngine.Object && (UnityEngine.Object)user == null);
            foreach (IDataStorageUser user in _dataStorageUsers)
            {
                user.OnReset();
            }

            if (missionManager != null)
            {
                // MissionManager resets only after every stored mission state has been deleted.
                missionManager.Reset();
            }

            LetterManager letterManager = LetterManager.GetInstance;
            if (letterManager != null)
            {
                // Gathered words are refreshed after CurrentWord and the letter counts are
                // cleared.
                letterManager.RefreshGatheredWords();
            }
        }
        #endregion
    }
}

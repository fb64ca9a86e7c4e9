/*
 * A persistent singleton that loads every challenge from challengesSource on awake and tracks the
 * current mission by an id stored in the player account. On each scene load it hands OnRaceStart
 * to the road manager. OnRaceStart starts tracking on the mission and subscribes CheckChallenge to
 * statistics updates and OnRaceEnded to the world's game-ended event. Completion raises
 * onMissionCompleted. RefreshMission then moves to the first uncompleted challenge once the reward
 * may be taken. When missions are disabled in GameConfig, awake returns early and leaves
 * _playerAccount and allChallenges unset, and the guarded members return early.
 */
using System.Collections.Generic;
using PrireRel.Account;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace PrireRel.Challenges
{
    public class MissionManager : UnitySingleton<MissionManager>
    {
        [SerializeField]
        public List<BaseChallenge> allChallenges;

        public TextAsset challengesSource;
        private BaseChallenge _currentMission;
        public UnityEvent onMissionCompleted;
        private PlayerAccount _playerAccount;
        private GameConfig _gameConfig;
        /// <summary>
        /// The getter initialises lazily whenever the cached mission is null. The setter stores the
        /// new id, then resolves the mission again from that stored id.
        /// </summary>
        private BaseChallenge currentMission
        {
            get
            {
                if (_currentMission == null)
                {
                    InitCurrentChallenge();
                }
                return _currentMission;
            }
            set
            {
                // Setting null stores a null id, so the lookup that follows falls back to the
                // first uncompleted challenge, or null if every challenge is done.
                _playerAccount.CurrentMission.Value = value?.Id;
                _currentMission = GetCurrentMissionByStoredId();
            }
        }

        private void InitCurrentChallenge()
        {
            currentMission = GetCurrentMissionByStoredId();
        }

        /// <summary>
        /// The first challenge whose Id equals the stored id wins. With no match, including a null
        /// id, the first uncompleted challenge in list order is used.
        /// </summary>
        private BaseChallenge GetCurrentMissionByStoredId()
        {
            string id = _playerAccount.CurrentMission.Value;
            for (int i = 0; i < allChallenges.Count; i++)
            {
                var c = allChallenges[i];
                if (c.Id == id)
                {
                    return c;
                }
            }

            return CalculateNextChallenge();
        }

        /// <summary>
        /// Returns null when every challenge is completed, and the list order decides which
        /// uncompleted challenge comes next.
        /// </summary>
        private BaseChallenge CalculateNextChallenge()
        {
            BaseChallenge nextChallenge = null;
            for (int i = 0; i < allChallenges.Count; i++)
            {
                var c = allChallenges[i];
                if (c.IsCompleted == false)
                {
                    nextChallenge = c;
                    break;
                }
            }

            return nextChallenge;
        }

        protected override void OnAwake()
        {
            _gameConfig = GameConfig.GetInstance;
            // Returning here leaves _playerAccount null. Members that use it check missionsEnabled
            // first.
            if (!_gameConfig.missionsEnabled)
            {
                return;
            }
            _playerAccount = PlayerAccount.GetOrCreateInstance;
            name += " inited";
            ChallengeDAO challengeDao = new ChallengeDAO();
            allChallenges = challengeDao.Read(challengesSource);

            InitCurrentChallenge();
        }
        protected override void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            OnSceneStart();
        }

        private void OnSceneStart()
        {
            if (!_gameConfig.missionsEnabled)
            {
                return;
            }
            RoadManager roadManager = UnitySingleton<RoadManager>.GetInstance;
            // Race tracking starts from this callback to the road manager, not from the scene load
            // itself.
            roadManager.FireOnGameRoadStarted(OnRaceStart);

        }

        public void Reset()
        {
            if (!_gameConfig.missionsEnabled)
            {
                return;
            }
            InitCurrentChallenge();
        }

        private void OnRaceStart()
        {
            // When there is no mission or it is already completed, no tracking starts and nothing
            // is subscribed for this run.
            if (currentMission == null || currentMission.IsCompleted)
            {
                return;
            }
            currentMission.OnRaceStart();
            WorldManager.GetInstance.onGameEnded.AddListener(OnRaceEnded);
            Debug.Log(currentMission.GetMissionStateMessage);
            SessionStatistics sessionStatistics = SessionStatistics.GetOrCreateInstance;
            sessionStatistics.OnUpdateInfo += CheckChallenge;
        }
        private void OnRaceEnded()
        {
            currentMission?.OnRaceEnded(SessionStatistics.GetOrCreateInstance);
        }

        private void CheckChallenge(SessionStatistics sessionStatistics)
        {
            if (currentMission == null)
            {
                return;
            }
            if (currentMission.IsCompleted)
            {
                return;
            }
            bool missionCompleted = currentMission.CheckComplete(sessionStatistics);
            if (missionCompleted)
            {
                // This is reached only when a check turns the mission complete during a run,
                // because completed missions return earlier.
                OnMissionCompleted();
            }
        }

        private void OnMissionCompleted()
        {
            Debug.Log("Mission: Has completed current mission - " + currentMission.Id);
            onMissionCompleted.Invoke();
        }

        public BaseChallenge CurrentMission
        {
            get { return currentMission; }
        }

        public List<BaseChallenge> AllChallenges
        {
            get { return allChallenges; }
        }

        protected override bool OrderDontDestroyOnLoad
        {
            get { return true; }
        }

        /// <summary>
        /// True only when missions are enabled and the current mission is complete.
        /// </summary>
        public bool CanTakeRewardForMission
        {
            get
            {
                if (!_gameConfig.missionsEnabled)
                {
                    return false;
                }
                return currentMission != null && currentMission.IsCompleted;
            }
        }

        public void RefreshMission()
        {
            if (CanTakeRewardForMission)
            {
                // The completed current mission is skipped by the search because its flag is set.
                // Example: A done, B done, C open gives C. If every challenge is done, the current
                // mission becomes null.
                currentMission = CalculateNextChallenge();
            }
            else
            {
                Debug.LogError("WTF !!! Cannot take money for not complited mission !");
            }
        }
    }
}

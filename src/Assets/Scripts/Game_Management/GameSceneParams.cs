/*
 * Holds game launch parameters that survive scene loads. On each scene load it records the
 * account's best score in PreviousBestScore and increments the account's session counter.
 * ForceGameLaunch maps a bool onto the two-value scene mode. The debug UI flag is read and written
 * directly on the player account.
 */
using PrireRel.Account;
using UnityEngine.SceneManagement;

namespace PrireRel.GameManagement
{
    public class GameSceneParams : UnitySingleton<GameSceneParams>
    {
        public enum GameSceneMode
        {
            MainMenu,
            GameLaunched
        }

        GameSceneMode _gameSceneMode;

        protected override void OnAwake()
        {
            base.OnAwake();
            // Endless mode is on from creation until something sets IsEndlessGame to false.
            IsEndlessGame = true;
        }

        protected override void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            var playerAcc = PlayerAccount.GetInstance;

            // This is captured on every scene load, so it holds the best score as it stood when
            // that scene loaded.
            PreviousBestScore = playerAcc.BestScore.Value;
            playerAcc.SessionTotal.Value++;
        }

        public bool ForceGameLaunch
        {
            get
            {
                return _gameSceneMode == GameSceneMode.GameLaunched;
            }
            set
            {
                // true selects GameLaunched and false selects MainMenu. The getter returns true
                // only for GameLaunched.
                if (value)
                {
                    _gameSceneMode = GameSceneMode.GameLaunched;
                } else
                {
                    _gameSceneMode = GameSceneMode.MainMenu;
                }
            }
        }

        private bool DisplayDebugUI
        {
            get
            {
                return PlayerAccount.GetOrCreateInstance.DISPLAY_DEBUG;
            }
        }

        public void SetDisplayDebugUI(bool val)
        {
            PlayerAccount.GetOrCreateInstance.DISPLAY_DEBUG = val;
        }

        protected override bool OrderDontDestroyOnLoad
        {
            get { return true; }
        }

        public int PreviousBestScore { get; internal set; }
        public int PreviousScore { get; internal set; }
        public int LastWatchingVideoSession { get; internal set; }

        public bool IsEndlessGame { get; set; }
    }
}

/*
 * Shows the current and next level numbers and a fill bar for score progress, set up once the game
 * launches. UpdateProgress is subscribed to the player car's score changes, so the bar tracks
 * score from then on.
 */
using AutoLocalization;
using UnityEngine;
using UnityEngine.UI;

public class ULevelProgress : MonoBehaviour
{
    public Text currentLevelText;
    public Text nextLevelText;
    public Image levelProgress;

    private WorldManager _worldManager;

    private void Start()
    {
        _worldManager = UnitySingleton<WorldManager>.GetInstance;
        _worldManager.FireOnGameLaunched(Init);
    }

    private void Init()
    {
        // When the bar is inactive at launch, it neither fills in its texts nor subscribes to
        // score changes.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        var level = _worldManager.CurrentLevel;
        currentLevelText.text = level.ToString();
        nextLevelText.text = (level + 1).ToString();

        UpdateProgress();

        var playerCar = PlayerCar.GetInstance;
        playerCar.onScoreChanged += UpdateProgress;
    }

    private void UpdateProgress()
    {
        var score = _worldManager.CurrentPlayerCar.Score;
        var victoryScore = (int)_worldManager.LevelVictoryScore;

        // Float division gives the fraction of the victory score reached; for example, score 30 of
        // 120 gives 0.25.
        var value = (float) score/ victoryScore;
        levelProgress.fillAmount = value ;
    }
}

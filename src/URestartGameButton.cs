/*
 * Restart button that shows a victory sprite after a finished level and restarts the scene.
 * ForceGameLaunch is true only after a finished level; UIManager.Start reads this flag to decide
 * whether to show the main menu.
 */
using PrireRel.GameManagement;
using UnityEngine;
using UnityEngine.UI;

public class URestartGameButton : UBaseButton {
    public Image image;
    public Sprite victorySprite;
    public UResultsRoot _resultsRoot;

    void OnEnable()
    {
        if (WorldManager.GetInstance.IsLevelFinished) image.sprite = victorySprite;
    }

    protected override void OnClickActionLogic()
    {
        if (WorldManager.GetInstance.IsLevelFinished)
        {
            GameSceneParams.GetInstance.ForceGameLaunch = true;
        }
        else
        {
            GameSceneParams.GetInstance.ForceGameLaunch = false;
        }

        WorldManager.GetInstance.RestartScene();
    }

    protected override void UpdateVisualsActionLogic()
    {
    }
}

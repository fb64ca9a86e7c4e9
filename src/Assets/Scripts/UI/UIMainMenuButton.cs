/*
 * Clicking logs an error, clears ForceGameLaunch in the scene params, then restarts the scene.
 */
using UnityEngine;

public class UIMainMenuButton : UBaseButton
{
    protected override void OnClickActionLogic()
    {
        Debug.LogError("Not supported!");
        WorldManager.GetInstance.GetGameSceneParams.ForceGameLaunch = false;
        WorldManager.GetInstance.RestartScene();
    }
    protected override void UpdateVisualsActionLogic()
    {
    }
}

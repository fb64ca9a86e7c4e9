using UnityEngine;

/// <summary>
/// This should be placed on the RestartButton
/// </summary>
public class UIRestartButton : MonoBehaviour
{
    /// <summary>
    /// Restarts without changing GameSceneParams.ForceGameLaunch.
    /// </summary>
    public void Restart()
    {
        WorldManager.GetInstance.RestartScene();
    }
}

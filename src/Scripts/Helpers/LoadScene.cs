/*
 * Loads sceneName in Start; in the default single mode this unloads the current scenes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadScene : MonoBehaviour
{
    #region Public Vars

    public string sceneName = "GameScene";

    #endregion

    #region UnityMethods

    void Start ()
    {
        SceneManager.LoadScene(sceneName);
    }

    #endregion
}

/*
 * Boot coroutine that keeps its object alive across loads, shows the logo, waits a frame and then
 * loads the configured scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using PrireRel.GameManagement;

public class GameLoader : MonoBehaviour
{
    public GameObject LogoForAndroid;

    public string sceneName = "_GDPRScene";

    // Start is called before the first frame update
    IEnumerator Start()
    {
        DontDestroyOnLoad(gameObject);

        LogoForAndroid.SetActive(true);

        yield return new WaitForSeconds(0);
        SceneManager.LoadScene(sceneName);

        // LoadScene completes on the next frame, so waiting once more lets the load finish before
        // the time is logged.
        yield return new WaitForSeconds(0);

        float endedTime = Time.realtimeSinceStartup;
        Debug.Log("Game loaded time = " + endedTime + " seconds");
    }
}

/*
 * Once the game launches, shows exactly one of two score displays: the endless one in endless
 * mode, the level one otherwise.
 */
using UnityEngine;

public class UScoreChecker : MonoBehaviour
{
    public GameObject endlessScoreRoot;
    public GameObject levelScoreRoot;

    private WorldManager _worldManager;

    private void Start()
    {
        _worldManager = UnitySingleton<WorldManager>.GetInstance;
        _worldManager.FireOnGameLaunched(SetupScoreChecker);
    }

    private void SetupScoreChecker()
    {
        endlessScoreRoot.SetActive(_worldManager.IsEndlessGame);
        levelScoreRoot.SetActive(!_worldManager.IsEndlessGame);
    }
}

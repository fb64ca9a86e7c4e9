/*
 * Shows the player car's lives count as "Lives = N" once, from Start, or clears the text if the
 * game has not launched. The update is queued through Loom.QueueOnMainThread.
 */
using UnityEngine;

public class UPlayerLivesCount : MonoBehaviour
{
    public UnityEngine.UI.Text text;

    private PlayerCar _playerCar;

    private void Start()
    {
        _playerCar = PlayerCar.GetInstance;

        DisplayActualLivesCount();
    }

    private void DisplayActualLivesCount()
    {
        Loom.QueueOnMainThread(() =>
        {
            var worldManager = UnitySingleton<WorldManager>.GetInstance;
            if (worldManager.IsGameLaunched)
            {
                text.text = "Lives = " + _playerCar.LivesCount;
            }
            else
            {
                text.text = null;
            }
        });
    }
}

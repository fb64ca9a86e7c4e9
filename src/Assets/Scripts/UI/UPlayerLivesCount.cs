using UnityEngine;

public class UPlayerLivesCount : MonoBehaviour
{
    public UnityEngine.UI.Text text;

    private PlayerCar c;

    private void Start()
    {
        c = PlayerCar.GetInstance;

        DisplayActualLivesCount();
    }

    private void DisplayActualLivesCount()
    {
        Loom.QueueOnMainThread(() =>
        {
            var worldManager = UnitySingleton<WorldManager>.GetInstance;
            var isGameLaunched = worldManager.IsGameLaunched;
            if (isGameLaunched)
            {
                text.text = "Lives = " + c.LivesCount;
            }
            else
            {
                text.text = null;
            }
        });
    }
}

using UnityEngine;

public class UPlayerBenzin : MonoBehaviour
{
    public UnityEngine.UI.Text text;

    private PlayerCar c;

    private void Start()
    {
        c = PlayerCar.GetInstance;

        DisplayActualLivesCount();
    }

    private void FixedUpdate()
    {
        DisplayActualLivesCount();
    }

    private void DisplayActualLivesCount()
    {
        text.text = c.Benzin + "";
    }
}

/*
 * At Awake, turns on the TV or the normal set of UI objects and turns off the other, based on
 * GameConfig.isTVGame.
 */
using UnityEngine;

public class UPlatformDependentSetuper : MonoBehaviour
{
    public GameObject[] normalUI;
    public GameObject[] tvUI;

    public bool IsTV
    {
        get { return UnitySingleton<GameConfig>.GetInstance.isTVGame; }
    }

    private void Awake()
    {
        if (IsTV)
        {
            Setup(tvUI, normalUI);
        }
        else
        {
            Setup(normalUI, tvUI);
        }
    }

    private void Setup(GameObject[] toActivate, GameObject[] toDeactivate)
    {
        // Null entries are skipped. Activation runs before deactivation, so an object listed in
        // both arrays ends up inactive.
        foreach (var o in toActivate)
        {
            if (o)
            {
                o.SetActive(true);
            }
        }

        foreach (var o in toDeactivate)
        {
            if (o)
            {
                o.SetActive(false);
            }
        }
    }
}

/*
 * Hides the assigned restore-purchases button as soon as this component starts.
 */
using UnityEngine;

public class UHideRestorePurchases : MonoBehaviour
{
    public GameObject restorePurchasesButton;
    private void Start() 
    {
        restorePurchasesButton.SetActive(false);
    }
}

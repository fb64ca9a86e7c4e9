/*
 * Registers the IAPButton on this object with the purchaser as the remove-ads button at start.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class URemoveAds : MonoBehaviour {

    public UPurchaser purchaser;

    void Start()
    {
        purchaser.RegisterRemoveAdsButton(GetComponent<IAPButton>());
    }

}

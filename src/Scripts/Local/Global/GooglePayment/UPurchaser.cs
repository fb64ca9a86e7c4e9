/*
 * Connects in-app purchase buttons to a wait overlay and to their rewards. A click shows the
 * loader once the store is initialized, and the completion or failure callbacks hide it again. A
 * coin purchase is mapped from its store-specific id to a fixed coin amount for the UI manager,
 * and a remove-ads purchase sets the account flag. Restores run from the restore button and from a
 * half-second repeating check that acts once the store is initialized; this re-fetches every known
 * product and replays remove-ads for any product that has a receipt.
 */
using System.Collections.Generic;
using PrireRel.Account;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Events;
using UnityEngine.Purchasing.Security;
using UnityEngine.UI;

public class UPurchaser : MonoBehaviour
{
    public UPurchaseLoader UPurchaseLoader;
    public IAPButton[] coinButtons;
    UIManager _uiManager;
    public IAPButton removeAdsDefault;
    private IAPButton _removeAdsButton;
    public Button restorePurchasesButton;
    IAPButton.IAPButtonStoreManager _storeManager;
    bool restorePurchasesCalled;
    /// <summary>
    /// Caps the automatic restores. checks is incremented after each attempt and the repeating
    /// check cancels once checks exceeds maxCheck, so with the default of 20 it stops after the
    /// 21st attempt.
    /// </summary>
    int maxCheck = 20;
    int checks;

    public IAPButton coins1Button;
    public IAPButton coins2Button;
    public IAPButton coins3Button;

    void Start()
    {
        Debug.Log("U purchaser started");

        _uiManager = PrefabSingleton<UIManager>.GetInstance;

        _storeManager = IAPButton.IAPButtonStoreManager.Instance;

        Debug.Log("Store manager = " + _storeManager);
        
        for (int i = 0; i < coinButtons.Length; i++)
        {
            IAPButton button = coinButtons[i];
            if (!button) continue;

            // The plain Button click shows the loader, and the IAPButton completion or failure
            // events hide it again.
            button.GetComponent<Button>().onClick.AddListener(OnPurchaseProcessingStarted);
            button.onPurchaseComplete.AddListener(OnCoinsPurchased);
            button.onPurchaseFailed.AddListener(OnPurchaseFailed);
        }

        restorePurchasesButton.onClick.AddListener(OnPurchaseProcessingStarted); 
        restorePurchasesButton.onClick.AddListener(OnRestorePurchaseButtonClick);

        RegisterRemoveAdsButton(removeAdsDefault);

        // Polls every 0.5 seconds after a first 0.5-second delay. The string must match the method
        // name exactly, as it must in each CancelInvoke call.
        InvokeRepeating("CheckRestorePurchases", 0.5f, 0.5f);
    }

    void CheckRestorePurchases()
    {
        // Nothing happens until the store manager reports that it is initialized, so early polls
        // pass without effect and without counting toward maxCheck.
        if (!restorePurchasesCalled && _storeManager.Inited)
        {
            Debug.Log("Android automatic restore purchases");
            OnRestorePurchaseButtonClick();
            checks++;
            if (checks > maxCheck) CancelInvoke("CheckRestorePurchases");
        }
    }

    /// <summary>
    /// Replaces the remembered remove-ads button, whose productId RestorePurchases compares
    /// against. Listeners that were added to a previously registered button stay attached.
    /// </summary>
    public void RegisterRemoveAdsButton(IAPButton removeAdsButton)
    {
        _removeAdsButton = removeAdsButton;

        _removeAdsButton.GetComponent<Button>().onClick.AddListener(OnPurchaseProcessingStarted);
        _removeAdsButton.onPurchaseComplete.AddListener(OnRemovedAdsPurchased);
        _removeAdsButton.onPurchaseFailed.AddListener(OnPurchaseFailed);
    }

    public void OnPurchaseProcessingStarted()
    {
        if (!IAPButton.IAPButtonStoreManager.Instance.Inited) return;

        UPurchaseLoader.Display();
    }

    public void OnCoinsPurchased(Product product)
    {
        UPurchaseLoader.Hide();

        // The store-specific id is compared with the button's product id or with two hard-coded
        // spellings that differ only in capitalization; for example, an id matching coins2Button
        // gives 600 coins. An unknown id logs an error and still passes 0 to DisplayReceiveCoins.
        string id = product.definition.storeSpecificId;

        int amount = 0;

        if (id == coins1Button.productId || id == "com.sylenix.cops.coins1" || id == "com.sylenix.cops.Coins1")
        {
            amount = 100;
        }
        else if (id == coins2Button.productId || id == "com.sylenix.cops.coins2" || id == "com.sylenix.cops.Coins2")
        {
            amount = 600;
        }
        else if (id == coins3Button.productId || id == "com.sylenix.cops.coins3" || id == "com.sylenix.cops.Coins3")
        {
            amount = 1500;
        }
        else
        {
            Debug.LogError("Wrong product id!!! " + id);
        }

        _uiManager.DisplayReceiveCoins(amount);
    }

    public void OnRemovedAdsPurchased(Product product)
    {        
        Debug.Log("Remove ads purchased!");
        // Reached both by a fresh purchase and by RestorePurchases for a product that has a
        // receipt.
        PlayerAccount.GetOrCreateInstance.AdsRemoved.Value = true;
        UPurchaseLoader.Hide();
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        Debug.Log("Purchase failed " + reason);
        UPurchaseLoader.Hide();
    }

    public void OnRestorePurchaseButtonClick()
    {
        // Invoke with zero delay defers the restore instead of running it inside the caller, such
        // as the button click handler.
        Invoke("RestorePurchases_Method",0f);
    }

    void RestorePurchases_Method()
    {
        // Exceptions raised anywhere in the restore path are logged instead of propagating.
        try
        {
            Debug.Log("Started restore purchases");
            var apple = IAPButton.IAPButtonStoreManager.Instance.ExtensionProvider;

            if (apple != null)
            {
                Debug.Log("Extension provider achieved");
                var appleExtensions = apple.GetExtension<IAppleExtensions>();
                // When an Apple extension exists, the work continues in the asynchronous
                // RestoreTransactions callback. Otherwise the products are re-checked directly and
                // the loader is hidden at once. With no extension provider at all, only a log is
                // written.
                if (appleExtensions != null)
                {
                    appleExtensions.RestoreTransactions(AppleRestoreTransactions);
                }
                else
                {
                    RestorePuchases();
                    UPurchaseLoader.Hide();
                }
            }
            else
            {
                Debug.Log("No extension provider");
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError(e.ToString());
        }
    }

    void AppleRestoreTransactions(bool result) {
        Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
        if (result) 
        {
            RestorePuchases();
        }

        Debug.Log("Hide purchase loader");
        UPurchaseLoader.Hide();
    }

    void RestorePuchases()
    {
        Debug.Log("Try restore purchases");

        // Collects the definition of every product the controller knows. The set is passed to
        // FetchAdditionalProducts, and on success its products are checked for receipts.
        var productInfo = new HashSet<ProductDefinition>();

        foreach (Product iapProduct in _storeManager.StoreController.products.all)
        {
            productInfo.Add(iapProduct.definition);
        }

        _storeManager.StoreController.FetchAdditionalProducts(productInfo, delegate
        {
            Debug.Log("Restore purchases: fetch additional products");
            RestorePurchases(productInfo);

        }, delegate (InitializationFailureReason r)
        {
            // On fetch failure only the reason is logged, and no product is checked.
            Debug.Log(r.ToString());
        });
    }

    void RestorePurchases(HashSet<ProductDefinition> productInfo)
    {
        foreach (ProductDefinition productDef in productInfo)
        {
            // Each definition is looked up again by id so that the product's current hasReceipt
            // value is read.
            Product product = _storeManager.StoreController.products.WithID(productDef.id);

            Debug.Log("Check restore purchases for " + product.definition.id);

            if (product != null && product.hasReceipt)
            {
                string productId = product.definition.id;

                Debug.Log("Has receipt for product " + productId);

                // Only the remove-ads product is restored, and coin products with receipts are
                // skipped. A match also stops the repeating automatic check.
                if (productId == _removeAdsButton.productId || productId == "com.sylenix.cops.RemoveAds" || productId == "com.sylenix.cops.removeads")
                {
                    Debug.Log ("Purchase restored " + product.definition.id);
                    OnRemovedAdsPurchased (product);
                    CancelInvoke("CheckRestorePurchases");
                }
            }
        }
    }
}

// Stand-in for Unity IAP's store interfaces and failure reasons.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ExistingPurchasePending,
        ProductUnavailable,
        SignatureInvalid,
        UserCancelled,
        PaymentDeclined,
        DuplicateTransaction,
        Unknown,
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown,
    }

    /// <summary>
    /// Unity IAP's controller also has InitiatePurchase and ConfirmPendingPurchase, which this
    /// interface lacks.
    /// </summary>
    public interface IStoreController
    {
        ProductCollection products { get; }

        void FetchAdditionalProducts(HashSet<ProductDefinition> additionalProducts, Action successCallback, Action<InitializationFailureReason> failCallback);
    }

    public interface IStoreExtension
    {
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }
}

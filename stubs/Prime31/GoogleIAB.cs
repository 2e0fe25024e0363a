// Stand-in for Prime31's Google In-App Billing plugin (GoogleIAB, GoogleIABManager, GooglePurchase,
// GoogleSkuInfo). No Play store here: billing is reported supported, the inventory holds nothing
// (no purchases, no sku details), every purchase fails as cancelled by the user and nothing is
// ever credited or consumed.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GooglePurchase
{
    public enum GooglePurchaseState { Purchased, Canceled, Refunded }
    public string orderId, productId, originalJson, signature;
    public GooglePurchaseState purchaseState;
    public override string ToString() => "<GooglePurchase> productId: " + productId + ", orderId: " + orderId + ", state: " + purchaseState;
}

public class GoogleSkuInfo
{
    public string productId, price, priceCurrencyCode;
    public override string ToString() => "<GoogleSkuInfo> productId: " + productId + ", price: " + priceCurrencyCode + " " + price;
}

public static class GoogleIABManager
{
    public static event Action billingSupportedEvent;
    public static event Action<string> billingNotSupportedEvent;
    public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
    public static event Action<string> queryInventoryFailedEvent;
    public static event Action<GooglePurchase> purchaseSucceededEvent;
    public static event Action<string> purchaseFailedEvent;
    public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
    public static event Action<string> consumePurchaseFailedEvent;

    internal static void BillingSupported() => billingSupportedEvent?.Invoke();
    internal static void InventorySucceeded() => queryInventorySucceededEvent?.Invoke(new List<GooglePurchase>(), new List<GoogleSkuInfo>());
    internal static void PurchaseFailed(string error) => purchaseFailedEvent?.Invoke(error);
    internal static void ConsumeFailed(string error) => consumePurchaseFailedEvent?.Invoke(error);
}

public static class GoogleIAB
{
    static bool logging;

    static void Log(string s) { if (logging) Debug.Log("GoogleIAB (stand-in): " + s); }

    public static void enableLogging(bool shouldEnable) => logging = shouldEnable;

    public static void init(string publicKey)
    {
        Log("init");
        GoogleIABManager.BillingSupported();
    }

    public static void unbindService() => Log("unbindService");

    /// <summary>Nothing is owned and no store details exist: success with two empty lists.</summary>
    public static void queryInventory(string[] skus)
    {
        Log("queryInventory " + string.Join(",", skus ?? new string[0]));
        GoogleIABManager.InventorySucceeded();
    }

    /// <summary>No store here: the purchase fails as cancelled by the user.</summary>
    public static void purchaseProduct(string sku, string developerPayload = "")
    {
        Log("purchaseProduct " + sku + ": cancelled");
        GoogleIABManager.PurchaseFailed("User canceled. (response: -1005:User cancelled)");
    }

    /// <summary>Nothing was ever bought, so there is nothing to consume.</summary>
    public static void consumeProduct(string sku)
    {
        Log("consumeProduct " + sku + ": not owned");
        GoogleIABManager.ConsumeFailed("Item not owned. (response: 8:Item not owned)");
    }
}

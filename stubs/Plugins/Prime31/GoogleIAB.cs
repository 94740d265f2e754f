// Stand-in for the Prime31 Google In-App Billing v3 plugin (GoogleIAB, GoogleIABManager, GooglePurchase, GoogleSkuInfo): billing answers unpaid; only a test hook can make a purchase succeed.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class GoogleIAB
{
    /// <summary>TEST ONLY. False by default and never set by the game or any start option: a test sets
    /// it to make purchaseProduct succeed (awaiting-verification event, then purchaseSucceededEvent).</summary>
    public static bool testPurchaseSucceeds = false;

    /// <summary>Response code given with purchaseFailedEvent (1 = BILLING_RESPONSE_RESULT_USER_CANCELED).</summary>
    const int UnpaidResponseCode = 1;

    /// <summary>The products the store lists when asked without ids: the game server stand-in's gold products.</summary>
    static readonly string[] catalogue = { "gold_100", "gold_550" };

    static int orderNumber;
    /// <summary>Purchases made and not consumed yet (only a test's purchase can be one), for this service's life.</summary>
    static readonly List<GooglePurchase> owned = new List<GooglePurchase>();

    public static void init(string publicKey)
    {
        owned.Clear();
        EngineHost.Post(() => GoogleIABManager.Raise.billingSupported());
    }
    public static void setAutoVerifySignatures(bool shouldVerify) { }
    public static void unbindService() { }

    /// <summary>Answers on the next frame with the owned purchases and one GoogleSkuInfo per requested sku (the catalogue when none).</summary>
    public static void queryInventory(string[] skus)
    {
        var infos = new List<GoogleSkuInfo>();
        foreach (var sku in skus == null || skus.Length == 0 ? catalogue : skus)
            infos.Add(new GoogleSkuInfo { productId = sku, title = sku, description = sku, price = "$0.99", priceCurrencyCode = "USD", priceAmountMicros = 990000 });
        var purchases = new List<GooglePurchase>(owned);
        EngineHost.Post(() => GoogleIABManager.Raise.queryInventorySucceeded(purchases, infos));
    }

    /// <summary>Unpaid: purchaseFailedEvent on the next frame, unless a test set testPurchaseSucceeds.</summary>
    public static void purchaseProduct(string sku, string developerPayload)
    {
        if (!testPurchaseSucceeds)
        {
            EngineHost.Post(() => GoogleIABManager.Raise.purchaseFailed("Purchase not made: billing stand-in (unpaid)", UnpaidResponseCode));
            return;
        }
        int n = ++orderNumber;
        string orderId = "TEST." + n.ToString("D4");
        var p = new GooglePurchase { productId = sku, purchaseState = GooglePurchase.GooglePurchaseState.Purchased, signature = "TEST-SIGNATURE-" + orderId };
        p.originalJson = MiniJSON.Json.Serialize(new Dictionary<string, object>
        {
            { "orderId", orderId }, { "packageName", "test.package" }, { "productId", sku }, { "purchaseTime", 1420070400000L + n * 1000L },
            { "purchaseState", 0 }, { "developerPayload", developerPayload ?? "" }, { "purchaseToken", "test-token-" + orderId },
        });
        owned.Add(p);
        EngineHost.Post(() =>
        {
            GoogleIABManager.Raise.purchaseCompleteAwaitingVerification(p.originalJson, p.signature);
            GoogleIABManager.Raise.purchaseSucceeded(p);
        });
    }

    /// <summary>On the next frame: consumePurchaseSucceededEvent for an owned purchase of sku, else consumePurchaseFailedEvent.</summary>
    public static void consumeProduct(string sku)
    {
        var p = owned.Find(x => x.productId == sku);
        if (p == null)
        {
            EngineHost.Post(() => GoogleIABManager.Raise.consumePurchaseFailed("Item not owned: " + sku));
            return;
        }
        owned.Remove(p);
        EngineHost.Post(() => GoogleIABManager.Raise.consumePurchaseSucceeded(p));
    }
}

/// <summary>Events the billing plugin raises on the main thread.</summary>
public static class GoogleIABManager
{
    public static event Action billingSupportedEvent;
    public static event Action<string> billingNotSupportedEvent;
    public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
    public static event Action<string> queryInventoryFailedEvent;
    public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
    public static event Action<GooglePurchase> purchaseSucceededEvent;
    public static event Action<string, int> purchaseFailedEvent;
    public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
    public static event Action<string> consumePurchaseFailedEvent;

    internal static class Raise
    {
        public static void billingSupported() { billingSupportedEvent?.Invoke(); }
        public static void queryInventorySucceeded(List<GooglePurchase> p, List<GoogleSkuInfo> s) { queryInventorySucceededEvent?.Invoke(p, s); }
        public static void purchaseCompleteAwaitingVerification(string data, string sig) { purchaseCompleteAwaitingVerificationEvent?.Invoke(data, sig); }
        public static void purchaseSucceeded(GooglePurchase p) { purchaseSucceededEvent?.Invoke(p); }
        public static void purchaseFailed(string m, int code) { purchaseFailedEvent?.Invoke(m, code); }
        public static void consumePurchaseSucceeded(GooglePurchase p) { consumePurchaseSucceededEvent?.Invoke(p); }
        public static void consumePurchaseFailed(string m) { consumePurchaseFailedEvent?.Invoke(m); }
    }
}

public class GooglePurchase
{
    public enum GooglePurchaseState { Purchased }

    public string productId { get; set; }
    public GooglePurchaseState purchaseState { get; set; }
    public string signature { get; set; }
    public string originalJson { get; set; }

    public override string ToString() { return "<GooglePurchase> productId: " + productId + ", state: " + purchaseState; }
}

public class GoogleSkuInfo
{
    public string title { get; set; }
    public string price { get; set; }
    public string description { get; set; }
    public string productId { get; set; }
    public string priceCurrencyCode { get; set; }
    public long priceAmountMicros { get; set; }

    public override string ToString() { return "<GoogleSkuInfo> productId: " + productId + ", price: " + price; }
}

// Stand-in for the Google in-app billing Android plug-in: billing is supported, the inventory holds the asked ids,
// a purchase is unpaid (it fails) unless a test has called GoogleIAB.SetNextPurchasePaidForTest(); only what was bought
// can be consumed. Events are raised synchronously, inside the call that causes them.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GooglePurchase
{
	public string productId;
	public string orderId;
	public string developerPayload;

	public override string ToString()
	{
		return "<GooglePurchase> productId: " + productId + ", orderId: " + orderId + ", developerPayload: " + developerPayload;
	}
}

public class GoogleSkuInfo
{
	public string productId;

	public override string ToString()
	{
		return "<GoogleSkuInfo> productId: " + productId;
	}
}

public static class GoogleIABManager
{
	public static event Action billingSupportedEvent;
#pragma warning disable 0067 // never raised here: billing is always supported and purchases need no verification
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
#pragma warning restore 0067
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;

	internal static void BillingSupported() { if (billingSupportedEvent != null) billingSupportedEvent(); }
	internal static void QueryInventorySucceeded(List<GooglePurchase> p, List<GoogleSkuInfo> s) { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(p, s); }
	internal static void QueryInventoryFailed(string e) { if (queryInventoryFailedEvent != null) queryInventoryFailedEvent(e); }
	internal static void PurchaseSucceeded(GooglePurchase p) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(p); }
	internal static void PurchaseFailed(string e) { if (purchaseFailedEvent != null) purchaseFailedEvent(e); }
	internal static void ConsumeSucceeded(GooglePurchase p) { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(p); }
	internal static void ConsumeFailed(string e) { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(e); }
}

public static class GoogleIAB
{
	static bool initialised;
	static bool nextPurchasePaid;
	static int orderCount;
	static readonly List<GooglePurchase> owned = new List<GooglePurchase>();

	// Test-only: makes the next purchaseProduct call paid. Nothing in the game, the example or the settings calls it.
	public static void SetNextPurchasePaidForTest()
	{
		nextPurchasePaid = true;
	}

	// Test-only: forgets the billing set-up, the owned products and a pending paid purchase.
	public static void ResetForTest()
	{
		initialised = false;
		nextPurchasePaid = false;
		owned.Clear();
	}

	public static void init(string publicKey)
	{
		initialised = true;
		Debug.Log("GoogleIAB: init, billing supported");
		GoogleIABManager.BillingSupported();
	}

	public static void queryInventory(string[] skus)
	{
		if (!initialised)
		{
			GoogleIABManager.QueryInventoryFailed("billing is not set up (init was not called)");
			return;
		}
		List<GoogleSkuInfo> infos = new List<GoogleSkuInfo>();
		foreach (string sku in skus)
		{
			infos.Add(new GoogleSkuInfo { productId = sku });
		}
		Debug.Log("GoogleIAB: inventory of " + skus.Length + " products, " + owned.Count + " owned");
		GoogleIABManager.QueryInventorySucceeded(new List<GooglePurchase>(owned), infos);
	}

	public static void purchaseProduct(string sku, string developerPayload = "")
	{
		bool paid = nextPurchasePaid;
		nextPurchasePaid = false;
		if (!initialised)
		{
			GoogleIABManager.PurchaseFailed("billing is not set up (init was not called)");
			return;
		}
		if (!paid)
		{
			Debug.Log("GoogleIAB: purchase of " + sku + " not paid");
			GoogleIABManager.PurchaseFailed("Purchase of " + sku + " was not paid");
			return;
		}
		GooglePurchase purchase = new GooglePurchase { productId = sku, orderId = "stand-in-order-" + (++orderCount), developerPayload = developerPayload };
		owned.Add(purchase);
		Debug.Log("GoogleIAB: purchase of " + sku + " paid");
		GoogleIABManager.PurchaseSucceeded(purchase);
	}

	public static void consumeProduct(string sku)
	{
		GooglePurchase purchase = owned.Find(p => p.productId == sku);
		if (purchase == null)
		{
			GoogleIABManager.ConsumeFailed("Product " + sku + " is not owned");
			return;
		}
		owned.Remove(purchase);
		Debug.Log("GoogleIAB: " + sku + " consumed");
		GoogleIABManager.ConsumeSucceeded(purchase);
	}
}

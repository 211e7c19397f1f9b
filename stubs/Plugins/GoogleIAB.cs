// Stand-in for the Google in-app billing Android plug-in: billing is supported, the inventory holds the asked ids,
// a purchase is unpaid (it fails) unless a test has called GoogleIAB.SetNextPurchasePaidForTest(); only what was bought
// can be consumed. Events are raised synchronously, inside the call that causes them.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GooglePurchase
{
	public string productId;

	public override string ToString()
	{
		return "<GooglePurchase> productId: " + productId;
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
#pragma warning disable 0067 // never raised here: billing is always supported, the inventory always answered and purchases need no verification
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
#pragma warning restore 0067
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;

	internal static void BillingSupported()
	{
		if(billingSupportedEvent != null)
			billingSupportedEvent();
	}

	internal static void QueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		if(queryInventorySucceededEvent != null)
			queryInventorySucceededEvent(purchases, skus);
	}

	internal static void PurchaseSucceeded(GooglePurchase purchase)
	{
		if(purchaseSucceededEvent != null)
			purchaseSucceededEvent(purchase);
	}

	internal static void PurchaseFailed(string error)
	{
		if(purchaseFailedEvent != null)
			purchaseFailedEvent(error);
	}

	internal static void ConsumeSucceeded(GooglePurchase purchase)
	{
		if(consumePurchaseSucceededEvent != null)
			consumePurchaseSucceededEvent(purchase);
	}

	internal static void ConsumeFailed(string error)
	{
		if(consumePurchaseFailedEvent != null)
			consumePurchaseFailedEvent(error);
	}
}

public static class GoogleIAB
{
	static bool nextPurchasePaid;
	static readonly List<GooglePurchase> owned = new List<GooglePurchase>();

	// Test-only: makes the next purchaseProduct call paid. Nothing in the game, the example or the settings calls it.
	public static void SetNextPurchasePaidForTest()
	{
		nextPurchasePaid = true;
	}

	// Test-only: forgets the owned products and a pending paid purchase.
	public static void ResetForTest()
	{
		nextPurchasePaid = false;
		owned.Clear();
	}

	/// <summary>
	/// The key is ignored here, whereas the real plug-in passes it to Google Play billing to check
	/// purchase signatures.
	/// </summary>
	public static void init(string publicKey)
	{
		Debug.Log("GoogleIAB: init, billing supported");
		GoogleIABManager.BillingSupported();
	}

	public static void queryInventory(string[] skus)
	{
		List<GoogleSkuInfo> infos = new List<GoogleSkuInfo>();
		// Every asked id becomes a product carrying only its id, even one the store does not sell;
		// Google Play returns details, such as title and price, only for products that exist.
		foreach(string sku in skus)
			infos.Add(new GoogleSkuInfo { productId = sku });
		Debug.Log("GoogleIAB: inventory of " + skus.Length + " products, " + owned.Count + " owned");
		GoogleIABManager.QueryInventorySucceeded(new List<GooglePurchase>(owned), infos);
	}

	public static void purchaseProduct(string sku)
	{
		if(!nextPurchasePaid)
		{
			Debug.Log("GoogleIAB: purchase of " + sku + " not paid");
			GoogleIABManager.PurchaseFailed("Purchase of " + sku + " was not paid");
			return;
		}
		nextPurchasePaid = false;
		GooglePurchase purchase = new GooglePurchase { productId = sku };
		owned.Add(purchase);
		Debug.Log("GoogleIAB: purchase of " + sku + " paid");
		GoogleIABManager.PurchaseSucceeded(purchase);
	}

	public static void consumeProduct(string sku)
	{
		GooglePurchase purchase = owned.Find(p => p.productId == sku);
		if(purchase == null)
		{
			GoogleIABManager.ConsumeFailed("Product " + sku + " is not owned");
			return;
		}
		owned.Remove(purchase);
		Debug.Log("GoogleIAB: " + sku + " consumed");
		GoogleIABManager.ConsumeSucceeded(purchase);
	}
}

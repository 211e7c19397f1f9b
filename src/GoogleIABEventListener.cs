/*
 * Handles Google Play billing callbacks, subscribing to GoogleIABManager events while enabled and
 * unsubscribing when disabled. When billing is supported it asks InAppPurchase to query inventory,
 * and a successful query marks the user as allowed to purchase. A completed purchase of a known
 * product id is consumed, and only the consume callback grants the reward, saves game data and
 * reports SUCCESS through InAppPurchase.inAppStatus. Failures only log, except a failed purchase,
 * which sets the status to FAILED.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// listens to the various In App Billing events and forwards them along
/// </summary>
public class GoogleIABEventListener : MonoBehaviour
{
	private static Dictionary<string,int> counter_1;
	private static Dictionary<string,int> counter_2;
	
	void OnEnable()
	{
		// Listen to all events for illustration purposes
		GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
	}
	
	
	/// <summary>
	/// The events are static, so without removal they would keep calling into a disabled or
	/// destroyed listener.
	/// </summary>
	void OnDisable()
	{
		// Remove all event handlers
		GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
	}
	void billingSupportedEvent()
	{

		InAppPurchase.GetInstance ().QueryInventory ();
		Debug.Log( "billingSupportedEvent" );
	}
	
	
	void billingNotSupportedEvent( string error )
	{
		Debug.Log( "billingNotSupportedEvent: " + error );
	}
	
	
	void queryInventorySucceededEvent( List<GooglePurchase> purchases, List<GoogleSkuInfo> skus )
	{
		GameManager.GetInstance ().IsUserAllowedToPurchase = true;
		Debug.Log ("queryInventorySucceededEvent");
		Prime31.Utils.logObject(purchases);
		Prime31.Utils.logObject(skus);
	}
	
	
	void queryInventoryFailedEvent( string error )
	{
		Debug.Log ("queryInventoryFailedEvent: " + error);
	}
	
	
	void purchaseCompleteAwaitingVerificationEvent( string purchaseData, string signature )
	{
		Debug.Log( "purchaseCompleteAwaitingVerificationEvent. purchaseData: " + purchaseData + ", signature: " + signature );
	}
	
	
	void purchaseSucceededEvent( GooglePurchase purchase )
	{
		// Each product handled here is consumed right after purchase so it can be bought again; an
		// unknown id is neither consumed nor rewarded.
		switch (purchase.productId) {
		case "cp":

			GoogleIAB.consumeProduct ("cp");
			break;
		case "cp1":

			GoogleIAB.consumeProduct ("cp1");
			break;
		case "cp2":

			GoogleIAB.consumeProduct ("cp2");
			break;
		case "cp3":

			GoogleIAB.consumeProduct ("cp3");
			break;
		case "ra":

			GoogleIAB.consumeProduct ("ra");
			break;
		default:
			break;
		}
		Debug.Log ("purchaseSucceededEvent: " + purchase);
	}
	
	
	void purchaseFailedEvent( string error )
	{
		// Lets code that polls inAppStatus react; nothing is consumed or rewarded.
		InAppPurchase.GetInstance ().inAppStatus = InAppPurchase.InAppStatus.FAILED;
		Debug.Log( "purchaseFailedEvent: " + error );
	}
	
	
	void consumePurchaseSucceededEvent( GooglePurchase purchase )
	{
		// cp to cp3 add 5000, 12000, 19000 and 26000 money, and ra removes ads; any other id
		// grants nothing but still saves and reports SUCCESS.
		switch (purchase.productId) {
		case "cp":
			PlayerManager.GetInstance ().AddMoney (5000);
			break;
		case "cp1":
			PlayerManager.GetInstance ().AddMoney (12000);
			break;
		case "cp2":
			PlayerManager.GetInstance ().AddMoney (19000);
			break;
		case "cp3":
			PlayerManager.GetInstance ().AddMoney (26000);
			break;
		case "ra":

			GameManager.GetInstance ().RemoveAds ();
			break;
		}


		// Saves after the reward is applied, then sets the status.
		GameManager.GetInstance ().SaveGameData ();
		InAppPurchase.GetInstance ().inAppStatus = InAppPurchase.InAppStatus.SUCCESS;

		Debug.Log ("consumePurchaseSucceededEvent: " + purchase);
	}
	
	
	void consumePurchaseFailedEvent( string error )
	{
		Debug.Log( "consumePurchaseFailedEvent: " + error );
	}

}

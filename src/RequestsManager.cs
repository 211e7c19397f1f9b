/*
 * A persistent singleton that holds received gift requests and forwards check, send and accept
 * calls to WebLogin.fbLogin. The Instance getter creates a host GameObject on first use, and its
 * Awake registers it; any later copy destroys itself.
 */
using UnityEngine;
using System.Collections.Generic;


public class RequestsManager : MonoBehaviour {
	
	private static RequestsManager _instance = null;
	public static RequestsManager Instance {
		get {
			if(_instance==null) {
				// The new GameObject's component runs Awake at once and sets _instance before the
				// return. The Instantiate clone then finds _instance set and destroys itself.
				Instantiate(new GameObject(typeof(RequestsManager).ToString(),typeof(RequestsManager)));
			}
			return _instance;
		}
	}
	
	private void Awake() {
		if (_instance == null) {
			_instance = this;
			DontDestroyOnLoad(this.gameObject);
		} else {
			DestroyImmediate(this.gameObject);
		}
	}
		
	public static void DestroyInstance() {
		// Clearing the reference lets the next Instance access build a fresh host.
		Destroy(_instance.gameObject);
		_instance = null;
	}
	
	public List<FacebookUtils.GiftRequest> giftList = new List<FacebookUtils.GiftRequest>();
	

	public void CheckPendingRequests () {
		if(WebLogin.fbLogin.loggedIn)
			WebLogin.fbLogin.GetPendingRequests();
	}
	
	public void AcceptGift (int giftListIndex) {
		// Throws for an index outside giftList; an accepted gift leaves the list, so it pays once.
		FacebookUtils.GiftRequest gift = giftList[giftListIndex];
		giftList.RemoveAt(giftListIndex);
		switch (gift.giftType) {
		case FacebookUtils.GiftType.Coins:
			// Fixed reward per gift type, saved. Unlisted types grant nothing.
			PlayerManager.GetInstance().AddMoney(50);
			break;
		case FacebookUtils.GiftType.Dynamite:
			WeaponManager.GetInstance().AddDynamite(3);
			break;
		case FacebookUtils.GiftType.RifleAmmo:
			WeaponManager.GetInstance().AddAmmunition(WeaponManager.GetInstance().rifle, 20);
			break;
		case FacebookUtils.GiftType.ShotgunAmmo:
			WeaponManager.GetInstance().AddAmmunition(WeaponManager.GetInstance().shotgun, 50);
			break;
		case FacebookUtils.GiftType.SMGAmmo:
			WeaponManager.GetInstance().AddAmmunition(WeaponManager.GetInstance().subMachineGun, 300);
			break;
		}
		// The request is acknowledged to the service only after the local reward is granted.
		WebLogin.fbLogin.AcceptRequest(gift.id);
	}
	
	public void SendNewRequest (FacebookUtils.GiftType giftType) {
		// None is rejected locally with no network call.
		if (giftType == FacebookUtils.GiftType.None) {
			return;
		}
		WebLogin.fbLogin.SendItemRequest(giftType);
	}
}	

/*
 * Store and ammo screen: a list that can be dragged vertically with a short fling, buy buttons
 * that unlock weapons, and ammo-pack buttons, all read from the shared clicked-button name. Prices
 * and bullet counts come from the text labels on each item's child objects. Coins and unlock flags
 * are kept under player-pref keys, and ammo goes to the weapon manager. While a popup is open,
 * scrolling and purchases stop and only the popup buttons are handled.
 */
using UnityEngine;
using System.Collections.Generic;
using Utils;

public class Store : MonoBehaviour {
	
	public GameManager.GameState screenType;
	/// <summary>
	/// Children Item0 up to Item(itemsCount-1) are looked up in Start; the list index matches the
	/// digit in store_purchase and ammo-pack button names.
	/// </summary>
	public int itemsCount;
	public float scrollEndPos = 30.07551f;
	private List<Transform> itemsList;
	
	Vector2 touchPos;
	Vector2 updatedTouchPos;
	
	public float scrollSpeed;
	bool isAutoScroll;
	
	public TextMesh revolver;
	public TextMesh rifle;
	public TextMesh shotgun;
	public TextMesh smg;
	public TextMesh dynamite;
	TextMesh totalCoinsLabel;
	
	// Use this for initialization
	void Start () {
		itemsList = new List<Transform>();
		for(int i = 0; i < itemsCount; i++){
			itemsList.Add(transform.FindChild("Item"+i));
		}
		
		touchPos = Vector2.zero;
		updatedTouchPos = Vector2.zero;
		
		isAutoScroll = false;
		scrollSpeed = 0;
		
		SetWeaponsAmmo();
		if(screenType == GameManager.GameState.STORE){
			totalCoinsLabel = transform.parent.FindChild("totalCoins").GetChild(0).GetComponent<TextMesh>();
			DeactivePurchasedItems();
		}
	}
	
	void OnEnable(){
		// OnEnable runs before Start on first activation, so screenType is already set when Start
		// checks it.
		screenType = GameManager.GetInstance().GetGameState();
		SetWeaponsAmmo();
	}
	
	void SetWeaponsAmmo(){

		WeaponManager.GetInstance().GetUnlockStatus();
		if(WeaponManager.GetInstance().revolver.ammunition < 0 )
			WeaponManager.GetInstance().SetAmmunition(WeaponManager.GetInstance().revolver, 100);
		
		revolver.text = WeaponManager.GetInstance().revolver.ammunition.ToString();
		
		// Labels for weapons whose unlock key is not 1 keep whatever text they had.
		if(PlayerPrefManager.GetInt("unlockRifle") == 1){
			rifle.text = WeaponManager.GetInstance().rifle.ammunition.ToString();
		}
		
		if(PlayerPrefManager.GetInt("unlockShotgun") == 1){
			shotgun.text = WeaponManager.GetInstance().shotgun.ammunition.ToString();
		}
		
		if(PlayerPrefManager.GetInt("unlockSMG") == 1){
			smg.text = WeaponManager.GetInstance().subMachineGun.ammunition.ToString();
		}
		
		dynamite.text = WeaponManager.GetInstance().dynamiteCount.ToString();
	}
	
	// Update is called once per frame
	void Update () {
		if(!GameManager.GetInstance().IsPopupShown()){
			
			float scrollDiff = 0;
			if(Input.GetMouseButtonUp(0))
			{
				// touchPos holds the position from the last drag frame, so the fling speed comes
				// from the final frame's movement; y is measured from the top of the screen.
				scrollDiff =  touchPos.y - (Screen.height - Input.mousePosition.y);
				touchPos = Vector2.zero;				
				scrollSpeed = scrollDiff * Time.deltaTime;
				isAutoScroll = true;
			}
			else if(Input.GetMouseButtonDown(0))
			{
				// Starts a drag; elsewhere, Vector2.zero in touchPos means no drag is in progress.
				touchPos = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
			}
			else if(touchPos != Vector2.zero){
				
				updatedTouchPos = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);			
				scrollDiff = touchPos.y - updatedTouchPos.y;								
				// The integer threshold is 10 pixels on a 768-pixel-high screen and 14 on 1080.
				// touchPos still advances, so movement below the threshold is dropped each frame
				// rather than added up.
				if(Mathf.Abs(scrollDiff) < (Screen.height * 10/768) ){
					scrollDiff = 0;
				}			
				touchPos = updatedTouchPos;
			}
			else if(isAutoScroll)
			{
				// For example, a 200-pixel flick at deltaTime 0.02 gives speed 4, then 2 and 1 on
				// the next frames; 0.5 truncates to 0 and ends the fling.
				scrollSpeed /= 2;
				if((int)scrollSpeed == 0){
					isAutoScroll = false;
					scrollSpeed = 0;
				}
				scrollDiff = scrollSpeed;
			}
			
			if(scrollDiff != 0){
				ScrollList(scrollDiff);
			}
		}
		
		CheckClickedButton();
		
		if(screenType == GameManager.GameState.STORE){
			// Found here when the first enable came in another state, before Start could.
			if(totalCoinsLabel == null)
				totalCoinsLabel = transform.parent.FindChild("totalCoins").GetChild(0).GetComponent<TextMesh>();
			totalCoinsLabel.text = PlayerPrefManager.GetInt("money").ToString();
		}
	}
	
	void ScrollList(float diff)
	{
		// A positive step moves the list up, and the position is clamped between 0 and
		// scrollEndPos; for example, at y 1 a step of -3 becomes -1, landing on 0.
		float movementDeltaTime = Time.deltaTime * diff;
	
		if(movementDeltaTime < 0f ) //downwards
		{
			if( (transform.position.y + movementDeltaTime) <= 0){
				movementDeltaTime = -transform.position.y;
			}
		}
		else if( movementDeltaTime > 0f ) //upwards
		{
			if( (transform.position.y + movementDeltaTime) > scrollEndPos){
				movementDeltaTime = scrollEndPos - transform.position.y;
			}
		}
		
		transform.position = new Vector3(transform.position.x, transform.position.y + movementDeltaTime, transform.position.z);		
	}
			
	void CheckClickedButton(){
		if(GameManager.GetInstance().IsPopupShown()==false){
			switch(GameManager.clickedButton){
			
				case "Store_Back":
					
					// Coming from the IN_APP state, Back goes to the main menu instead of
					// returning there.
					if(GameManager.GetInstance().prevState == GameManager.GameState.IN_APP)
						GameManager.GetInstance().SetGameState(GameManager.GameState.MAIN_MENU);
					else
						GameManager.GetInstance().SetGameState(GameManager.GetInstance().prevState);
						
					if(AdManger.GetInstance() !=null) 
						AdManger.GetInstance().ShowAds();
					if(AdManger.GetInstance() !=null) 
						AdManger.GetInstance().ShowInterstitialAds();
						
					GameManager.clickedButton = string.Empty;
					
				break;
			
				case "store_InappScreen":
					
					GameManager.GetInstance().SetGameState(GameManager.GameState.IN_APP);
					GameManager.clickedButton = string.Empty;
					
					break;
					
				case "store_purchase0":
					// Convert.ToInt32 throws if the price label is not a whole number.
					int revolverPrice = System.Convert.ToInt32(itemsList[0].FindChild("price").GetComponent<TextMesh>().text);
					if( PurchaseItem( revolverPrice ) )
					{
						PlayerPrefManager.SetInt("unlockRevolver", 1);
						// Each weapon purchase sets its unlock key and grants starting ammunition:
						// 50 here, 25 for the rifle and shotgun, and 50 for the SMG.
						WeaponManager.GetInstance().AddAmmunition(WeaponManager.GetInstance().revolver, 50);
						DeactivePurchasedItems();
					}
					GameManager.clickedButton = string.Empty;
				break;
				
				case "store_purchase1":
					
					int riflePrice = System.Convert.ToInt32(itemsList[1].FindChild("price").GetComponent<TextMesh>().text);
					if( PurchaseItem( riflePrice ) )
					{
						PlayerPrefManager.SetInt("unlockRifle", 1);
						FlurryAndroid.logEvent("Rifles bought", false);
						WeaponManager.GetInstance().AddAmmunition(WeaponManager.GetInstance().rifle, 25);
						DeactivePurchasedItems();
					}
					GameManager.clickedButton = string.Empty;
				break;
				
				case "store_purchase2":
					int shotgunPrice = System.Convert.ToInt32(itemsList[2].FindChild("price").GetComponent<TextMesh>().text);
					if( PurchaseItem( shotgunPrice ) )
					{
						PlayerPrefManager.SetInt("unlockShotgun", 1);
						FlurryAndroid.logEvent("Shotguns bought", false);
						WeaponManager.GetInstance().AddAmmunition(WeaponManager.GetInstance().shotgun, 25);
						DeactivePurchasedItems();
					}
					GameManager.clickedButton = string.Empty;				
				break;
				
				case "store_purchase3":
					int smgPrice = System.Convert.ToInt32(itemsList[3].FindChild("price").GetComponent<TextMesh>().text);
					if( PurchaseItem( smgPrice ) )
					{
						PlayerPrefManager.SetInt("unlockSMG", 1);
						FlurryAndroid.logEvent("SMGs bought", false);
						WeaponManager.GetInstance().AddAmmunition(WeaponManager.GetInstance().subMachineGun, 50);
						DeactivePurchasedItems();
					}
					GameManager.clickedButton = string.Empty;
				break;
			
			}
			
			// Ammo packs use three-character names made of an item digit, an underscore and a pack
			// digit. For example, 2_1 reads Item2's Ammo1/price and Ammo1/bulletsCount and adds
			// those bullets to the shotgun. Store_Back is longer, and the handled cases above have
			// already cleared the name.
			if(GameManager.clickedButton.Contains("_")){
				if(GameManager.clickedButton.Length == 3){
					
					string[] packArray = GameManager.clickedButton.Split('_');
					int type = System.Convert.ToInt32(packArray[0]);
					string ammoType = packArray[1];
					int price = System.Convert.ToInt32(itemsList[type].FindChild("Ammo"+ammoType+"/price").GetComponent<TextMesh>().text);
					int bullets = System.Convert.ToInt32(itemsList[type].FindChild("Ammo"+ammoType+"/bulletsCount").GetComponent<TextMesh>().text);
					// Cleared before the switch, so the name is consumed whether or not the
					// purchase succeeds.
					GameManager.clickedButton = string.Empty;
					switch(type){
					
						case 0:
							if( CheckIfWeaponUnlocked("unlockRevolver") ){
								if( PurchaseItem(price) ){
									WeaponManager.GetInstance().AddAmmunition(WeaponManager.GetInstance().revolver, bullets);
								}
							}
						break;
						
						case 1:
							if( CheckIfWeaponUnlocked("unlockRifle") ){
								if( PurchaseItem(price) ){
									WeaponManager.GetInstance().AddAmmunition(WeaponManager.GetInstance().rifle, bullets);
								}
							}							
						break;
						
						case 2:
						
							if( CheckIfWeaponUnlocked("unlockShotgun") ){
								if( PurchaseItem(price) ){
									WeaponManager.GetInstance().AddAmmunition(WeaponManager.GetInstance().shotgun, bullets);
								}
							}
						break;
						
						case 3:
						
							if( CheckIfWeaponUnlocked("unlockSMG") ){
								if( PurchaseItem(price) ){
									WeaponManager.GetInstance().AddAmmunition(WeaponManager.GetInstance().subMachineGun, bullets);
								}
							}
						break;
						
						// Dynamite needs no unlock check.
						case 4:
						
							if( PurchaseItem(price) ){
								WeaponManager.GetInstance().AddDynamite(bullets);
							}
						break;
					}
				}
			}
			
			// Runs every frame in which no popup is open, so the labels follow any ammo change.
			SetWeaponsAmmo();
			
		}else{
			switch(GameManager.clickedButton){
				case "Popup_back":
					GameManager.GetInstance().RemovePopup();
					GameManager.clickedButton = string.Empty;
				break;
				
				// Popup_unlock only closes the popup, like Popup_back; Popup_buy also switches to
				// the IN_APP state.
				case "Popup_unlock":
					GameManager.GetInstance().RemovePopup();
					GameManager.clickedButton = string.Empty;
				break;
				
				case "Popup_buy":
					GameManager.GetInstance().RemovePopup();
					GameManager.clickedButton = string.Empty;
					GameManager.GetInstance().SetGameState(GameManager.GameState.IN_APP);
				break;
			}
		}
			
	}
		
	
	/// <summary>
	/// For items 1 to 3, once unlocked, the buy button stops showing its pressed texture and reads
	/// Equipped.
	/// </summary>
	void DeactivePurchasedItems()
	{
		if(PlayerPrefManager.GetInt("unlockRifle") == 1){
			Transform purchaseBtn = itemsList[1].FindChild("buy");
			purchaseBtn.GetComponent<ButtonComponent3D>().StopDisplayingDownStateTexture(true);
			purchaseBtn.GetChild(0).GetComponent<TextMesh>().text = "Equipped";
		}
		
		if(PlayerPrefManager.GetInt("unlockShotgun") == 1){
			Transform purchaseBtn = itemsList[2].FindChild("buy");
			purchaseBtn.GetComponent<ButtonComponent3D>().StopDisplayingDownStateTexture(true);
			purchaseBtn.GetChild(0).GetComponent<TextMesh>().text = "Equipped";
		}
		
		if(PlayerPrefManager.GetInt("unlockSMG") == 1){
			Transform purchaseBtn = itemsList[3].FindChild("buy");
			purchaseBtn.GetComponent<ButtonComponent3D>().StopDisplayingDownStateTexture(true);
			purchaseBtn.GetChild(0).GetComponent<TextMesh>().text = "Equipped";
		}
	}
	
	/// <summary>
	/// Unlocked means the key holds 1; otherwise a popup says the weapon must be purchased and
	/// false is returned.
	/// </summary>
	bool CheckIfWeaponUnlocked(string weaponName){
		if(PlayerPrefManager.GetInt(weaponName) == 1)
			return true;
		else
			GameManager.GetInstance().ShowPopup("YOU NEED TO \nPURCHASE THE WEAPON ", true, false, "OK", "Popup_back", "OK", "Popup_ok");
		
		return false;
	}
	
	/// <summary>
	/// Spends only when coins cover the price, equal amounts included: 100 coins for a price of 100
	/// leaves 0. Either outcome shows a popup, and a shortfall offers the BUY COINS button.
	/// </summary>
	bool PurchaseItem(int price){
		int totalCoins = PlayerPrefManager.GetInt("money");
		if(totalCoins >= price){
			PlayerPrefManager.SetInt("money", totalCoins - price);
			GameManager.GetInstance().ShowPopup("PURCHASE SUCCESSFULL ", true, true, "OK", "Popup_back", "OK", "Popup_ok");
			return true;
		}
		GameManager.GetInstance().ShowPopup("YOU DON'T HAVE \nENOUGH COINS ", false, false, "OK", "Popup_back", "BUY COINS", "Popup_buy");
		return false;
	}
	
}

/*
 * Gift screen with a send tab and an accept tab, driven by polling the shared clicked-button name
 * each frame and clearing it once handled. Choosing a gift shows only its icon, and sending hands
 * it to the requests manager. The accept tab lists pending gifts as spawned entries whose accept
 * buttons carry their list index. Entries are destroyed whenever the tab changes, a gift is
 * accepted or the screen is disabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RequestsScreen : MonoBehaviour
{	
	public Renderer sendRenderer, acceptRenderer;
	public Transform sendContainer;
	public Transform acceptContainer;

	public List<Texture2D> giftImages = new List<Texture2D>();
	public Texture2D tex_SendSecondary;
	public Texture2D tex_AcceptSecondary;
	
	List<GameObject> giftEntries = new List<GameObject>();
	
	/// <summary>
	/// 0 is the send tab and 1 the accept tab; SwitchTab does nothing when asked for the tab
	/// already recorded here.
	/// </summary>
	short selectedScreen;
	
	FacebookUtils.GiftType selectedGift;

	GameObject go_giftEntry, go_giftInstance;
	
	void Start ()
	{
		acceptContainer.gameObject.SetActiveRecursively(false);
		// OnEnable runs before Start on first activation, so this prefab is loaded only after that
		// first request check.
		go_giftEntry = Resources.Load("Prefabs/UI/AcceptGiftEntry") as GameObject;
	}
	
	void OnEnable()
	{
		acceptContainer.gameObject.SetActiveRecursively(false);
		RequestsManager.Instance.CheckPendingRequests();
	}
	
	void Update ()
	{	
		CheckClickedButton();
	}
	
	void CheckClickedButton()
	{
		if(GameManager.clickedButton == "showSendRequest"){
			GameManager.clickedButton = string.Empty;
			SwitchTab(0);
		}
		else if(GameManager.clickedButton == "showAcceptRequests"){
			GameManager.clickedButton = string.Empty;
			SwitchTab(1);			
		}
		else if(GameManager.clickedButton == "CloseGifts"){
			GameManager.clickedButton = string.Empty;
			GameManager.GetInstance().SetGameState(GameManager.GameState.MAIN_MENU);
		}
		else if(GameManager.clickedButton.Contains("gift_"))
		{
			// Any name containing gift_ comes here; an unknown one keeps the previous selection
			// but is still cleared.
			SelectGift();
		}
		else if(GameManager.clickedButton == "sendSelectedGift")
		{
			GameManager.clickedButton = string.Empty;			
			RequestsManager.Instance.SendNewRequest(selectedGift);
		}
		else if(GameManager.clickedButton.StartsWith("accept_"))
		{
			// Entries are named accept_0, accept_1 and so on in list order, so the suffix is the
			// gift's index in the requests manager's list; a suffix that is not a number throws.
			int giftIndex = int.Parse(GameManager.clickedButton.Substring("accept_".Length));
			WebLogin.DebugWeb("Accept gift "+giftIndex);
			RequestsManager.Instance.AcceptGift( giftIndex );
			ClearAllEntries();
			// The accept tab counts as not built, so the gifts that come back fill it anew.
			selectedScreen = 0;
			GameManager.clickedButton = string.Empty;
			RequestsManager.Instance.CheckPendingRequests();
		}
	}
	
	void SelectGift()
	{
		switch(GameManager.clickedButton)
		{
		case "gift_Coin":
			selectedGift = FacebookUtils.GiftType.Coins;
			break;
		case "gift_RifleAmmo":
			selectedGift = FacebookUtils.GiftType.RifleAmmo;
			break;
		case "gift_ShotgunAmmo":
			selectedGift = FacebookUtils.GiftType.ShotgunAmmo;
			break;
		case "gift_SMGAmmo":
			selectedGift = FacebookUtils.GiftType.SMGAmmo;
			break;
		case "gift_Dynamite":
			selectedGift = FacebookUtils.GiftType.Dynamite;
			break;
		}
		// Child i stands for GiftType value i+1 (Coins is child 0). Every other gift is hidden,
		// and only the selected one is shown.
		for(int i = 0; i < sendContainer.childCount; i ++){
			TextureComponent3D tex = sendContainer.GetChild(i).GetComponent<TextureComponent3D>();
			if((int)selectedGift != i+1 ){
				if(tex.isActive)
					tex.SetActiveRecursively(false);
			}
			else if(!tex.isActive)
				tex.SetActiveRecursively(true);
		}
		GameManager.clickedButton = string.Empty;
	}
	
	void ShowAllGifts()
	{
		if(RequestsManager.Instance.giftList.Count > 0){
			ScrollableList scrLst = gameObject.GetComponent<ScrollableList>();
			// Entries sit 1.2 units apart, so scrolling may run to the count times 1.2; for
			// example, 5 gifts give 6.
			scrLst.scrollEndPos = RequestsManager.Instance.giftList.Count * 1.2f;

			int i = 0;

			foreach(FacebookUtils.GiftRequest gift in RequestsManager.Instance.giftList)
			{
				go_giftInstance = Instantiate(go_giftEntry, acceptContainer.position, Quaternion.identity) as GameObject;
				go_giftInstance.transform.parent = acceptContainer;
				go_giftInstance.transform.localPosition = new Vector3(0, i * -1.2f, 0);
				giftEntries.Add(go_giftInstance);
				// The picture loads in the background and is applied only if a texture comes back.
				StartCoroutine(GetPlayerImage(gift.senderID, go_giftInstance.transform.FindChild("ImagePlayer").renderer));
				go_giftInstance.transform.FindChild("TextPlayerName").GetComponent<TextMesh>().text = gift.senderName;
				go_giftInstance.transform.FindChild("ImageGift").GetComponent<TextureComponent3D>().SetMainTexture( GetGiftIcon(gift.giftType) );
				ButtonComponent3D acceptBtn = go_giftInstance.transform.FindChild("ButtonAccept").GetComponent<ButtonComponent3D>();
				acceptBtn.buttonName = "accept_"+i;
				i++;
			}
		}
	}
	
	IEnumerator GetPlayerImage(string fbid, Renderer targetRenderer)
	{		
		WWW imgReq = new WWW("https://graph.facebook.com/"+fbid+"/picture/");
		yield return imgReq;

		if(imgReq.texture != null)
		{
			Texture2D lb_Picture = imgReq.texture;
			targetRenderer.material.mainTexture = lb_Picture;				
		}
	}
	
	Texture2D GetGiftIcon(FacebookUtils.GiftType giftType)
	{
		// Icons are stored from GiftType value 1 upward, so value 1 reads element 0.
		return giftImages[ (int)giftType-1];
	}
	
	public void SwitchTab(short switchTo)
	{
		// Any change first destroys the accept entries; a value other than 0 or 1 only clears them
		// and is recorded.
		if(switchTo != selectedScreen){
			ClearAllEntries();
			if(switchTo == 0){
				acceptContainer.gameObject.SetActiveRecursively(false);
				sendContainer.gameObject.SetActiveRecursively(true);
				// Clearing first lets LoadOriginalTexture's null check restore over the direct swap.
				acceptRenderer.material.mainTexture = null;
				acceptRenderer.GetComponent<TextureComponent3D>().LoadOriginalTexture();
				sendRenderer.material.mainTexture = null;
				sendRenderer.GetComponent<TextureComponent3D>().LoadOriginalTexture();
			}
			else if(switchTo == 1){
				acceptContainer.gameObject.SetActiveRecursively(true);
				sendContainer.gameObject.SetActiveRecursively(false);
				sendRenderer.material.mainTexture = tex_SendSecondary;
				acceptRenderer.material.mainTexture = tex_AcceptSecondary;
				ShowAllGifts();
			}
			selectedScreen = switchTo;
		}

	}
	
	void ClearAllEntries()
	{
		foreach(GameObject go in giftEntries){
			Destroy(go);
		}
		giftEntries.Clear();
	}
	
	void OnDisable()
	{
		// Resetting to 0 means the next SwitchTab(1) rebuilds the accept list after the screen
		// comes back.
		selectedScreen = 0;
		ClearAllEntries();
	}
}

using FacebookUtils;
using UnityEngine;

namespace Example
{
	public static partial class Scenes
	{
		// The gifts screen (GIFT): RequestsScreen and its ScrollableList on the root; the send tab
		// holds one toggle button per gift (child i is GiftType i + 1) and sendSelectedGift, the
		// accept tab gets rows of Prefabs/UI/AcceptGiftEntry; tabs showSendRequest and
		// showAcceptRequests; CloseGifts.
		static void BuildGifts()
		{
			Host.RegisterPrefab("Prefabs/UI/AcceptGiftEntry", GiftRow);
			GameObject root = Obj(null, "Gifts", typeof(RequestsScreen), typeof(ScrollableList));
			RequestsScreen screen = root.GetComponent<RequestsScreen>();
			screen.sendRenderer = Button(root.transform, "tabSend", "showSendRequest", -2f, 4.3f).renderer;
			screen.acceptRenderer = Button(root.transform, "tabAccept", "showAcceptRequests", 2f, 4.3f).renderer;
			screen.tex_SendSecondary = Art("tabSend_2");
			screen.tex_AcceptSecondary = Art("tabAccept_2");
			screen.sendContainer = Obj(root.transform, "SendGifts").transform;
			for(GiftType gift = GiftType.Coins; gift <= GiftType.Dynamite; gift++)
			{
				string name = gift == GiftType.Coins ? "Coin" : gift.ToString();
				ButtonComponent3D button = Button(screen.sendContainer, "gift_" + name, "gift_" + name, -6f + 3f * ((int)gift - 1), 1f);
				button.isToggleButton = true;
				button.GetComponent<TextureComponent3D>().activeTexture = Art("gift_" + name + "_selected");
				screen.giftImages.Add(Art("giftIcon_" + name));
			}
			Button(screen.sendContainer, "sendBtn", "sendSelectedGift", 0f, -2.5f);
			// The rows start at the top of "AcceptList"; ScrollableList moves "AcceptGifts" up from 0.
			screen.acceptContainer = Obj(Obj(root.transform, "AcceptList", 0f, 2.5f).transform, "AcceptGifts").transform;
			root.GetComponent<ScrollableList>().listContainer = screen.acceptContainer;
			Button(root.transform, "closeBtn", "CloseGifts", 7.5f, 4.3f);
		}

		// A pending gift: sender's picture and name, the gift's icon and the accept button.
		static GameObject GiftRow()
		{
			GameObject row = Obj(null, "AcceptGiftEntry");
			Obj(row.transform, "ImagePlayer", -4f, 0f, typeof(MeshRenderer));
			Text(row.transform, "TextPlayerName", "", -2f, 0f);
			Fixed(Picture(row.transform, "ImageGift", 1f, 0f));
			Button(row.transform, "ButtonAccept", "accept_0", 4f, 0f);
			return row;
		}
	}
}

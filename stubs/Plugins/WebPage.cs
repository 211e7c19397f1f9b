// Stand-in for the web page that hosts the web player: the JavaScript functions the game reaches
// with Application.ExternalCall (Facebook login, friends, gift requests, feed, invite, payment,
// Debug). The user is the one the setting FACEBOOK_USER names (id;name;email); friends and gifts
// are those of the GameServer stand-in's store. Answers go to the WebLogin object on a later
// frame, as the browser's do.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class WebPage : MonoBehaviour
{
	static WebPage page;

	// Each call that reached the page: the function's name, then its arguments.
	public List<string> calls = new List<string>();
	// The user logged in on the page (id, name, email); null before a login.
	string[] user;
	// Each answer with the frame it was made in: it goes out on a later frame.
	List<KeyValuePair<int, string[]>> answers = new List<KeyValuePair<int, string[]>>();

	// The example's start: the GameServer stand-in on loopback (its store file named by the
	// setting GAME_SERVER_STORE) unless GAME_SERVER_URL already names a server, then the page.
	public static void Open()
	{
		if(string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_SERVER_URL")))
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", GameServer.Start(Environment.GetEnvironmentVariable("GAME_SERVER_STORE")));
		Install();
	}

	// Makes the page the host of the player.
	public static void Install()
	{
		Application.ExternalCallHandler = Call;
		Application.isWebPlayer = true;
	}

	// The page as loaded; a fresh one after the host's reset.
	public static WebPage Current
	{
		get
		{
			if(page == null)
			{
				GameObject go = new GameObject("WebPage");
				DontDestroyOnLoad(go);
				page = go.AddComponent<WebPage>();
			}
			return page;
		}
	}

	static void Call(string function, object[] args)
	{
		WebPage p = Current;
		string[] arg = args.Select(a => Convert.ToString(a)).ToArray();
		p.calls.Add(function + " " + string.Join(" | ", arg));
		if(function == "Debug")
		{
			Debug.Log("Page: " + arg[0]);
			return;
		}
		if(function == "Login")
		{
			string named = Environment.GetEnvironmentVariable("FACEBOOK_USER") ?? string.Empty;
			p.user = named.Split(';').Length < 3 ? null : named.Split(';');
			if(p.user == null)
			{
				Debug.Log("Page: Login: no user (FACEBOOK_USER is not set), no answer");
				return;
			}
			GameServer.AddUser(p.user[0], p.user[1], p.user[2]);
			p.Answer("LoginSuccess", named);
			return;
		}
		if(p.user == null)
		{
			Debug.Log("Page: " + function + ": nobody is logged in");
			return;
		}
		string me = p.user[0];
		List<KeyValuePair<string, string>> friends = GameServer.Friends(me);
		switch(function)
		{
			case "RunFQL":
				p.Answer("FriendsFQLCallback", string.Join("|", friends.Select(f => f.Key + "~" + f.Value)));
				break;

			case "GetPendingRequests":
				p.Answer("PendingRequestsCallback", string.Join("|", GameServer.PendingGifts(me).Select(g => g.Key.id + "~" + g.Key.type + "~" + g.Key.from + "~" + g.Value)));
				break;

			// The request dialog goes to every friend who plays.
			case "SendGift":
				int type = int.Parse(arg[1]);
				string sent = string.Join(",", friends.Select(f => GameServer.SendGift(me, f.Key, type)));
				p.Answer("DialogSuccess", "request=" + sent + "&to=" + string.Join(",", friends.Select(f => f.Key)));
				break;

			case "AcceptRequest":
				p.Answer("AcceptRequestCallback", (GameServer.AcceptGift(me, arg[0]) ? "accepted " : "no request ") + arg[0]);
				break;

			case "PostFeed":
				Debug.Log("Page: feed post by " + p.user[1] + ": " + arg[0] + " - " + arg[1] + " " + arg[2]);
				p.Answer("DialogSuccess", "post_id=" + me + "_" + p.calls.Count);
				break;

			case "sendInvite":
				Debug.Log("Page: invite dialog from " + p.user[1]);
				p.Answer("DialogSuccess", "invite sent");
				break;

			// No payment is made here.
			case "PurchaseItem":
				p.Answer("PurchaseSuccess", "failed~" + arg[0]);
				break;

			default:
				Debug.Log("Page: no function " + function);
				break;
		}
	}

	void Answer(string callback, string response)
	{
		answers.Add(new KeyValuePair<int, string[]>(Time.frameCount, new[] { callback, response }));
	}

	void Update()
	{
		List<KeyValuePair<int, string[]>> due = answers.Where(a => a.Key < Time.frameCount).ToList();
		answers.RemoveAll(a => a.Key < Time.frameCount);
		foreach(KeyValuePair<int, string[]> answer in due)
		{
			GameObject target = GameObject.Find("WebLogin");
			if(target == null)
				Debug.Log("Page: no WebLogin object for " + answer.Value[0]);
			else
				target.SendMessage(answer.Value[0], answer.Value[1]);
		}
	}
}

// Stand-in for the game's web server: the CommonBoard/*.php calls (login, saved data, submitted
// values, leaderboard, rank), the credits file and the profile pictures, on 127.0.0.1 only. Each
// call does its work on the store (ServerStore), kept in a JSON file when one is given.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

public static class GameServer
{
	// Every profile picture: a blank 50x50 PNG.
	static readonly byte[] picture = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAADIAAAAyCAIAAACRXR/mAAAAOElEQVR42u3OAQ0AAAwCIPuX1hr/BglIT4qWlpaWlpaWlpaWlpaWlpaWlpaWlpaWlpaWlpbWr9YABi0waJcW+iQAAAAASUVORK5CYII=");
	static readonly object gate = new object();
	static HttpListener listener;
	static string storeFile;

	// What the server keeps; read it once the calls are answered.
	public static ServerStore Store { get; private set; } = new ServerStore();

	// Starts on a free port of 127.0.0.1 with the store read from storeFile when it exists, empty
	// otherwise; returns the base URL.
	public static string Start(string storeFile = null)
	{
		Stop();
		lock(gate)
		{
			GameServer.storeFile = storeFile;
			Store = storeFile != null && File.Exists(storeFile) ? JsonSerializer.Deserialize<ServerStore>(File.ReadAllText(storeFile), ServerStore.Options) : new ServerStore();
		}
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		HttpListener serving = listener;
		Task.Run(() => Serve(serving));
		return "http://127.0.0.1:" + port;
	}

	public static void Stop()
	{
		if(listener != null)
			listener.Close();
		listener = null;
	}

	static async Task Serve(HttpListener serving)
	{
		while(serving.IsListening)
		{
			HttpListenerContext context;
			try
			{
				context = await serving.GetContextAsync();
			}
			catch(Exception)
			{
				return;
			}
			_ = Task.Run(() => Answer(context));
		}
	}

	static void Answer(HttpListenerContext context)
	{
		int status = 200;
		string type = "application/json";
		byte[] body;
		try
		{
			lock(gate)
			{
				body = Route(context.Request.Url.AbsolutePath, context.Request.QueryString, ref status, ref type);
			}
		}
		catch(Exception e)
		{
			status = 500;
			body = Encoding.UTF8.GetBytes(Json(new { status = "ERROR: " + e.Message }));
		}
		try
		{
			context.Response.StatusCode = status;
			context.Response.ContentType = type;
			context.Response.ContentLength64 = body.Length;
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}
		catch(Exception)
		{
		}
	}

	static byte[] Route(string path, NameValueCollection q, ref int status, ref string type)
	{
		string[] parts = path.Trim('/').Split('/');
		string game = q["gmid"] ?? q["gamestr"] ?? q["tableName"] ?? string.Empty;
		string fbid = q["fbid"] ?? q["playerfbid"] ?? string.Empty;
		string reply = null;
		switch(parts[parts.Length - 1])
		{
			case "user_login_details.php":
				if(fbid == string.Empty)
					break;
				int claim;
				bool ok = Store.Login(game, fbid, q["rakey"] ?? string.Empty, q["overwrite"] == "1", DateTime.Today, out claim);
				reply = ok ? Json(new { authOK = true, CONSICUTIVE_DAYS = claim }) : Json(new { authOK = false });
				Keep();
				break;

			case "prefManager.php":
				JsonObject value = q["action"] == "update" && fbid != string.Empty ? JsonNode.Parse(q["value"] ?? "null") as JsonObject : null;
				if(value == null)
					break;
				JsonObject data = Store.Player(game, fbid).data;
				foreach(KeyValuePair<string, JsonNode> field in value)
					data[field.Key] = field.Value == null ? null : field.Value.DeepClone();
				reply = Json(new { status = "OK" });
				Keep();
				break;

			case "user_fbid_str_value.php":
				reply = Json(new { userscore = (q["fbids"] ?? string.Empty).Split(',').Select(id => new { fbid = id, score = Store.Find(game, id).data }) });
				break;

			case "scoreManager.php":
				if(q["action"] != "submit" || fbid == string.Empty || q["fid"] == null || q["value"] == null)
					break;
				Store.Player(game, fbid).fields[q["fid"]] = q["value"];
				reply = Json(new { status = "OK" });
				Keep();
				break;

			case "getScore.php":
				string submitted;
				type = "text/plain";
				reply = Store.Find(game, fbid).fields.TryGetValue(q["fid"] ?? string.Empty, out submitted) ? submitted : "0";
				break;

			case "playerRank.php":
				ServerPlayer player = Store.Find(game, fbid);
				if(player.score.HasValue)
					reply = Json(new { rankData = new { STATUS = "OK", SCORE = player.score.ToString(), RANK = Store.Rank(game, player.score.Value).ToString() } });
				else
					reply = Json(new { rankData = new { STATUS = "ERROR: no score for this player" } });
				break;

			case "leaderboard.php":
				List<Dictionary<string, object>> board = new List<Dictionary<string, object>>();
				foreach(KeyValuePair<string, ServerPlayer> entry in Store.Board(game).Take(100))
				{
					Dictionary<string, object> row = new Dictionary<string, object> { { "fbid", entry.Key }, { "fname", Store.FirstName(entry.Key) } };
					if(entry.Value.score.HasValue)
					{
						row["score"] = entry.Value.score.Value;
						row["rank"] = Store.Rank(game, entry.Value.score.Value);
					}
					board.Add(row);
				}
				reply = Json(new { leaderboard = board });
				break;

			case "credits.txt":
				type = "text/plain";
				reply = Store.credits;
				break;

			case "picture":
				if(parts.Length == 2)
				{
					type = "image/png";
					return picture;
				}
				break;
		}
		if(reply == null)
		{
			status = 404;
			reply = Json(new { status = "ERROR: unknown call " + path });
		}
		return Encoding.UTF8.GetBytes(reply);
	}

	static string Json(object value)
	{
		return JsonSerializer.Serialize(value);
	}

	// Writes the store to its file, when one was given.
	static void Keep()
	{
		if(storeFile != null)
			File.WriteAllText(storeFile, JsonSerializer.Serialize(Store, ServerStore.Options));
	}

	static void Change(Action<ServerStore> change)
	{
		lock(gate)
		{
			change(Store);
			Keep();
		}
	}

	static T Read<T>(Func<ServerStore, T> read)
	{
		lock(gate)
		{
			return read(Store);
		}
	}

	/***** Users and their friends *****/

	// Also the web page's login, which makes the user known; friends already named are kept.
	public static void AddUser(string fbid, string name, string email = "", params string[] friends)
	{
		Change(s =>
		{
			ServerUser user = s.User(fbid);
			user.name = name;
			user.email = email;
			user.friends.AddRange(friends.Except(user.friends));
		});
	}

	/***** The social side, as the web page stand-in reaches it *****/

	// (id, name) of each friend.
	public static List<KeyValuePair<string, string>> Friends(string fbid)
	{
		return Read(s => s.Friends(fbid).Select(f => new KeyValuePair<string, string>(f, s.users[f].name)).ToList());
	}

	public static string SendGift(string from, string to, int type)
	{
		string id = null;
		Change(s => id = s.SendGift(from, to, type));
		return id;
	}

	// Gifts waiting for the user, each with its sender's name.
	public static List<KeyValuePair<ServerGift, string>> PendingGifts(string fbid)
	{
		return Read(s => s.gifts.Where(g => g.to == fbid).Select(g => new KeyValuePair<ServerGift, string>(g, s.users.ContainsKey(g.from) ? s.users[g.from].name : g.from)).ToList());
	}

	// Accepting removes the request; false when the user has no such request.
	public static bool AcceptGift(string fbid, string requestId)
	{
		bool found = false;
		Change(s => found = s.gifts.RemoveAll(g => g.id == requestId && g.to == fbid) > 0);
		return found;
	}
}

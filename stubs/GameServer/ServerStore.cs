// Stand-in for the game server's database: what the GameServer stand-in keeps (users, friends,
// gifts, credits, each game's players) and the rules it answers by.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

public class ServerStore
{
	// Slots of the daily bonus: the claim index runs 0 .. DAILY_SLOTS - 1.
	const int DAILY_SLOTS = 5;
	// The game key whose players every other game starts with (the seed).
	public const string ANY_GAME = "*";

	// The social side: who each user is and whom they know, and the gift requests between them.
	public Dictionary<string, ServerUser> users = new Dictionary<string, ServerUser>();
	public List<ServerGift> gifts = new List<ServerGift>();
	public int lastGiftId;
	// The credits file as served; null: not served.
	public string credits;
	// Each game's players, keyed by the game id the requests carry.
	public Dictionary<string, ServerGame> games = new Dictionary<string, ServerGame>();

	public static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

	public ServerGame Game(string key)
	{
		ServerGame game;
		if(!games.TryGetValue(key, out game))
		{
			ServerGame seed;
			game = games.TryGetValue(ANY_GAME, out seed) ? JsonSerializer.Deserialize<ServerGame>(JsonSerializer.Serialize(seed, Options), Options) : new ServerGame();
			games[key] = game;
		}
		return game;
	}

	public ServerPlayer Player(string key, string fbid)
	{
		ServerGame game = Game(key);
		ServerPlayer player;
		if(!game.players.TryGetValue(fbid, out player))
		{
			player = new ServerPlayer();
			game.players[fbid] = player;
		}
		return player;
	}

	// The player's record, or a blank one that is not kept.
	public ServerPlayer Find(string key, string fbid)
	{
		ServerPlayer player;
		return Game(key).players.TryGetValue(fbid, out player) ? player : new ServerPlayer();
	}

	// A session key holds the player until another session takes over (overwrite). The first
	// login of a day counts the consecutive days and gives the bonus slot; later ones give -1.
	public bool Login(string key, string fbid, string sessionKey, bool overwrite, DateTime today, out int claim)
	{
		ServerPlayer player = Player(key, fbid);
		claim = -1;
		if(!string.IsNullOrEmpty(player.session) && player.session != sessionKey && !overwrite)
			return false;
		player.session = sessionKey;
		string day = Day(today);
		if(player.lastDay != day)
		{
			player.days = player.lastDay == Day(today.AddDays(-1)) ? player.days + 1 : 1;
			player.lastDay = day;
			claim = Math.Min(player.days, DAILY_SLOTS) - 1;
		}
		return true;
	}

	public static string Day(DateTime date)
	{
		return date.ToString("yyyy-MM-dd");
	}

	// Players with a score, best first, then those without.
	public List<KeyValuePair<string, ServerPlayer>> Board(string key)
	{
		return Game(key).players.OrderByDescending(p => p.Value.score.HasValue).ThenByDescending(p => p.Value.score ?? 0).ToList();
	}

	// One more than the better scores: equal scores share a rank.
	public int Rank(string key, int score)
	{
		return 1 + Game(key).players.Values.Count(p => p.score > score);
	}

	public string FirstName(string fbid)
	{
		ServerUser user;
		return users.TryGetValue(fbid, out user) ? user.name.Split(' ')[0] : string.Empty;
	}

	public ServerUser User(string fbid)
	{
		ServerUser user;
		if(!users.TryGetValue(fbid, out user))
		{
			user = new ServerUser();
			users[fbid] = user;
		}
		return user;
	}

	// Friends both ways, known users only.
	public List<string> Friends(string fbid)
	{
		ServerUser me;
		IEnumerable<string> named = users.TryGetValue(fbid, out me) ? me.friends : Enumerable.Empty<string>();
		named = named.Concat(users.Where(u => u.Value.friends.Contains(fbid)).Select(u => u.Key));
		return named.Distinct().Where(f => f != fbid && users.ContainsKey(f)).ToList();
	}

	public string SendGift(string from, string to, int type)
	{
		lastGiftId++;
		gifts.Add(new ServerGift { id = lastGiftId.ToString(), type = type, from = from, to = to });
		return lastGiftId.ToString();
	}
}

public class ServerUser
{
	public string name = string.Empty;
	public string email = string.Empty;
	public List<string> friends = new List<string>();
}

public class ServerGift
{
	public string id;
	public int type;
	public string from;
	public string to;
}

public class ServerGame
{
	public Dictionary<string, ServerPlayer> players = new Dictionary<string, ServerPlayer>();
}

public class ServerPlayer
{
	// The leaderboard score; null: none yet.
	public int? score;
	// Saved game data (prefManager.php update), one JSON object.
	public JsonObject data = new JsonObject();
	// Values submitted by field id (scoreManager.php submit); field 1 is the ad removal.
	public Dictionary<string, string> fields = new Dictionary<string, string>();
	public string session;
	public string lastDay;
	public int days;
}

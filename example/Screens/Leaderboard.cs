using UnityEngine;

namespace Example
{
	public static partial class Scenes
	{
		// The leaderboard (LEADERBOARD): "PlayerEntry" (the player's pinned row) beside the child
		// "Board" that carries Leaderboard and the ScrollableList moving "Entries", where the rows of
		// Prefabs/UI/LeaderBoardEntry go; the tabs LB_Tab_Friends and LB_Tab_Global; CloseLeaderboard.
		static void BuildLeaderboard()
		{
			Host.RegisterPrefab("Prefabs/UI/LeaderBoardEntry", () => ScoreRow(null, "LeaderBoardEntry", 0f));
			GameObject root = Obj(null, "Leaderboard");
			ScoreRow(root.transform, "PlayerEntry", -4f);
			// The rows start at the top of the board; ScrollableList moves "Entries" up from 0.
			GameObject board = Obj(root.transform, "Board", 0f, 2.5f, typeof(Leaderboard), typeof(ScrollableList));
			Leaderboard leaderboard = board.GetComponent<Leaderboard>();
			leaderboard.tr_leaderboardContainer = Obj(board.transform, "Entries").transform;
			board.GetComponent<ScrollableList>().listContainer = leaderboard.tr_leaderboardContainer;
			leaderboard.re_button_Friends = Button(root.transform, "tabFriends", "LB_Tab_Friends", -2f, 4.3f).renderer;
			leaderboard.re_button_Global = Button(root.transform, "tabGlobal", "LB_Tab_Global", 2f, 4.3f).renderer;
			leaderboard.tex_FriendsSecondary = Art("tabFriends_2");
			leaderboard.tex_GlobalSecondary = Art("tabGlobal_2");
			Button(root.transform, "closeBtn", "CloseLeaderboard", 7.5f, 4.3f);
		}

		// A row: picture, name, score and rank.
		static GameObject ScoreRow(Transform parent, string name, float y)
		{
			GameObject row = Obj(parent, name, 0f, y);
			Obj(row.transform, "ImagePlayer", -4f, 0f, typeof(MeshRenderer));
			Text(row.transform, "TextPlayerName", "", -2f, 0f);
			Text(row.transform, "TextPlayerScore", "0", 2f, 0f);
			Text(row.transform, "TextPlayerRank", "-", 4f, 0f);
			return row;
		}
	}
}

using UnityEngine;

namespace Example
{
	public static partial class Scenes
	{
		// The map's size; LevelSelection sets the same scale when it shows the whole map.
		const float MapWidth = 18.88f, MapHeight = 14.5f;

		// The level map (LEVEL_SELECTION): a root object whose child "Selector" carries LevelSelection and
		// BonusLevelSelector; the script finds "BG" (the map: LevelIcons, HighScoreLabels, ScoreLabel)
		// from the root and "backBtn" beside it. Levels are "level0".."level11", bonus levels
		// "bonus0".."bonus5".
		static void BuildLevelSelection()
		{
			GameObject root = Obj(null, "LevelSelection");
			TextureComponent3D bg = Picture(root.transform, "BG");
			bg.transform.localScale = new Vector3(MapWidth, MapHeight, 1f);

			Transform icons = MapLayer(bg.transform, "LevelIcons");
			Transform highScores = MapLayer(bg.transform, "HighScoreLabels");
			Transform scores = MapLayer(bg.transform, "ScoreLabel");
			Transform bonus = MapLayer(bg.transform, "BonusIcons");
			for(int i = 0; i < 12; i++)
			{
				float x = -6f + 4f * (i % 4), y = 3f - 2.6f * (i / 4);
				Fixed(Button(icons, "level" + i, "level" + i, x, y).GetComponent<TextureComponent3D>());
				Text(highScores, "hs" + i, "HIGH SCORE", x, y - 0.45f);
				Text(scores, "score" + i, "0", x, y - 0.8f);
			}
			for(int i = 0; i < 6; i++)
				Button(bonus, "bonus" + i, "bonus" + i, -6.25f + 2.5f * i, -4.3f);
			TextureComponent3D highlight = Picture(MapLayer(bg.transform, "Marks"), "highlight");

			Button(root.transform, "backBtn", "Back", -7.5f, 4.3f);
			GameObject selector = Obj(root.transform, "Selector", typeof(LevelSelection), typeof(BonusLevelSelector));
			LevelSelection selection = selector.GetComponent<LevelSelection>();
			selection.lockTexture_N = Art("level_lock_N");
			selection.lockTexture_H = Art("level_lock_H");
			selection.unLockTexture_N = Art("level_unlock_N");
			selection.unLockTexture_H = Art("level_unlock_H");
			selection.lockNextLevel_H = Art("level_lockNext_H");
			selection.scoreText = Text(root.transform, "scoreText", "0", 3f, 4.5f);
			selection.coinText = Text(root.transform, "coinText", "0", 6.5f, 4.5f);
			selection.highlight = highlight.transform;
		}

		// A container on the map whose children are placed and sized in world units, whatever the
		// map's scale.
		static Transform MapLayer(Transform map, string name)
		{
			GameObject layer = Obj(map, name);
			layer.transform.localScale = new Vector3(1f / MapWidth, 1f / MapHeight, 1f);
			return layer.transform;
		}
	}
}

using UnityEngine;

namespace Example
{
	// "Level 1" to "Level 12" (scenes 2 to 13). Each level is ground to run along (boxes tagged
	// Platform whose tops are at y 0) broken by gaps to jump, with a death trigger below the
	// gaps, the hero's start at x 0, the end trigger near the far end and a wall at the end;
	// every third level ends at the boss fight trigger instead. The camera follows with CameraFollow; the enemies,
	// pickups and hazards come from PlaceWorld.
	public static partial class Scenes
	{
		public const int FirstLevelScene = 2;
		public const int LevelCount = 12;
		public const float SegmentLength = 36f;
		public const float GapWidth = 2f;

		// After the menu's registrations: the heroes replace any placeholders.
		public static void RegisterLevels()
		{
			RegisterWeaponPrefabs();
			RegisterPlayers();
			RegisterWorldPrefabs();
			for(int level = 1; level <= LevelCount; level++)
			{
				int number = level;
				Host.RegisterScene(FirstLevelScene + level - 1, "Level " + level, () => BuildLevel(number));
			}
		}

		// Ground segments: two on levels 1-4, three on 5-8, four on 9-12.
		public static int Segments(int level)
		{
			return 2 + (level - 1) / 4;
		}

		// The end trigger: 16 units before the end wall, so the hero walking on after the end still
		// has ground under him.
		public static float LevelEndX(int level)
		{
			return Segments(level) * (SegmentLength + GapWidth) - GapWidth - 16f;
		}

		static void BuildLevel(int level)
		{
			Obj(null, "GameManager", typeof(GameManager));
			EquipWeapons(WeaponManager.GetInstance());

			Transform root = Obj(null, "Level").transform;
			Transform spawn = Obj(root, "SpawnPointStart", 0f, 0.05f).transform;

			GameObject cam = BuildCamera(2.35f, typeof(CameraFollow));
			CameraFollow follow = cam.GetComponent<CameraFollow>();
			follow.target = spawn;
			follow.camSpeed = 10f;
			follow.cameraOffsetY = 2.35f;
			LevelScreens(cam.transform, false);

			// The first ground reaches far back and the last runs on past the end wall, so enemies
			// dropped in off screen land on it; "jump1" boxes at the gaps' edges make them leap.
			float x = -32f, end = LevelEndX(level) + 16f;
			for(int i = 0; i < Segments(level); i++)
			{
				float right = i == Segments(level) - 1 ? end + 30f : SegmentLength * (i + 1) + GapWidth * i;
				Box(root, "Platform" + i, (x + right) / 2f, -5f, right - x, 10f, false).tag = "Platform";
				if(i > 0)
				{
					Box(root, "GapJumpLeft" + i, x - GapWidth - 0.75f, 1f, 1.5f, 2f, true).tag = "jump1";
					Box(root, "GapJumpRight" + i, x + 0.75f, 1f, 1.5f, 2f, true).tag = "jump1";
				}
				x = right + GapWidth;
			}
			Box(root, "DeathTrigger", end / 2f, -9f, end + 120f, 2f, true);
			Box(root, "EndWall", end + 0.5f, 5f, 1f, 10f, false);
			Box(root, level % 3 == 0 ? "BossFightTrigger" : "LevelEndTrigger", LevelEndX(level), 3f, 1f, 6f, true);

			// A chapter opens with its comic; the tutorial (Tutorial keeps it before the camera)
			// shows until it has been gone through once.
			if(level % 3 == 1)
				BuildComic().transform.position = new Vector3(0f, 2.35f, -2f);
			BuildTutorial(null, false);
			PlaceWorld(root, level);
			PlaceBoss(root, level);
		}

		// A box across the play plane (the hero walks at z 0, the enemies at z 1).
		static GameObject Box(Transform parent, string name, float x, float y, float width, float height, bool trigger)
		{
			GameObject go = Obj(parent, name, x, y, typeof(MeshRenderer), typeof(BoxCollider));
			BoxCollider box = go.GetComponent<BoxCollider>();
			box.size = new Vector3(width, height, 4f);
			box.isTrigger = trigger;
			return go;
		}
	}
}

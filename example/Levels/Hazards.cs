using System.Collections.Generic;
using UnityEngine;

namespace Example
{
	// Hazards and scenery of the levels: explosive barrels (shot: Bullet sends GoBoom to the tag
	// "Explosive"), powder kegs an enemy would throw (Projectile: touching one sets it off),
	// rolling barrels, carts (MovingObstacle), fire (tag "Fire", burnt by PlayerController), the
	// bottles thrown from off screen (BottleSpawnManager loads Prefabs/BottleThrow), camera pans,
	// and the scrolling sky, tiled hills, drifting clouds, water and wagon wheels.
	public static partial class Scenes
	{
		static void RegisterHazardPrefabs()
		{
			Host.RegisterPrefab("Prefabs/FX/Blast", () => Obj(null, "Blast", typeof(MeshRenderer)));
			Host.RegisterPrefab("Prefabs/BottleThrow", BottlePrefab);
		}

		// A bottle thrown by BottleSpawnManager: a Dynamite that bursts on its first contact and
		// hurts the hero within its small radius.
		static GameObject BottlePrefab()
		{
			GameObject go = Obj(null, "BottleThrow", typeof(Rigidbody), typeof(BoxCollider), typeof(MeshRenderer), typeof(Dynamite));
			go.GetComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.3f);
			Dynamite bottle = go.GetComponent<Dynamite>();
			bottle.isBottle = true;
			bottle.thrownByPlayer = false;
			bottle.blastRadius = 1.2f;
			bottle.boomFX = Resources.Load("Prefabs/FX/Blast") as GameObject;
			Obj(go.transform, "Bottle", typeof(MeshRenderer));
			return go;
		}

		static void PlaceHazards(Transform levelRoot, int level)
		{
			List<Bounds> ground = WorldGround(levelRoot);
			float end = WorldEndX(levelRoot, ground);
			int kind = (level - 1) % 3;
			int chapter = (level - 1) / 3;
			float[] barrels = chapter < 2 ? new[] { 0.16f, 0.52f } : new[] { 0.16f, 0.52f, 0.72f };
			for(int i = 0; i < barrels.Length; i++)
				ExplosiveBarrel(levelRoot, "ExplosiveBarrel" + (i + 1), ground, end * barrels[i], false);
			Fire(levelRoot, "Fire1", ground, end * 0.3f);
			Fire(levelRoot, "Fire2", ground, end * 0.64f);
			if(kind != 1)
			{
				RollingBarrel(levelRoot, "RollingBarrel1", ground, end * 0.45f);
				RollingBarrel(levelRoot, "RollingBarrel2", ground, end * 0.8f);
			}
			if(kind == 1)
			{
				ExplosiveBarrel(levelRoot, "PowderKeg1", ground, end * 0.4f, true);
				ExplosiveBarrel(levelRoot, "PowderKeg2", ground, end * 0.86f, true);
				Cart(levelRoot, "Cart1", ground, end * 0.55f);
				Cart(levelRoot, "Cart2", ground, end * 0.92f);
			}
			if(kind == 2)
			{
				BottleSpawnManager bottles = Obj(levelRoot, "BottleSpawner", typeof(BottleSpawnManager)).GetComponent<BottleSpawnManager>();
				bottles.startingTimeInterval = 8f;
				bottles.delay = 1.5f;
				bottles.duration = 5f;
			}
			AIJumps(levelRoot, ground);
			CameraPan(levelRoot, "CameraPanUp", end * 0.35f, 1.5f);
			CameraPan(levelRoot, "CameraPanDown", end * 0.7f, -1f);
		}

		// The platforms' boxes: hazards stand on the lowest one under their x.
		static List<Bounds> WorldGround(Transform levelRoot)
		{
			List<Bounds> list = new List<Bounds>();
			foreach(Collider c in levelRoot.GetComponentsInChildren<Collider>())
				if(c.CompareTag("Platform"))
					list.Add(c.bounds);
			return list;
		}

		static float WorldEndX(Transform levelRoot, List<Bounds> ground)
		{
			foreach(Transform t in levelRoot.GetComponentsInChildren<Transform>())
				if(t.name == "LevelEndTrigger" || t.name == "BossFightTrigger")
					return t.position.x;
			float end = 60f;
			foreach(Bounds b in ground)
				end = Mathf.Max(end, b.max.x);
			return end;
		}

		// Where a thing of half width `half` stands near x: on the lowest platform that holds it,
		// moved onto the nearest one when x falls over a gap.
		static Vector3 WorldSpot(List<Bounds> ground, float x, float half)
		{
			Bounds best = new Bounds(new Vector3(x, -0.5f, 0f), new Vector3(2f * half, 1f, 1f));
			float bestDist = float.MaxValue;
			foreach(Bounds b in ground)
			{
				float lo = b.min.x + half, hi = b.max.x - half;
				if(lo > hi)
					continue;
				float at = Mathf.Clamp(x, lo, hi);
				float dist = Mathf.Abs(at - x);
				if(dist < bestDist - 0.01f || (dist < bestDist + 0.01f && b.max.y < best.max.y))
				{
					bestDist = dist;
					best = b;
				}
			}
			float bestLo = best.min.x + half, bestHi = best.max.x - half;
			return new Vector3(bestLo <= bestHi ? Mathf.Clamp(x, bestLo, bestHi) : x, best.max.y, 0f);
		}

		static BoxCollider WorldBox(GameObject go, Vector3 size, Vector3 center, bool trigger)
		{
			BoxCollider box = go.GetComponent<BoxCollider>() ?? go.AddComponent<BoxCollider>();
			box.size = size;
			box.center = center;
			box.isTrigger = trigger;
			return box;
		}

		// Shot, it blasts everyone within blastRadius, enemies and hero alike. A keg also carries
		// Projectile, the barrel an enemy throws: lying on the ground it goes off at a touch.
		static void ExplosiveBarrel(Transform levelRoot, string name, List<Bounds> ground, float x, bool keg)
		{
			GameObject go = Obj(levelRoot, name, typeof(MeshRenderer), typeof(Explosive));
			go.tag = "Explosive";
			go.transform.position = WorldSpot(ground, x, 0.4f);
			WorldBox(go, new Vector3(0.8f, 1.2f, 1f), new Vector3(0f, 0.6f, 0f), true);
			Explosive barrel = go.GetComponent<Explosive>();
			barrel.damage = keg ? 30f : 60f;
			barrel.blastRadius = keg ? 2f : 3f;
			barrel.boomFX = Resources.Load("Prefabs/FX/Blast") as GameObject;
			if(keg)
				go.AddComponent<Projectile>();
		}

		static void Fire(Transform levelRoot, string name, List<Bounds> ground, float x)
		{
			GameObject go = Obj(levelRoot, name, typeof(MeshRenderer));
			go.tag = "Fire";
			go.transform.position = WorldSpot(ground, x, 0.75f);
			WorldBox(go, new Vector3(1.5f, 1.2f, 1f), new Vector3(0f, 0.6f, 0f), true);
		}

		// Rolls along its forward (-x) once seen, and bursts at the hero's touch or when its fuse
		// runs out. The rolling body keeps to the enemies' depth (z = 1) so it never blocks the hero;
		// the trigger around it reaches the hero's depth.
		static void RollingBarrel(Transform levelRoot, string name, List<Bounds> ground, float x)
		{
			GameObject go = Obj(levelRoot, name, typeof(MeshRenderer), typeof(RollingBarrel));
			go.transform.position = WorldSpot(ground, x, 0.5f) + new Vector3(0f, 0.55f, 0f);
			go.transform.rotation = Quaternion.Euler(0f, -90f, 0f);
			CapsuleCollider reach = go.GetComponent<CapsuleCollider>();
			reach.isTrigger = true;
			reach.radius = 0.6f;
			reach.height = 1.2f;
			reach.direction = 0;
			reach.center = new Vector3(-0.5f, 0f, 0f);
			GameObject body = Obj(go.transform, "RollingBarrel", typeof(BoxCollider));
			body.transform.position = go.transform.position + new Vector3(0f, 0f, 1f);
			body.GetComponent<BoxCollider>().size = new Vector3(0.8f, 1f, 0.8f);
			Obj(body.transform, "L1_Barrel", typeof(MeshRenderer));
			RollingBarrel barrel = go.GetComponent<RollingBarrel>();
			barrel.damage = 15f;
			barrel.blastRadius = 2f;
			barrel.speed = 300f;
			barrel.timer = 4f;
			barrel.boomFX = Resources.Load("Prefabs/FX/Blast") as GameObject;
		}

		// A runaway cart: pushed along its forward (-x) once seen, it passes through and hurts
		// whoever it runs over.
		static void Cart(Transform levelRoot, string name, List<Bounds> ground, float x)
		{
			GameObject go = Obj(levelRoot, name, typeof(MeshRenderer), typeof(MovingObstacle));
			go.transform.position = WorldSpot(ground, x, 1f);
			go.transform.rotation = Quaternion.Euler(0f, -90f, 0f);
			go.rigidbody.useGravity = false;
			WorldBox(go, new Vector3(1.5f, 1.5f, 2f), new Vector3(0f, 0.75f, 0f), true);
			MovingObstacle cart = go.GetComponent<MovingObstacle>();
			cart.damage = 20f;
			cart.speed = 350f;
		}

		// At both edges of every gap: an enemy running into one leaps the gap the way it faces.
		static void AIJumps(Transform levelRoot, List<Bounds> ground)
		{
			ground.Sort((a, b) => a.min.x.CompareTo(b.min.x));
			for(int i = 0; i + 1 < ground.Count; i++)
			{
				if(ground[i + 1].min.x - ground[i].max.x < 0.5f)
					continue;
				foreach(float x in new[] { ground[i].max.x - 0.6f, ground[i + 1].min.x + 0.6f })
				{
					GameObject go = Obj(levelRoot, "AIJump", x, ground[i].max.y + 1f);
					go.tag = "jump1";
					WorldBox(go, new Vector3(0.4f, 2f, 4f), Vector3.zero, true);
				}
			}
		}

		static void CameraPan(Transform levelRoot, string name, float x, float yOffset)
		{
			GameObject go = Obj(levelRoot, name, x, 3f, typeof(CameraPan));
			WorldBox(go, new Vector3(6f, 12f, 4f), Vector3.zero, true);
			go.GetComponent<CameraPan>().yOffset = yOffset;
		}

		// Sky and hills ride with the camera: the sky's texture scrolls with the camera's moves, the
		// hill tiles drift and wrap round. Clouds drift through the level, water ripples below it,
		// a wagon's wheels turn while seen; PerformanceOptimizer drops clouds and wagon on small
		// devices.
		static void PlaceScenery(Transform levelRoot, int level)
		{
			List<Bounds> ground = WorldGround(levelRoot);
			float end = WorldEndX(levelRoot, ground);
			Transform cam = Camera.main != null ? Camera.main.transform : levelRoot;
			GameObject sky = Obj(cam, "Sky", typeof(MeshRenderer), typeof(ScrollTexture));
			sky.transform.localPosition = new Vector3(0f, 0f, 50f);
			sky.transform.localScale = new Vector3(40f, 20f, 1f);
			sky.GetComponent<ScrollTexture>().speed = 0.02f;
			GameObject hills = Obj(cam, "Hills", typeof(TextureTile));
			TextureTile tile = hills.GetComponent<TextureTile>();
			tile.speed = 0.01f;
			tile.bgTilePool = new GameObject[3];
			for(int i = 0; i < 3; i++)
			{
				GameObject piece = Obj(hills.transform, "HillTile" + (i + 1), typeof(MeshRenderer));
				piece.transform.localPosition = new Vector3(-20f * i, -2f, 40f);
				piece.transform.localScale = new Vector3(20f, 6f, 1f);
				tile.bgTilePool[i] = piece;
			}
			List<GameObject> heavy = new List<GameObject>();
			for(int i = 0; i < 2; i++)
			{
				GameObject cloud = Obj(levelRoot, "Cloud" + (i + 1), typeof(MeshRenderer), typeof(ScrollTexture));
				cloud.transform.position = new Vector3(6f + 10f * i, 6f + i, 30f);
				cloud.transform.localScale = new Vector3(4f, 1.5f, 1f);
				ScrollTexture drift = cloud.GetComponent<ScrollTexture>();
				drift.isMovingObject = true;
				drift.speed = 0.5f + 0.3f * i;
				heavy.Add(cloud);
			}
			GameObject wagon = Obj(levelRoot, "Wagon");
			wagon.transform.position = WorldSpot(ground, end * 0.25f, 1.5f) + new Vector3(0f, 0f, 3f);
			GameObject body = Obj(wagon.transform, "Body", 0f, 1.2f, typeof(MeshRenderer));
			body.transform.localScale = new Vector3(3f, 1.5f, 1f);
			for(int i = 0; i < 2; i++)
			{
				GameObject wheel = Obj(wagon.transform, "Wheel" + (i + 1), i == 0 ? -1f : 1f, 0.5f, typeof(MeshRenderer), typeof(WheelAnimator));
				Animation spin = wheel.animation;
				Loop(spin, "Wheel_Spin");
				spin.clip = spin.GetClip("Wheel_Spin");
				spin.playAutomatically = false;
			}
			heavy.Add(wagon);
			for(int i = 0; i < 2; i++)
			{
				GameObject water = Obj(levelRoot, "Water" + (i + 1), typeof(MeshRenderer), typeof(Wave));
				water.transform.position = new Vector3(end * (0.25f + 0.5f * i), -3f, -3f);
				water.transform.localScale = new Vector3(end * 0.5f, 2f, 1f);
				Wave wave = water.GetComponent<Wave>();
				wave.mesh = new Mesh();
				wave.mesh.vertices = new[] { new Vector3(-0.5f, -0.5f, 0f), new Vector3(0.5f, -0.5f, 0f), new Vector3(-0.5f, 0.5f, 0f), new Vector3(0.5f, 0.5f, 0f) };
				wave.offsetX = true;
			}
			Obj(levelRoot, "PerformanceOptimizer", typeof(PerformanceOptimizer)).GetComponent<PerformanceOptimizer>().disabledObjects = heavy.ToArray();
		}
	}
}

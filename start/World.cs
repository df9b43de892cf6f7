// The start program's gameplay scenes (3 to 6, one per world): what they hold besides the fields of
// their components. The road pieces are blank placeholders with a straight 144-unit path each, an
// obstacle slot and two coin slots, parked at (1000, 1000, 1000) where the town takes free pieces from;
// the obstacle patterns (zombies, an obstacle, pickup slots) and the prefabs that the spawns copy
// (coins, rows of coins, the ammo box; Host.cs adds the pickups of Data.randomPowerups) are blank too.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static partial class Host
{
	const int PoolSize = 10;

	static void BuildWorld(int level)
	{
		// The camera sits two levels deep: the game places its grandparent.
		GameObject holder = Child("CameraHolder", created[0].transform.parent).gameObject;
		GameObject rig = Child("CameraRig", holder.transform).gameObject;
		rig.AddComponent<Animation>();
		GameObject camera = Child("Main Camera", rig.transform).gameObject;
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.AddComponent<Animation>(); // the stage end stops the camera's animation
		created.Add(camera.AddComponent<CameraShake>());
		foreach (string pattern in Enum.GetNames(typeof(BossPaternData.bossPatternType)))
			foreach (string folder in new[] { "City", "Beach", "Forest" })
				if (Resources.Load("Patterns/BossObstacle/" + folder + "/" + pattern, typeof(GameObject)) == null)
					Resources.Register("Patterns/BossObstacle/" + folder + "/" + pattern, new GameObject(pattern));
		// ObstacleManager.bossPrefab: a holder that runs along the road once the player meets it, its
		// child "Boss" the controller, which the bullets hit; the health bar two levels under it.
		GameObject boss = new GameObject("BOSS_TEST");
		Resources.Register("Prefabs/Boss", boss);
		boss.AddComponent<SphereCollider>();
		created.Add(boss.AddComponent<FollowPathBoss>());
		GameObject bossChild = Child("Boss", boss.transform).gameObject;
		FinalBossController controller = bossChild.AddComponent<FinalBossController>();
		created.Add(controller);
		CapsuleCollider body = bossChild.AddComponent<CapsuleCollider>();
		body.height = 6;
		body.radius = 2;
		controller.hp_bar = Child("hp_bar", Child("HpBarPivot", Child("HpBarHolder", bossChild.transform)));
		ObstacleManager obstacles = (ObstacleManager)created.Find(c => c is ObstacleManager);
		obstacles.bossPrefab = boss;
		// The ground under the road, on the Default layer that the player's ground check looks for (the
		// player and its parts, e.g. its detectors, stand on a layer of their own).
		GameObject ground = Child("groundCollider", holder.transform.parent).gameObject;
		BoxCollider floor = ground.AddComponent<BoxCollider>();
		floor.center = new Vector3(0, -0.5f, 0);
		floor.size = new Vector3(100000, 1, 100000);
		((PlayerController)created.Find(c => c is PlayerController)).maska = 1;
		// The player rides the road object; its weapons and the boost (with its vehicles) ride with it.
		Transform player = created.Find(c => c is PlayerController).transform;
		player.parent = created.Find(c => c is FollowMotionPath).transform;
		player.gameObject.AddComponent<Rigidbody>();
		player.gameObject.AddComponent<CapsuleCollider>();
		player.gameObject.layer = 8;
		created.Find(c => c is WeaponManager).transform.parent = player;
		created.Find(c => c is StartBoost).transform.parent = player;
		// The obstacle spawner rides along too and meets the road's slots within 100 units.
		Contacts spawner = obstacles.gameObject.AddComponent<Contacts>();
		spawner.transform.parent = player.parent;
		spawner.radius = 100;
		spawner.names = new[] { "slot", "CoinL", "CoinR" }.Concat(pickupSlots).ToArray();
		// The road's obstacle patterns stand apart from the spawner, parked at x = -3000 where the
		// spawner takes free ones from; each pattern serves every straight pool and the curve pool.
		Transform patterns = new GameObject("Patterns").transform;
		typeof(ObstacleManager).GetField("patternRoot", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(obstacles, patterns);
		GameObject[] road = Enumerable.Range(0, RoadPatterns).Select(i => Pattern("Pattern" + i, patterns)).ToArray();
		foreach (var pool in typeof(ObstacleManager).GetFields())
			if (pool.Name.StartsWith("_pool_straight_") || pool.Name == "_pool_curve_easy")
				((List<GameObject>)pool.GetValue(obstacles)).AddRange(road);
		// What the spawns copy: the zombies' coin, the big coin, the ammo box (the pickup is its
		// child) and the rows of coins of the coin slots.
		Prefab("Coin");
		obstacles._coinBig = Prefab("CoinBig");
		obstacles.ammoBox = Prefab("AmmoBoxHolder", "AmmoBox");
		obstacles.CoinsL = new[] { Prefab("CoinsL", "Coin", 5) };
		obstacles.CoinsR = new[] { Prefab("CoinsR", "Coin", 5) };
		// Its tutorial obstacles (the road's first slots on the first map): blank patterns.
		for (int i = 0; i < 3; i++)
		{
			obstacles._pool_tutObstacles.Add(Child("TutorialPattern" + i, patterns).gameObject);
		}
		// MainGameManager's pools of effects, shells and bullets: a few hidden objects each.
		MainGameManager game = (MainGameManager)created.Find(c => c is MainGameManager);
		foreach (var field in typeof(MainGameManager).GetFields())
			if (field.FieldType == typeof(PoolSpawnManager))
			{
				PoolSpawnManager pool = (PoolSpawnManager)Add(typeof(PoolSpawnManager), game.transform, field.Name);
				pool.prefab = new System.Collections.Generic.List<GameObject>();
				for (int i = 0; i < 4; i++)
				{
					GameObject thing = Hidden(field.Name + i, pool.transform).gameObject;
					if (field.Name.StartsWith("bullet"))
					{
						created.Add(field.Name == "bulletRocketPool" ? thing.AddComponent<RocketBullet>() : thing.AddComponent<BaseBullet>());
						Contacts hits = thing.AddComponent<Contacts>();
						hits.radius = 1.5f;
						hits.names = new[] { "Zombie", "ZombieManhole", "BarellObject", "Boss", "ZombieRoll", "obstacle" };
					}
					else
					{
						thing.AddComponent<Rigidbody>();
						thing.AddComponent<ParticleEmitter>();
						thing.AddComponent<Animator>();
					}
					pool.prefab.Add(thing);
				}
				field.SetValue(game, pool);
			}
	}

	static void BuildTown(Component c)
	{
		ProceruralTown town = (ProceruralTown)c;
		town.sceneEnviroment = (Enviroment)(Application.loadedLevel - GlobalVariables.FIRST_GAME_PLAY_SCENE_INDEX + 1);
		LevelList list = (LevelList)Add(typeof(LevelList), town.gameObject);
		list.levels = new System.Collections.Generic.List<GameObject>();
		for (int i = 0; i < Data.action.enviroments[(int)town.sceneEnviroment - 1].numberOfLevels; i++)
			list.levels.Add(Add(typeof(QueuedProcedure), town.transform, "Level" + (i + 1)).gameObject);
		foreach (var pool in typeof(ProceruralTown).GetFields())
			if (pool.FieldType == typeof(GameObject[]))
			{
				GameObject[] pieces = new GameObject[PoolSize];
				for (int i = 0; i < PoolSize; i++)
				{
					SimpleCityPart part = (SimpleCityPart)Add(typeof(SimpleCityPart), town.transform, pool.Name + i);
					part.motionPath = part.gameObject.AddComponent<MotionPath>();
					part.motionPath.controlPoints = new[] { new Vector3(0, 0, 72), new Vector3(0, 0, 0), new Vector3(0, 0, -72) };
					part.slot = Child("slot", part.transform).gameObject.AddComponent<ObstacleSlot>();
					// A straight piece's slot takes the straight patterns; a corner's none (but the boss round's).
					part.slot.slotType = pool.Name.StartsWith("turn") ? 0 : 1;
					part.slot.gameObject.AddComponent<BoxCollider>();
					// The coin slots beside the road.
					foreach (var (name, x) in new[] { ("CoinL", -3f), ("CoinR", 3f) })
					{
						Component coins = Child(name, part.transform).gameObject.AddComponent<ObstacleSlot>();
						coins.transform.localPosition = new Vector3(x, 0, 36);
						coins.gameObject.AddComponent<BoxCollider>();
					}
					part.transform.position = Vector3.one * 1000f;
					pieces[i] = part.gameObject;
				}
				pool.SetValue(town, pieces);
			}
	}

	/// <summary>The road's obstacle patterns, shared by the pools that take them.</summary>
	const int RoadPatterns = 5;
	/// <summary>The slots of a pattern where ObstacleManager may spawn a pickup.</summary>
	static readonly string[] pickupSlots = { "RandomMiniGame", "AmmoBoxSlot", "RandomMagnet", "RandomRocket", "RandomBigCoin", "RandomMultiplierPickUp" };

	/// <summary>An obstacle pattern: two zombies and an obstacle ahead in the lanes, and the pickup slots.</summary>
	static GameObject Pattern(string name, Transform parent)
	{
		Transform pattern = Child(name, parent);
		Transform zombies = Child("Zombies", pattern), obstacle = Child("obstacle", Child("Obstacle", pattern));
		obstacle.localPosition = new Vector3(0, 0, 30);
		obstacle.gameObject.AddComponent<BoxCollider>();
		pattern.gameObject.AddComponent<ObstacleRestarter>().zombies = new[] { -3f, 3f }.Select(x =>
		{
			Component zombie = Add(typeof(BaseZombie), zombies, "Zombie");
			zombie.transform.localPosition = new Vector3(x, 0, 20);
			zombie.gameObject.AddComponent<BoxCollider>();
			return zombie.gameObject;
		}).ToArray();
		for (int i = 0; i < pickupSlots.Length; i++)
		{
			Transform slot = Child(pickupSlots[i], pattern);
			slot.localPosition = new Vector3(i % 3 * 3 - 3, 0, -10 - 5 * i);
			slot.gameObject.AddComponent<BoxCollider>();
		}
		pattern.position = Vector3.one * -3000f;
		return pattern.gameObject;
	}

	/// <summary>A prefab of the scenes (an asset, not in the scene) made once per start: an object with a
	/// collider, or a holder of `count` such objects named `child`, 4 units apart along the road.</summary>
	static GameObject Prefab(string name, string child = null, int count = 1)
	{
		GameObject prefab = (GameObject)Resources.Load("Prefabs/" + name, typeof(GameObject));
		if (prefab != null)
			return prefab;
		prefab = new GameObject(name);
		if (child == null)
			prefab.AddComponent<BoxCollider>();
		for (int i = 0; child != null && i < count; i++)
		{
			Transform thing = Child(child, prefab.transform);
			thing.localPosition = new Vector3(0, 0, 4 * i);
			thing.gameObject.AddComponent<BoxCollider>();
		}
		Resources.Register("Prefabs/" + name, prefab);
		return prefab;
	}

	static Component Add(Type t, GameObject on)
	{
		Component c = on.AddComponent(t);
		created.Add(c);
		return c;
	}
}

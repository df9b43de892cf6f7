// The start program's gameplay scenes (3 to 6, one per world): what they hold besides the fields of
// their components. The road pieces are blank placeholders with a straight 144-unit path each,
// parked at (1000, 1000, 1000) where the town takes free pieces from.
using System;
using UnityEngine;

public static partial class Host
{
	const int PoolSize = 10;

	static void BuildWorld(int level)
	{
		GameObject rig = new GameObject("CameraRig");
		rig.transform.parent = created[0].transform.parent;
		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.transform.parent = rig.transform;
		camera.AddComponent<Camera>();
		created.Add(camera.AddComponent<CameraShake>());
		foreach (string pattern in Enum.GetNames(typeof(BossPaternData.bossPatternType)))
			foreach (string folder in new[] { "City", "Beach", "Forest" })
				if (Resources.Load("Patterns/BossObstacle/" + folder + "/" + pattern, typeof(GameObject)) == null)
					Resources.Register("Patterns/BossObstacle/" + folder + "/" + pattern, new GameObject(pattern));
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
					part.slot = (ObstacleSlot)Add(typeof(ObstacleSlot), part.transform, "slot");
					part.slot.slotType = 1;
					part.transform.position = Vector3.one * 1000f;
					pieces[i] = part.gameObject;
				}
				pool.SetValue(town, pieces);
			}
	}

	static Component Add(Type t, GameObject on)
	{
		Component c = on.AddComponent(t);
		created.Add(c);
		return c;
	}
}

// The start program's slot machine (scene 1) and bonus mini game (gameplay scenes): what the scenes hold
// besides the fields of their components.
using System.Linq;
using UnityEngine;

public static partial class Host
{
	/// <summary>Three reels, each with the seven winning patterns named after the prize ids; and the eyeball
	/// counters of GameManager, each in the badge that shows or hides it (the results' one on the results).</summary>
	static void BuildSlotMachine(Component c)
	{
		SlotMachineManager slot = (SlotMachineManager)c;
		SlotMachinePatternList[] reels = new SlotMachinePatternList[3];
		for (int r = 0; r < 3; r++)
		{
			reels[r] = (SlotMachinePatternList)Add(typeof(SlotMachinePatternList), c.transform, "Reel" + (r + 1));
			reels[r].patterns = new[] { "AmmoClip", "AmmoClips", "5Energy", "Boost", "1000Coins", "3000Coins", "Nuke" }.Select((id, i) =>
			{
				Transform pattern = Child(id, reels[r].transform);
				pattern.localPosition = Vector3.down * reels[r].patternHeight * i;
				return pattern.gameObject;
			}).ToArray();
		}
		(slot.slotList1, slot.slotList2, slot.slotList3) = (reels[0], reels[1], reels[2]);
		GameManager gm = created.OfType<GameManager>().First();
		gm.eyeCounterLabelIntro = Badge("eyeCounterLabelIntro", gm.transform);
		gm.eyecounterLabelResults = Badge("eyecounterLabelResults", created.OfType<RewardContent>().First().transform);
	}

	/// <summary>The mini game's controller plays its music, its player moves by a CharacterController and
	/// its camera (the one CameraFollowMG moves) is orthographic; the sections it climbs are 22 prefabs. Also MainGameManager.eyeballObject,
	/// the eyeball that kills drop: a prefab, a holder whose child "EyeBall" the player collects.</summary>
	static void BuildMiniGame(Component c)
	{
		c.gameObject.AddComponent<AudioSource>();
		created.OfType<PlayerControlerMG>().First().gameObject.AddComponent<CharacterController>();
		Camera camera = created.OfType<CameraFollowMG>().First().gameObject.AddComponent<Camera>();
		camera.orthographic = true;
		camera.transform.position = new Vector3(0, 2.8611f, -10);
		created.OfType<MapSpawnMG1>().First().patterns = Enumerable.Range(1, 22).Select(i =>
		{
			GameObject pattern = new GameObject("MiniGamePattern" + i) { tag = "Map" };
			Resources.Register("Prefabs/MiniGame/" + pattern.name, pattern);
			return pattern;
		}).ToArray();
		GameObject eyeball = new GameObject("EyeBallHolder");
		GameObject eye = Child("EyeBall", eyeball.transform).gameObject;
		eye.AddComponent<BoxCollider>();
		eye.AddComponent<EyeBall>().eyeModel = Child("Model", eye.transform);
		Resources.Register("Prefabs/EyeBall", eyeball);
		created.OfType<MainGameManager>().First().eyeballObject = eyeball;
	}
}

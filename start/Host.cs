// The start program's host: does the engine's part for the game's scripts. It creates the objects that
// each scene holds (with the game's own components, their fields filled by Placeholders), runs the
// engine stand-in's frame loop, turns steps into what a player does (taps, swipes, waits, the
// collisions that the engine would report) and prints what the player would see.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Host
{
	/// <summary>The game's components of each scene, one object each (scenes 3 to 6 are the four worlds).</summary>
	static readonly Type[][] scenes =
	{
		new[] { typeof(Data), typeof(InitPlugins), typeof(DoOnMainThread), typeof(IgnoreTimeScale), typeof(SystemConnectionPopup), typeof(Adds), typeof(ParseBackend) },
		new[] { typeof(GameManager), typeof(SfxManager), typeof(ShopManager), typeof(ShopCharacter), typeof(ZombieRush.Mission.MissionManager), typeof(LevelSelection.LevelSelectionManager),
			typeof(ZombieRush.Player.RewardManager), typeof(ZombieRush.Event.EventManager), typeof(IAP_Manager), typeof(PopUpManager), typeof(Translator), typeof(LeaderBoard),
			typeof(LocationManager), typeof(RankPopup), typeof(RewardPopUp), typeof(RewardContent), typeof(NotificationManager), typeof(SlotMachineManager),
			typeof(MiniGameInitScreen), typeof(TutorialTips), typeof(ComboMultiplierController), typeof(BossManager), typeof(AssetBundlesLoader) },
		new[] { typeof(EnvironmentGamePlaySceneLoader) },
	};
	static readonly Type[] world = { typeof(ProceruralTown), typeof(LevelList), typeof(MainGameManager), typeof(ObstacleManager), typeof(PlayerController), typeof(WeaponManager),
		typeof(CameraShake), typeof(FinalBossController), typeof(StartBoost), typeof(Tutorial), typeof(BossIntroduction), typeof(GameControlerMG1) };

	static List<Component> created;

	/// <summary>Starts the engine at scene 0 and runs until the first screen shows.</summary>
	public static void Boot()
	{
		Engine.Reset();
		Engine.SceneLoader = Load;
		Resources.Register("Prefabs/Parse/DevelopmentParseInitializer", new GameObject("ParseInitializer"));
		Load(0);
		Engine.Run(1f);
	}

	static void Load(int level)
	{
		created = new List<Component>();
		Type[] types = level < scenes.Length ? scenes[level] : world;
		GameObject root = new GameObject("Scene" + level);
		root.SetActive(false);
		foreach (Type t in types)
			Live(t, root.transform);
		if (level == 1)
			foreach (GuiButton.ButtonType b in Enum.GetValues(typeof(GuiButton.ButtonType)))
				((GuiButton)Add(typeof(GuiButton), root.transform, b.ToString())).buttonType = b;
		for (int i = 0; i < created.Count; i++)
			Placeholders.Fill(created[i], t => Live(t, root.transform));
		if (level <= 1)
			UnityEngine.Object.DontDestroyOnLoad(root);
		root.SetActive(true);
	}

	static Component Live(Type t, Transform root)
	{
		Component c = created.FirstOrDefault(x => t.IsInstanceOfType(x)) ?? (Component)UnityEngine.Object.FindObjectOfType(t);
		return c != null || t.IsAbstract ? c : Add(t, root, t.Name);
	}

	static Component Add(Type t, Transform root, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = root;
		Component c = go.AddComponent(t);
		created.Add(c);
		return c;
	}

	/// <summary>One step of a player: a tap on an object by name, swipe:left|right|up|down, wait:seconds,
	/// hit:name (the player runs into an object of that name), key:Escape.</summary>
	public static void Do(string step)
	{
		string[] parts = step.Split(':');
		switch (parts[0])
		{
			case "wait":
				Engine.Run(float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture));
				return;
			case "key":
				KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), parts[1]);
				Input.SetKey(key, true);
				Engine.Frame();
				Input.SetKey(key, false);
				break;
			case "swipe":
				Swipe(parts[1]);
				break;
			case "hit":
				Hit(parts[1]);
				break;
			default:
				GameObject target = Find(step);
				if (target == null)
					throw new ArgumentException("nothing to tap named " + step);
				target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
				break;
		}
		Engine.Run(1f);
	}

	public static GameObject Find(string name)
	{
		GameObject[] all = (GameObject[])Resources.FindObjectsOfTypeAll(typeof(GameObject));
		return all.Where(g => g.name == name).OrderByDescending(g => g.activeInHierarchy).FirstOrDefault();
	}

	static void Swipe(string direction)
	{
		Vector2 from = new Vector2(Screen.width / 2f, Screen.height / 2f);
		float dx = direction == "left" ? -1 : direction == "right" ? 1 : 0, dy = direction == "down" ? -1 : direction == "up" ? 1 : 0;
		Vector2 to = new Vector2(from.x + dx * Screen.dpi, from.y + dy * Screen.dpi);
		Input.SetTouches(new Touch { fingerId = 0, position = from, phase = TouchPhase.Began });
		Engine.Frame();
		Input.SetTouches(new Touch { fingerId = 0, position = to, deltaPosition = new Vector2(to.x - from.x, to.y - from.y), phase = TouchPhase.Moved });
		Engine.Frame();
		Input.SetTouches(new Touch { fingerId = 0, position = to, phase = TouchPhase.Ended });
		Engine.Frame();
		Input.SetTouches();
	}

	static void Hit(string name)
	{
		GameObject thing = new GameObject(name);
		Collider collider = thing.AddComponent<BoxCollider>();
		PlayerController.instance.gameObject.SendMessage("OnTriggerEnter", collider, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>What a player would see: the current menu and the texts of the labels that show.</summary>
	public static string Show()
	{
		StringBuilder s = new StringBuilder();
		s.Append("== ").Append(GameManager.action != null ? GameManager.action.currentMenu.ToString() : "login").AppendLine(" ==");
		foreach (UILabel label in (UILabel[])UnityEngine.Object.FindObjectsOfType(typeof(UILabel)))
			if (!string.IsNullOrEmpty(label.text))
				s.Append(label.name).Append(": ").AppendLine(label.text.Replace("\n", " "));
		return s.ToString();
	}
}

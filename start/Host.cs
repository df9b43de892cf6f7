// The start program's host: does the engine's part for the game's scripts. It creates the objects that
// each scene holds (with the game's own components, their fields filled by Placeholders), runs the
// engine stand-in's frame loop, turns steps into what a player does (taps, swipes, waits, the
// collisions that the engine would report) and prints what the player would see.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public static partial class Host
{
	/// <summary>The game's components of each scene, one object each (scenes 3 to 6 are the four worlds).</summary>
	static readonly Type[][] scenes =
	{
		new[] { typeof(Data), typeof(InitPlugins), typeof(DoOnMainThread), typeof(IgnoreTimeScale), typeof(SystemConnectionPopup), typeof(Adds), typeof(ParseBackend) },
		new[] { typeof(GameManager), typeof(SfxManager), typeof(ShopManager), typeof(ShopCharacter), typeof(ZombieRush.Mission.MissionManager), typeof(LevelSelection.LevelSelectionManager),
			typeof(ZombieRush.Player.RewardManager), typeof(ZombieRush.Event.EventManager), typeof(IAP_Manager), typeof(PopUpManager), typeof(Translator), typeof(LeaderBoard),
			typeof(LocationManager), typeof(RankPopup), typeof(RewardPopUp), typeof(RewardContent), typeof(NotificationManager), typeof(SlotMachineManager),
			typeof(MiniGameInitScreen), typeof(TutorialTips), typeof(ComboMultiplierController), typeof(BossManager), typeof(AssetBundlesLoader), typeof(HintsManager), typeof(TakeScreenshot), typeof(ZombieRush.UI.PlayerRankContent), typeof(ZombieRush.UI.EventIcon), typeof(ZombieRush.Event.EventContent),
			typeof(ZombieRush.UI.EventRewardPopup), typeof(ZombieRush.UI.EventTutorialContent) },
		new[] { typeof(EnvironmentGamePlaySceneLoader) },
	};
	static readonly Type[] world = { typeof(ProceruralTown), typeof(LevelList), typeof(MainGameManager), typeof(ObstacleManager), typeof(PlayerController), typeof(WeaponManager),
		typeof(FollowMotionPath), typeof(PathTweenGUI), typeof(FinalBossController), typeof(StartBoost), typeof(Tutorial), typeof(BossIntroduction), typeof(GameControlerMG1) };

	/// <summary>Buttons that the scenes wire to a component's method in the inspector: name, component, method.</summary>
	static readonly (string, Type, string)[] wired =
	{
		("FB_Login", typeof(ParseBackend), "OnFbLoginClicked"), ("Guest_Login", typeof(ParseBackend), "OnGuestLoginButton"),
		("RetryInternet", typeof(ParseBackend), "RetryInternetConnection"), ("BackFromNoInternet", typeof(ParseBackend), "BackFromNoInternetPopupInPreloadScene"),
		("LevelPlay", typeof(LevelSelection.LevelSelectionManager), "PlayButtonClick"), ("LevelExit", typeof(LevelSelection.LevelSelectionManager), "ExitButtonClick"),
		("LevelSelected", typeof(LevelSelection.LevelSelectionManager), "SelectedLevelClick"),
		("RewardSkip", typeof(RewardContent), "SkipAnime"), ("RewardContinue", typeof(RewardContent), "ShowResultScreen"),
		("RankPopupClose", typeof(RankPopup), "HideRankPopup"), ("RewardPopUpClose", typeof(RewardPopUp), "ClosePopUp"),
		("EventClose", typeof(ZombieRush.Event.EventContent), "Hide"), ("EventRewardClose", typeof(ZombieRush.UI.EventRewardPopup), "Hide"),
		("EventTutorialIcon", typeof(ZombieRush.UI.EventTutorialContent), "OnEventIconClicked"), ("EventTutorialContinue", typeof(ZombieRush.UI.EventTutorialContent), "OnTapToContinue"),
		("RankIcon", typeof(ZombieRush.UI.PlayerRankContent), "ToggleRankPopup"), ("StartBoostTutorialDone", typeof(StartBoost), "FinishStartBoostTutorial"),
	};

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
		Placeholders.Added = created.Add;
		Type[] types = level < scenes.Length ? scenes[level] : world;
		GameObject root = new GameObject("Scene" + level);
		root.SetActive(false);
		foreach (Type t in types)
			Live(t, root.transform);
		if (level == 1)
			foreach (GuiButton.ButtonType b in Enum.GetValues(typeof(GuiButton.ButtonType)))
				((GuiButton)Add(typeof(GuiButton), root.transform, b.ToString())).buttonType = b;
		if (level >= scenes.Length)
			BuildWorld(level);
		foreach (Component c in created.ToArray())
			if (builders.TryGetValue(c.GetType(), out Action<Component> build))
				build(c);
		for (int i = 0; i < created.Count; i++)
			Placeholders.Fill(created[i], t => Live(t, root.transform));
		foreach (var (name, type, method) in wired)
		{
			MonoBehaviour target = (MonoBehaviour)created.FirstOrDefault(type.IsInstanceOfType);
			if (target == null)
				continue;
			GameObject button = target is ParseBackend login && name.EndsWith("_Login") ? login.buttons[(int)Enum.Parse(typeof(LoginButtons), name)] : new GameObject();
			button.name = name;
			if (button.transform.parent == null)
				button.transform.parent = target.transform;
			button.AddComponent<UIButton>().onClick.Add(new EventDelegate(target, method));
		}
		// As in a scene, its objects stand at the top of the hierarchy.
		foreach (Transform top in root.transform.Cast<Transform>().ToArray())
		{
			bool active = top.gameObject.activeSelf;
			top.gameObject.SetActive(false);
			top.parent = null;
			if (level <= 1)
				UnityEngine.Object.DontDestroyOnLoad(top.gameObject);
			top.gameObject.SetActive(active);
		}
		UnityEngine.Object.Destroy(root);
	}

	static Component Live(Type t, Transform root)
	{
		Component c = created.FirstOrDefault(x => t.IsInstanceOfType(x)) ?? (Component)UnityEngine.Object.FindObjectOfType(t);
		return c != null || t.IsAbstract ? c : Add(t, root, t.Name);
	}

	/// <summary>What a scene holds under a component besides its fields: built in code where it is a repeat.</summary>
	static readonly Dictionary<Type, Action<Component>> builders = new Dictionary<Type, Action<Component>>
	{
		[typeof(LevelSelection.LevelSelectionManager)] = c =>
		{
			int number = 0;
			for (int w = 0; w < Data.action.enviroments.Length; w++)
			{
				var section = (LevelSelection.LSWorldSection)Add(typeof(LevelSelection.LSWorldSection), c.transform, "World" + (w + 1));
				section.worldOrder = w;
				for (int i = 1; i <= Data.action.enviroments[w].numberOfLevels; i++)
				{
					var button = (LevelSelection.LSLevelButton)Add(typeof(LevelSelection.LSLevelButton), section.transform, "Level" + ++number);
					button.levelNumber = i;
					button.worldSection = section;
					button.gameObject.AddComponent<BoxCollider>();
				}
			}
		},
		[typeof(ProceruralTown)] = BuildTown,
		[typeof(WeaponManager)] = c =>
		{
			foreach (WeaponType type in new[] { WeaponType.shotgun, WeaponType.sniper, WeaponType.rocketLuncher, WeaponType.fourBarrels })
				((BaseWeapon)Add(typeof(BaseWeapon), c.transform, type.ToString())).type = type;
		},
	};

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

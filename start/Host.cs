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
		new[] { typeof(Data), typeof(InitPlugins), typeof(DoOnMainThread), typeof(IgnoreTimeScale), typeof(SystemConnectionPopup), typeof(Adds), typeof(ParseBackend), typeof(ZombieRush.Event.EventManager) },
		new[] { typeof(GameManager), typeof(SfxManager), typeof(ShopManager), typeof(ShopCharacter), typeof(ZombieRush.Mission.MissionManager), typeof(MissionManager), typeof(LevelSelection.LevelSelectionManager),
			typeof(ZombieRush.Player.RewardManager), typeof(IAP_Manager), typeof(PopUpManager), typeof(Translator), typeof(LeaderBoard),
			typeof(LocationManager), typeof(RankPopup), typeof(RewardPopUp), typeof(RewardContent), typeof(NotificationManager), typeof(SlotMachineManager),
			typeof(MiniGameInitScreen), typeof(TutorialTips), typeof(ComboMultiplierController), typeof(BossManager), typeof(AssetBundlesLoader), typeof(HintsManager), typeof(TakeScreenshot), typeof(ZombieRush.UI.PlayerRankContent), typeof(ZombieRush.UI.EventIcon), typeof(ZombieRush.Event.EventContent),
			typeof(ZombieRush.UI.EventRewardPopup), typeof(ZombieRush.UI.EventTutorialContent), typeof(UpperbarFixer) },
		new[] { typeof(EnvironmentGamePlaySceneLoader) },
	};
	static readonly Type[] world = { typeof(ProceruralTown), typeof(LevelList), typeof(MainGameManager), typeof(ObstacleManager), typeof(PlayerController), typeof(WeaponManager),
		typeof(FollowMotionPath), typeof(PathTweenGUI), typeof(StartBoost), typeof(Tutorial), typeof(BossIntroduction), typeof(GameControlerMG1),
		typeof(PlayerControlerMG), typeof(MapSpawnMG1), typeof(CameraFollowMG), typeof(ShutterEvent) };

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
		("RankIcon", typeof(ZombieRush.UI.PlayerRankContent), "ToggleRankPopup"), ("RetryConnection", typeof(SystemConnectionPopup), "OnClick"),
	};

	static List<Component> created;

	/// <summary>Starts the engine at scene 0 and runs until the first screen shows.</summary>
	public static void Boot()
	{
		Engine.Reset();
		FreshStatics();
		LocalServer.Start();
		PluginsHost.Reset();
		Engine.SceneLoader = Load;
		Resources.Register("Prefabs/Parse/DevelopmentParseInitializer", new GameObject("ParseInitializer"));
		Load(0);
		Engine.Run(1f);
	}

	static Dictionary<System.Reflection.FieldInfo, object> statics;

	/// <summary>A start of the app is a new process: the game's static fields go back to their first values.</summary>
	static void FreshStatics()
	{
		var fields = typeof(GameManager).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters)
			.SelectMany(t => t.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
			.Where(f => !f.IsLiteral && !f.IsInitOnly);
		if (statics == null)
			statics = fields.ToDictionary(f => f, f => f.GetValue(null));
		else
			foreach (var field in statics)
				field.Key.SetValue(null, field.Value);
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
			GameObject button;
			if (target is ParseBackend login && name.EndsWith("_Login"))
				button = login.buttons[(int)Enum.Parse(typeof(LoginButtons), name)];
			else if (target is RewardContent reward && name == "RewardContinue")
			{
				// The reward screen takes its tap to continue once its collider is switched on at the end.
				button = reward.tapToContinueCollider.gameObject;
				button.GetComponent<Collider>().enabled = false;
			}
			else
				button = Child(name, target.transform).gameObject;
			button.name = name;
			button.AddComponent<UIButton>().onClick.Add(new EventDelegate(target, method));
		}
		PlaceScreens(root.transform);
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
			// The worlds scroll in one view; a world and a level take their numbers from their places.
			int number = 0;
			Transform view = Child("ScrollView", c.transform);
			view.gameObject.AddComponent<UIScrollView>();
			for (int w = 0; w < Data.action.enviroments.Length; w++)
			{
				Component section = Add(typeof(LevelSelection.LSWorldSection), view, "World" + (w + 1));
				for (int i = 1; i <= Data.action.enviroments[w].numberOfLevels; i++)
					Add(typeof(LevelSelection.LSLevelButton), section.transform, "Level" + ++number).gameObject.AddComponent<BoxCollider>();
			}
		},
		[typeof(RewardContent)] = c =>
		{
			// The reward screen's groups scroll in one view.
			Transform view = Child("ScrollView", c.transform);
			view.gameObject.AddComponent<UIScrollView>();
			RewardContent r = (RewardContent)c;
			r.groupEventProgress = Child("groupEventProgress", view);
			r.groupRankProgress = Child("groupRankProgress", view);
			r.groupItemsUnlock = Child("groupItemsUnlock", view);
			r.groupStageUnlocked = Child("groupStageUnlocked", view);
			// The counters count up from the number their labels show.
			UILabel Counter(string name) { UILabel l = Child(name, c.transform).gameObject.AddComponent<UILabel>(); l.text = "0"; return l; }
			r.stageItemLabel_1 = Counter("stageItemLabel_1");
			r.stageItemLabel_3 = Counter("stageItemLabel_3");
		},
		[typeof(ComboMultiplierController)] = c =>
		{
			// A kill's score popup fades, and then the copy destroys itself.
			GameObject popup = new GameObject("ScoreFloatingText");
			popup.AddComponent<UILabel>();
			TweenAlpha fade = popup.AddComponent<TweenAlpha>();
			fade.to = 0f;
			fade.onFinished.Add(new EventDelegate(popup.AddComponent<DestroyMe>(), "DestroyOnDemand"));
			Resources.Register("Prefabs/ScoreFloatingText", popup);
		},
		[typeof(ZombieRush.UI.EventRewardPopup)] = c =>
		{
			// The popup's panel starts hidden; its component stays live to be found.
			((ZombieRush.UI.EventRewardPopup)c).popupTransform = Hidden("EventRewardPanel", c.transform);
		},
		// The pickups that the road spawns, by the names that the player meets them by.
		[typeof(Data)] = c => ((Data)c).randomPowerups = new[] { "RocketLuncher", "Magnet", "MiniGameStarter", "4 Barrel Shotgun", "Sniper", "MultiplierPickup", "CrazyRidePickUp" }
			.Select(name => Prefab(name)).ToArray(),
		[typeof(ProceruralTown)] = BuildTown,
		[typeof(ParseBackend)] = BuildLogin, [typeof(GameManager)] = c => { BuildShare(c); BuildHud((GameManager)c); },
		[typeof(ShopManager)] = BuildShop, [typeof(ShopCharacter)] = BuildShopCharacter,
		[typeof(WeaponManager)] = c =>
		{
			foreach (WeaponType type in new[] { WeaponType.shotgun, WeaponType.sniper, WeaponType.rocketLuncher, WeaponType.fourBarrels })
			{
				BaseWeapon weapon = (BaseWeapon)Add(typeof(BaseWeapon), c.transform, type.ToString());
				weapon.type = type;
				created.Add(weapon.gameObject.AddComponent<LaserCast>());	// its crosshairs
			}
		},
		[typeof(Tutorial)] = c => c.gameObject.AddComponent<Animator>(),	// the hand's gestures
		[typeof(LocationManager)] = BuildMenus,
		[typeof(SlotMachineManager)] = BuildSlotMachine,
		[typeof(PopUpManager)] = c => ((PopUpManager)c).timerGameObjects = Enumerable.Range(0, 5).Select(i =>
		{
			// A power-up timer slot: its background is a sprite that empties as the time runs out.
			Transform background = Child("timerBackground" + i, c.transform);
			background.gameObject.AddComponent<UISprite>();
			return new PopUpManager.TimerPopUpGameObjects { timerBackground = background };
		}).ToArray(),
		[typeof(GameControlerMG1)] = BuildMiniGame,
	};

	static Component Add(Type t, Transform root, string name)
	{
		Component c = Child(name, root).gameObject.AddComponent(t);
		created.Add(c);
		return c;
	}

	/// <summary>One step of a player: a tap on an object by name, tap (on the screen), swipe:left|right|up|down, wait:seconds,
	/// hit:name (the player runs into an object of that name), put:name[:count] (they stand ahead), tilt:x (the phone tilted, x in g), key:Escape,
	/// resume (the player leaves the app, e.g. for the browser, and comes back), drag:name:y (a scroll view dragged up by y).</summary>
	public static void Do(string step)
	{
		string[] parts = step.Split(':');
		switch (parts[0])
		{
			case "wait":
				Engine.Run(float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture));
				Settle();
				return;
			case "resume":
				Engine.SetPaused(true);
				Engine.SetPaused(false);
				break;
			case "key":
				KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), parts[1]);
				Input.SetKey(key, true);
				Engine.Frame();
				Input.SetKey(key, false);
				break;
			case "swipe":
				Swipe(parts[1]);
				break;
			case "tap":
				Swipe("");
				break;
			case "drag":
				Drag(Find(parts[1]).GetComponent<UIScrollView>(), float.Parse(parts[2], System.Globalization.CultureInfo.InvariantCulture));
				break;
			case "hit":
				Hit(parts[1]);
				break;
			case "tilt":
				Input.SetAcceleration(new Vector3(float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture), 0, 0));
				break;
			case "put":
				for (int i = parts.Length > 2 ? int.Parse(parts[2]) : 1; i > 0; i--)
					Put(parts[1]);
				return; // they stand there as the next step begins
			default:
				GameObject target = Find(step);
				if (target == null)
					throw new ArgumentException("nothing to tap named " + step);
				if (!target.activeInHierarchy || target.GetComponent<Collider>() is Collider hit && !hit.enabled)
					break; // as a touch, a hidden object or a disabled collider takes no tap
				target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
				break;
		}
		Engine.Run(1f);
		Settle();
	}

	static int backEndCalls;

	/// <summary>The back end's replies and downloads come on worker threads in real time, while frames here run
	/// faster than real time: after a step that called the back end or left a download in flight, the worker
	/// threads are let finish, then a second of frames runs for what the game does with the replies; again
	/// while that calls the back end or downloads (at most 3 s of real time).</summary>
	static void Settle()
	{
		var clock = System.Diagnostics.Stopwatch.StartNew();
		while (clock.ElapsedMilliseconds < 3000 && (backEndCalls != PluginsHost.BackEndCalls || Engine.Downloads > 0 || !DoOnMainThread.ExecuteOnMainThread.IsEmpty))
		{
			backEndCalls = PluginsHost.BackEndCalls;
			for (int quiet = 0; quiet < 3 && clock.ElapsedMilliseconds < 3000; )
			{
				System.Threading.Thread.Sleep(1);
				quiet = System.Threading.ThreadPool.PendingWorkItemCount == 0 && Engine.Downloads == 0 && PluginsHost.BackEndCallsInFlight == 0 ? quiet + 1 : 0;
			}
			Engine.Run(1f);
		}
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
		// What stands on the road under that name (the boss), else a new one: as the road's pickups
		// (eyeball, ammo box), the child of its holder.
		Collider collider = Find(name)?.GetComponent<Collider>();
		GameObject thing = collider != null && collider.gameObject.activeInHierarchy ? collider.gameObject : new GameObject(name);
		if (thing != collider?.gameObject)
		{
			thing.transform.parent = new GameObject(name + "Holder").transform;
			collider = thing.AddComponent<BoxCollider>();
		}
		// In the mini game its own player meets what it meets by tag (Coin, Reward).
		if (GameControlerMG1.action != null && GameControlerMG1.action.isInMiniGame)
		{
			thing.tag = name;
			PlayerControlerMG.action.SendMessage("OnTriggerEnter", collider);
			return;
		}
		// The player's colliders and those of what it carries (the boost vehicle) meet it.
		PlayerController.instance.gameObject.BroadcastMessage("OnTriggerEnter", collider, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>Places an object of that name with a BoxCollider 10 units ahead of the player, two levels
	/// deep in a pattern as the road's zombies and obstacles are.</summary>
	static void Put(string name)
	{
		Transform player = PlayerController.instance.transform;
		GameObject pattern = new GameObject("Pattern"), thing = Child(name, Child("Group", pattern.transform)).gameObject;
		pattern.transform.position = player.position + player.forward * 10f;
		thing.AddComponent<BoxCollider>();
		if (name == "Zombie")
			Placeholders.Fill(thing.AddComponent<BaseZombie>(), t => (Component)UnityEngine.Object.FindObjectOfType(t));
	}

	/// <summary>What a player would see: the current menu and the texts of the labels that show (the
	/// fixed captions that Translator fills are left out).</summary>
	public static string Show()
	{
		StringBuilder s = new StringBuilder();
		s.Append("== ").Append(GameManager.action != null ? GameManager.action.currentMenu.ToString() : "login").AppendLine(" ==");
		var captions = Translator.action != null ? Translator.action.Phrases.Select(p => p.label).ToList() : new List<UILabel>();
		foreach (UILabel label in (UILabel[])UnityEngine.Object.FindObjectsOfType(typeof(UILabel)))
			if (!string.IsNullOrEmpty(label.text) && !captions.Contains(label))
				s.Append(label.name).Append(": ").AppendLine(label.text.Replace("\n", " "));
		return s.ToString();
	}
}

using UnityEngine;
using System.Globalization;
using ZombieRush.Player;
using ZombieRush.Event;

/// <summary>
/// The game's whole state: the configuration that the scene gives the component, the player's
/// saved state, the state of the current run, the local saves in PlayerPrefs and the account
/// string that ParseBackend stores in the cloud (or keeps locally for a guest).
/// </summary>
public class Data : MonoBehaviour
{
	public static Data action;

	// Configuration (set on the component in the scene).
	public Weapon[] weapons = new Weapon[0];					// index = (int)WeaponType
	public PowerUp[] powerUps = new PowerUp[0];					// 14 = ammo belt (cap), 18 = crazy ride
	public Character[] chars = new Character[0];
	public int[] weaponUnlockLevel = new int[0];				// weapon i unlocks when <= highestLevel
	public int[] CrazyRideDelayBonus = new int[0];				// seconds, by powerUps[18].level
	public int[] miniGameFinalReward = new int[0];				// coins, by powerUps[8].level
	public GameObject[] randomPowerups = new GameObject[0];
	public EnviromentSettings[] enviroments = new EnviromentSettings[0];	// worlds in map order
	public int zombieCoinChance;
	public float minSpeed;
	public float maxSpeed;
	public float bossBarrelPercentDmg;
	public float shieldDestroyRadius;
	public Vector2 bossBloodspread;
	public Vector2 bossBloodInitForce;

	// Player state (saved). The values set here or in the scene are the starting values.
	public int totalCoins;
	public int totalTokens;
	public int ammo;
	public int ammoCap;
	public int currentMap = 1;
	public int highestLevel = 1;
	public int currentChar;
	public int currentWeapon;
	public int superWeaponAmount;
	public int startBoostAmount;
	public int slotTokenAmout;
	public int nOfmounts;
	public int nOfHeadStarts;
	public int maxScore;
	public bool isSound = true;
	public bool isMusic = true;
	public bool isVibrating = true;
	public LanguageCode currentLanguage = LanguageCode.EN;
	public bool isRemoveAdds;
	public bool isDoubleCoins;
	public bool fb_zombie_liked;
	public bool fb_garnovia_liked;
	public string fb_playerName = "";
	public int finishedTutorialLevel_1;
	public int finishedTutorialLevel_3;
	public int finishedEventTutorial;
	public bool isShowedStartBoostTutorial;
	public bool isFirstPlay = true;
	public RankData rank;

	// Translator keeps this in PlayerPrefs.
	public bool hasThai { get { return PlayerPrefs.GetInt("hasThai", 0) == 1; } }

	// Run state (not saved).
	public int currentScore;
	public int currentCoins;
	public int currentTokens;
	public int multiplier;
	public bool isOfflineMode;
	public bool didCheckNotificationRewardForThisSession;

	const string KEY = "Data_";
	const string KEY_LOCAL_SAVE = "Data_LocalSaveData";

	void Awake()
	{
		action = this;
		DontDestroyOnLoad(gameObject);
	}

	#region Local saves

	public void SaveDataToPlayerPrefs()
	{
		SetInt("totalCoins", totalCoins);
		SetInt("totalTokens", totalTokens);
		SetInt("ammo", ammo);
		SetInt("currentMap", currentMap);
		SetInt("highestLevel", highestLevel);
		SetInt("currentChar", currentChar);
		SetInt("currentWeapon", currentWeapon);
		SetInt("superWeaponAmount", superWeaponAmount);
		SetInt("startBoostAmount", startBoostAmount);
		SetInt("slotTokenAmout", slotTokenAmout);
		SetInt("nOfmounts", nOfmounts);
		SetInt("nOfHeadStarts", nOfHeadStarts);
		SetInt("maxScore", maxScore);
		SetInt("isVibrating", isVibrating ? 1 : 0);
		SetInt("currentLanguage", (int)currentLanguage);
		SetInt("isRemoveAdds", isRemoveAdds ? 1 : 0);
		SetInt("isDoubleCoins", isDoubleCoins ? 1 : 0);
		SetInt("fb_zombie_liked", fb_zombie_liked ? 1 : 0);
		SetInt("fb_garnovia_liked", fb_garnovia_liked ? 1 : 0);
		SetInt("isFirstPlay", isFirstPlay ? 1 : 0);
		PlayerPrefs.SetString(KEY + "fb_playerName", fb_playerName);
		// The tutorial flags use the keys that Tutorial and StartBoost write themselves.
		PlayerPrefs.SetInt("FinishedTutorial", finishedTutorialLevel_1);
		PlayerPrefs.SetInt("FinishedTutorial3", finishedTutorialLevel_3);
		PlayerPrefs.SetInt("FinishedEventTutorial", finishedEventTutorial);
		PlayerPrefs.SetInt("ShowedStartboostTutorial", isShowedStartBoostTutorial ? 1 : 0);
	}

	public void SaveWeapons()
	{
		for (int i = 0; i < weapons.Length; i++)
		{
			SetInt("weapon" + i + "_isUnlocked", weapons[i].isUnlocked ? 1 : 0);
			SetInt("weapon" + i + "_level", weapons[i].level);
		}
	}

	public void SavePowerUps()
	{
		for (int i = 0; i < powerUps.Length; i++)
		{
			SetInt("powerUp" + i + "_level", powerUps[i].level);
			SetInt("powerUp" + i + "_amount", powerUps[i].amount);
			SetInt("powerUp" + i + "_isLocked", powerUps[i].isLocked ? 1 : 0);
		}
	}

	public void SaveChars()
	{
		for (int i = 0; i < chars.Length; i++)
			SetInt("char" + i + "_isUnlocked", chars[i].isUnlocked ? 1 : 0);
	}

	public void SaveLocations()
	{
		for (int i = 0; i < LocationManager.action.locations.Length; i++)
			SetInt("location" + i + "_isUnlocked", LocationManager.action.locations[i].isUnlocked ? 1 : 0);
	}

	public void LoadLocations()
	{
		for (int i = 0; i < LocationManager.action.locations.Length; i++)
			LocationManager.action.locations[i].isUnlocked = GetInt("location" + i + "_isUnlocked", LocationManager.action.locations[i].isUnlocked ? 1 : 0) == 1;
	}

	// Sound and music are device settings: they are not part of the account string.
	public void SaveSoundPrefab()
	{
		SetInt("isSound", isSound ? 1 : 0);
		SetInt("isMusic", isMusic ? 1 : 0);
	}

	/// <summary>
	/// Reads everything back from PlayerPrefs (missing keys keep the current values), then builds
	/// the rank, the ammo cap and the weapon unlocks.
	/// </summary>
	public void SetLocalData()
	{
		totalCoins = GetInt("totalCoins", totalCoins);
		totalTokens = GetInt("totalTokens", totalTokens);
		ammo = GetInt("ammo", ammo);
		currentMap = GetInt("currentMap", currentMap);
		highestLevel = GetInt("highestLevel", highestLevel);
		currentChar = GetInt("currentChar", currentChar);
		currentWeapon = GetInt("currentWeapon", currentWeapon);
		superWeaponAmount = GetInt("superWeaponAmount", superWeaponAmount);
		startBoostAmount = GetInt("startBoostAmount", startBoostAmount);
		slotTokenAmout = GetInt("slotTokenAmout", slotTokenAmout);
		nOfmounts = GetInt("nOfmounts", nOfmounts);
		nOfHeadStarts = GetInt("nOfHeadStarts", nOfHeadStarts);
		maxScore = GetInt("maxScore", maxScore);
		isSound = GetInt("isSound", isSound ? 1 : 0) == 1;
		isMusic = GetInt("isMusic", isMusic ? 1 : 0) == 1;
		isVibrating = GetInt("isVibrating", isVibrating ? 1 : 0) == 1;
		currentLanguage = (LanguageCode)GetInt("currentLanguage", (int)currentLanguage);
		isRemoveAdds = GetInt("isRemoveAdds", isRemoveAdds ? 1 : 0) == 1;
		isDoubleCoins = GetInt("isDoubleCoins", isDoubleCoins ? 1 : 0) == 1;
		fb_zombie_liked = GetInt("fb_zombie_liked", fb_zombie_liked ? 1 : 0) == 1;
		fb_garnovia_liked = GetInt("fb_garnovia_liked", fb_garnovia_liked ? 1 : 0) == 1;
		isFirstPlay = GetInt("isFirstPlay", isFirstPlay ? 1 : 0) == 1;
		fb_playerName = PlayerPrefs.GetString(KEY + "fb_playerName", fb_playerName);
		finishedTutorialLevel_1 = PlayerPrefs.GetInt("FinishedTutorial", finishedTutorialLevel_1);
		finishedTutorialLevel_3 = PlayerPrefs.GetInt("FinishedTutorial3", finishedTutorialLevel_3);
		finishedEventTutorial = PlayerPrefs.GetInt("FinishedEventTutorial", finishedEventTutorial);
		isShowedStartBoostTutorial = PlayerPrefs.GetInt("ShowedStartboostTutorial", isShowedStartBoostTutorial ? 1 : 0) == 1;

		for (int i = 0; i < weapons.Length; i++)
		{
			weapons[i].isUnlocked = GetInt("weapon" + i + "_isUnlocked", weapons[i].isUnlocked ? 1 : 0) == 1;
			weapons[i].level = GetInt("weapon" + i + "_level", weapons[i].level);
		}
		for (int i = 0; i < powerUps.Length; i++)
		{
			powerUps[i].level = GetInt("powerUp" + i + "_level", powerUps[i].level);
			powerUps[i].amount = GetInt("powerUp" + i + "_amount", powerUps[i].amount);
			powerUps[i].isLocked = GetInt("powerUp" + i + "_isLocked", powerUps[i].isLocked ? 1 : 0) == 1;
		}
		for (int i = 0; i < chars.Length; i++)
			chars[i].isUnlocked = GetInt("char" + i + "_isUnlocked", chars[i].isUnlocked ? 1 : 0) == 1;

		rank = new RankData();	// loads PREF_KILLCOUNT
		UpdateAmmoCap();
		CheckWeaponUnlocked();
	}

	void SetInt(string name, int value) { PlayerPrefs.SetInt(KEY + name, value); }
	int GetInt(string name, int defaultValue) { return PlayerPrefs.GetInt(KEY + name, defaultValue); }

	#endregion

	#region Account string

	/// <summary>
	/// The whole account as one ';'-separated string (ParseBackend escapes it for the cloud).
	/// Device settings (sound, music, vibration, language) stay out of it.
	/// </summary>
	public string GetData()
	{
		string w = "", p = "", c = "";
		for (int i = 0; i < weapons.Length; i++)
			w += (i > 0 ? "," : "") + B(weapons[i].isUnlocked) + ":" + weapons[i].level;
		for (int i = 0; i < powerUps.Length; i++)
			p += (i > 0 ? "," : "") + powerUps[i].level + ":" + powerUps[i].amount + ":" + B(powerUps[i].isLocked);
		for (int i = 0; i < chars.Length; i++)
			c += (i > 0 ? "," : "") + B(chars[i].isUnlocked);

		object[] fields = {
			totalCoins, totalTokens, ammo, currentMap, highestLevel, currentChar, currentWeapon,
			superWeaponAmount, startBoostAmount, slotTokenAmout, nOfmounts, nOfHeadStarts, maxScore,
			B(isRemoveAdds), B(isDoubleCoins), B(fb_zombie_liked), B(fb_garnovia_liked), B(isFirstPlay),
			finishedTutorialLevel_1, finishedTutorialLevel_3, finishedEventTutorial, B(isShowedStartBoostTutorial),
			RankData.killCount, w, p, c,
			ZombieRush.Mission.MissionManager.GetSaveString(), EventManager.GetSaveString()
		};
		string[] s = new string[fields.Length];
		for (int i = 0; i < fields.Length; i++)
			s[i] = string.Format(CultureInfo.InvariantCulture, "{0}", fields[i]);
		return string.Join(";", s);
	}

	/// <summary>
	/// Restores a string made by GetData. Fields that are missing, empty or unreadable keep their
	/// current values. Weapons, power-ups and characters are saved at once; the mission and event
	/// saves go to their managers (which keep them in PlayerPrefs until they load). The ammo cap
	/// follows the restored ammo belt level.
	/// </summary>
	public void SetData(string data)
	{
		string[] f = (data ?? "").Split(';');
		int n = 0;
		totalCoins = Int(f, n++, totalCoins);
		totalTokens = Int(f, n++, totalTokens);
		ammo = Int(f, n++, ammo);
		currentMap = Int(f, n++, currentMap);
		highestLevel = Int(f, n++, highestLevel);
		currentChar = Int(f, n++, currentChar);
		currentWeapon = Int(f, n++, currentWeapon);
		superWeaponAmount = Int(f, n++, superWeaponAmount);
		startBoostAmount = Int(f, n++, startBoostAmount);
		slotTokenAmout = Int(f, n++, slotTokenAmout);
		nOfmounts = Int(f, n++, nOfmounts);
		nOfHeadStarts = Int(f, n++, nOfHeadStarts);
		maxScore = Int(f, n++, maxScore);
		isRemoveAdds = Bool(f, n++, isRemoveAdds);
		isDoubleCoins = Bool(f, n++, isDoubleCoins);
		fb_zombie_liked = Bool(f, n++, fb_zombie_liked);
		fb_garnovia_liked = Bool(f, n++, fb_garnovia_liked);
		isFirstPlay = Bool(f, n++, isFirstPlay);
		finishedTutorialLevel_1 = Int(f, n++, finishedTutorialLevel_1);
		finishedTutorialLevel_3 = Int(f, n++, finishedTutorialLevel_3);
		finishedEventTutorial = Int(f, n++, finishedEventTutorial);
		isShowedStartBoostTutorial = Bool(f, n++, isShowedStartBoostTutorial);
		if (n < f.Length && f[n] != "")
			rank = new RankData(Int(f, n, RankData.killCount));
		n++;

		string[] items = Field(f, n++).Split(',');
		for (int i = 0; i < weapons.Length && i < items.Length; i++)
		{
			string[] v = items[i].Split(':');
			weapons[i].isUnlocked = Bool(v, 0, weapons[i].isUnlocked);
			weapons[i].level = Int(v, 1, weapons[i].level);
		}
		items = Field(f, n++).Split(',');
		for (int i = 0; i < powerUps.Length && i < items.Length; i++)
		{
			string[] v = items[i].Split(':');
			powerUps[i].level = Int(v, 0, powerUps[i].level);
			powerUps[i].amount = Int(v, 1, powerUps[i].amount);
			powerUps[i].isLocked = Bool(v, 2, powerUps[i].isLocked);
		}
		items = Field(f, n++).Split(',');
		for (int i = 0; i < chars.Length && i < items.Length; i++)
			chars[i].isUnlocked = Bool(items, i, chars[i].isUnlocked);

		string mission = Field(f, n++);
		if (mission != "")
			ZombieRush.Mission.MissionManager.SetSavedData(mission);
		string evt = Field(f, n++);
		if (evt != "")
			EventManager.SetSaveData(evt);

		SaveWeapons();
		SavePowerUps();
		SaveChars();
		UpdateAmmoCap();
	}

	// The guest's copy of the account string; ParseBackend then restores it with SetData.
	public void GetLocalSaveData()
	{
		if (PlayerPrefs.HasKey(KEY_LOCAL_SAVE))
			ParseBackend.instance.currentGameData = PlayerPrefs.GetString(KEY_LOCAL_SAVE);
	}

	public void SaveToLocalSaveData()
	{
		PlayerPrefs.SetString(KEY_LOCAL_SAVE, GetData());
	}

	// ParseBackend calls this after a login; there is nothing remote to start here.
	public void StartRemote()
	{
	}

	static string B(bool b) { return b ? "1" : "0"; }
	static string Field(string[] f, int i) { return i < f.Length ? f[i] : ""; }
	static int Int(string[] f, int i, int keep)
	{
		int v;
		return int.TryParse(Field(f, i), NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : keep;
	}
	static bool Bool(string[] f, int i, bool keep) { return Int(f, i, keep ? 1 : 0) != 0; }

	#endregion

	#region Rules

	// Run coins: the results screen adds currentCoins to totalCoins.
	public void AddCoins(int amount, bool updateGUI)
	{
		if (isDoubleCoins)
			amount *= 2;
		currentCoins += amount;
		if (updateGUI)
			GameManager.action.UpdateGameGui_Coins();
	}

	public void AddScore(int score, bool combo)
	{
		if (combo)
		{
			score = (int)(score * Singleton<ComboMultiplierController>.Instance.GetComboScoreModifier());
			Singleton<ComboMultiplierController>.Instance.AddScoreUI(score);
		}
		currentScore += score;
		GameManager.action.UpdateGameGui_Score();
	}

	public int GetMultipliedScore()
	{
		return (int)(currentScore * rank.GetCurrentMultiplier());
	}

	public void AddSlotToken(int amount) { slotTokenAmout += amount; }
	public void AddNuke(int amount) { superWeaponAmount += amount; }
	public void AddBoost(int amount) { startBoostAmount += amount; }
	public void AddTokens(int amount) { totalTokens += amount; }

	public void AddAmmo(int amount)
	{
		ammo += amount;
		if (ammo > ammoCap)
			ammo = ammoCap;
	}

	public void RefilAmmo()
	{
		ammo = ammoCap;
	}

	// The ammo belt's bonus at its level is the cap.
	public void UpdateAmmoCap()
	{
		ammoCap = powerUps[14].bonus[powerUps[14].level];
		if (ammo > ammoCap)
			ammo = ammoCap;
	}

	public void AddSaveDataCoin(int amount)
	{
		totalCoins += amount;
		SaveDataToPlayerPrefs();
	}

	public void AddSaveDataEnergy(int amount)
	{
		totalTokens += amount;
		SaveDataToPlayerPrefs();
	}

	public void CheckWeaponUnlocked()
	{
		for (int i = 0; i < weapons.Length; i++)
			if (weaponUnlockLevel[i] <= highestLevel)
				weapons[i].isUnlocked = true;
	}

	/// <summary>
	/// The world of a 1-based global level number; none below 1, the last world past the end.
	/// </summary>
	public Enviroment GetEnviromentByGlobalLevelNumber(int level)
	{
		if (level < 1 || enviroments.Length == 0)
			return Enviroment.none;
		int last = 0;
		for (int i = 0; i < enviroments.Length; i++)
		{
			last += enviroments[i].numberOfLevels;
			if (level <= last)
				return enviroments[i].enviro;
		}
		return enviroments[enviroments.Length - 1].enviro;
	}

	/// <summary>
	/// The 1-based number of a global level inside the given world, or -1 if it is not in it.
	/// </summary>
	public int GetEnviromentLevelNumber(Enviroment enviro, int level)
	{
		int first = 0;
		for (int i = 0; i < enviroments.Length; i++)
		{
			if (enviroments[i].enviro == enviro && level > first && level <= first + enviroments[i].numberOfLevels)
				return level - first;
			first += enviroments[i].numberOfLevels;
		}
		return -1;
	}

	public int GetTotalAmountOfLevels()
	{
		int total = 0;
		for (int i = 0; i < enviroments.Length; i++)
			total += enviroments[i].numberOfLevels;
		return total;
	}

	public Enviroment GetCurrentEnvironment()
	{
		return GetEnviromentByGlobalLevelNumber(currentMap);
	}

	#endregion
}

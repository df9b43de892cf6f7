using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// cityElementID picks the piece kind in CreateNewCityPart (1 to 14; other values place nothing).
/// patternElementID is copied onto the placed piece's slot.
/// </summary>
[Serializable]
public struct CityPart
{
	public int cityElementID;

	public int patternElementID;

	public CityPart(int cityElementID, int patternElementID)
	{
		this.cityElementID = cityElementID;
		this.patternElementID = patternElementID;
	}
}

/// <summary>
/// Builds the road one piece at a time from fixed pools. A piece counts as free only while it sits
/// at (1000, 1000, 1000); placing it moves it away, and recycling moves it back.
/// </summary>
public class ProceruralTown : MonoBehaviour
{
	public AssetBundlesLoader.WorldTypes worldToLoad;

	public Enviroment sceneEnviroment;

	public static ProceruralTown instance;

	public GameObject[] streightElements;

	public GameObject[] turnLeftElements;

	public GameObject[] turnRightElements;

	public GameObject[] crossElements;

	public GameObject[] T_L_Elements;

	public GameObject[] T_R_Elements;

	public GameObject[] bts_startElements;

	public GameObject[] bts_middleElements;

	public GameObject[] bts_endElements;

	public GameObject[] victoryMonumentLeft;

	public GameObject[] victoryMonumentRight;

	public GameObject[] wideStart;

	public GameObject[] wideEnd;

	/// <summary>
	/// Cursor for the next placement. It starts at -144 on x while facing right, so the first
	/// straight adds 144 and lands at the origin.
	/// </summary>
	private Vector3 curentGamePositon = new Vector3(-144f, 0f, 0f);

	private Vector3 currentGameEuler = Vector3.zero;

	private CityDirection currentDirection = CityDirection.right;

	private CityTurn currentTurn;

	/// <summary>
	/// Pieces placed and not yet recycled, oldest first.
	/// </summary>
	private List<GameObject> currentCity = new List<GameObject>();

	public MotionPath nextPath;

	public IProcedure currentLevel;

	public int lvlToLoad;

	public bool IsInDebugMode;

	public bool _setInitPattern = true;

	/// <summary>
	/// Flags for the two tutorial slots. AddCityElement clears them, and both reset paths set them
	/// back.
	/// </summary>
	private bool isFirstPattern = true;

	private bool isSecondPattern = true;

	private GameObject activeGroup;

	private GameObject inactiveGroup;

	private CityPart currentPart;

	public Material[] materials_Ciity;

	public Texture2D[] textures_day;

	public Texture2D[] textures_night;

	public Camera sky;

	public Color currentFogColor;

	public Color currentAmbientLightColor;

	public Material currentSkyBoxMaterial;

	private void Awake()
	{
		ProceruralTown.instance = this;
		// Parked pieces go under the deactivated group, so they are hidden as well as moved away.
		this.activeGroup = new GameObject("Active Group");
		this.activeGroup.transform.parent = base.transform;
		this.inactiveGroup = new GameObject("Inactive Group");
		this.inactiveGroup.transform.parent = base.transform;
		this.inactiveGroup.SetActive(false);
	}

	private void OnLevelWasLoaded(int lvl)
	{
		// Scenes below this index do nothing here.
		if (lvl >= GlobalVariables.FIRST_GAME_PLAY_SCENE_INDEX)
		{
			switch (this.sceneEnviroment)
			{
			case Enviroment.day:
				Singleton<AssetBundlesLoader>.Instance.LoadMultipleWorlds(new AssetBundlesLoader.WorldTypes[]
				{
					AssetBundlesLoader.WorldTypes.BangkokDay,
					AssetBundlesLoader.WorldTypes.Default
				});
				break;
			case Enviroment.night:
				Singleton<AssetBundlesLoader>.Instance.LoadMultipleWorlds(new AssetBundlesLoader.WorldTypes[]
				{
					AssetBundlesLoader.WorldTypes.BangkokNight,
					AssetBundlesLoader.WorldTypes.Default
				});
				break;
			case Enviroment.beach:
				Singleton<AssetBundlesLoader>.Instance.LoadMultipleWorlds(new AssetBundlesLoader.WorldTypes[]
				{
					AssetBundlesLoader.WorldTypes.Beach,
					AssetBundlesLoader.WorldTypes.Default
				});
				break;
			case Enviroment.forest:
				Singleton<AssetBundlesLoader>.Instance.LoadMultipleWorlds(new AssetBundlesLoader.WorldTypes[]
				{
					AssetBundlesLoader.WorldTypes.Woods,
					AssetBundlesLoader.WorldTypes.Default
				});
				break;
			}
			this.isFirstPattern = true;
			this.isSecondPattern = true;
			this._setInitPattern = true;
			this.PreaparePullers();
			this.nextPath = null;
			this.curentGamePositon = new Vector3(-144f, 0f, 0f);
			this.currentGameEuler = Vector3.zero;
			this.currentDirection = CityDirection.right;
			this.currentCity = new List<GameObject>();
			RenderSettings.fogColor = this.currentFogColor;
			RenderSettings.ambientLight = this.currentAmbientLightColor;
			RenderSettings.skybox = this.currentSkyBoxMaterial;
			this.sky.backgroundColor = this.currentFogColor;
			if (!this.IsInDebugMode)
			{
				// Stored level numbers start at 1 and list indices at 0. Debug mode keeps the
				// inspector value instead.
				this.lvlToLoad = Data.action.GetEnviromentLevelNumber(this.sceneEnviroment, Data.action.currentMap) - 1;
			}
			Material[] array = this.materials_Ciity;
			for (int i = 0; i < array.Length; i++)
			{
				Material assetToUnload = array[i];
				Resources.UnloadAsset(assetToUnload);
			}
			Resources.UnloadUnusedAssets();
			// The level must be chosen and restarted before the first piece is requested from it.
			this.InitCurrentLevel();
			this.CreateNewCityPart();
		}
	}

	/// <summary>
	/// Restarts the road in the same scene. Unlike OnLevelWasLoaded, it loads no world bundles and
	/// leaves render settings as they are.
	/// </summary>
	public void ReloadCityElements()
	{
		ObstacleManager.instance._ignoreFirstcoinPattern = true;
		this.isFirstPattern = true;
		this.isSecondPattern = true;
		this._setInitPattern = true;
		// currentMap is 1-based here too, so the bossData index is currentMap - 1.
		BossManager.action.bossData[Data.action.currentMap - 1].isBossKilled = false;
		this.nextPath = null;
		FollowMotionPath.instance.motionPath = null;
		this.curentGamePositon = new Vector3(-144f, 0f, 0f);
		this.currentGameEuler = Vector3.zero;
		this.currentDirection = CityDirection.right;
		this.currentCity = new List<GameObject>();
		this.PreaparePullers();
		if (!this.IsInDebugMode)
		{
			this.lvlToLoad = Data.action.GetEnviromentLevelNumber(this.sceneEnviroment, Data.action.currentMap) - 1;
		}
		ObstacleManager.instance.Init(false);
		this.InitCurrentLevel();
		this.CreateNewCityPart();
	}

	/// <summary>
	/// The loop is bounded by materials_Ciity.Length, and a shorter textures_day is guarded.
	/// Cleared entries are null afterwards, so SetEnviroment and SetTexture must not run on these
	/// arrays until they are refilled.
	/// </summary>
	public void ReleasesAllMaterialReferences()
	{
		for (int i = 0; i < this.materials_Ciity.Length; i++)
		{
			if (i < this.textures_day.Length)
			{
				Resources.UnloadAsset(this.textures_day[i]);
				this.textures_day[i] = null;
			}
			if (i < this.materials_Ciity.Length)
			{
				Resources.UnloadAsset(this.materials_Ciity[i]);
				this.materials_Ciity[i] = null;
			}
		}
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Pairs material i with texture i, so both texture arrays need at least as many entries as
	/// materials_Ciity. Beach and forest reuse the day set.
	/// </summary>
	public void SetEnviroment(Enviroment enviro)
	{
		switch (enviro)
		{
		case Enviroment.day:
		case Enviroment.beach:
		case Enviroment.forest:
			for (int i = 0; i < this.materials_Ciity.Length; i++)
			{
				this.materials_Ciity[i].SetTexture("_MainTex", this.textures_day[i]);
			}
			break;
		case Enviroment.night:
			for (int j = 0; j < this.materials_Ciity.Length; j++)
			{
				this.materials_Ciity[j].SetTexture("_MainTex", this.textures_night[j]);
			}
			break;
		}
	}

	private void InitCurrentLevel()
	{
		// LevelList must sit on this GameObject, lvlToLoad must be a valid index, and the chosen
		// level object must carry an IProcedure component.
		this.currentLevel = (this.gameObject.GetComponent<LevelList>().levels[this.lvlToLoad].GetComponent(typeof(IProcedure)) as IProcedure);
		this.currentLevel.Restart();
	}

	/// <summary>
	/// Parks every pool piece, including ones still on the road; position is the pool's only record
	/// of use. Delayed parks still pending are dropped, so they cannot park a piece of the new road.
	/// </summary>
	private void PreaparePullers()
	{
		base.StopCoroutine("ResetDelayed");
		for (int i = 0; i < this.streightElements.Length; i++)
		{
			this.streightElements[i].transform.position = Vector3.one * 1000f;
			this.streightElements[i].transform.parent = this.inactiveGroup.transform;
		}
		for (int j = 0; j < this.turnLeftElements.Length; j++)
		{
			this.turnLeftElements[j].transform.position = Vector3.one * 1000f;
			this.turnLeftElements[j].transform.parent = this.inactiveGroup.transform;
		}
		for (int k = 0; k < this.turnRightElements.Length; k++)
		{
			this.turnRightElements[k].transform.position = Vector3.one * 1000f;
			this.turnRightElements[k].transform.parent = this.inactiveGroup.transform;
		}
		for (int l = 0; l < this.crossElements.Length; l++)
		{
			this.crossElements[l].transform.position = Vector3.one * 1000f;
			this.crossElements[l].transform.parent = this.inactiveGroup.transform;
		}
		for (int m = 0; m < this.T_L_Elements.Length; m++)
		{
			this.T_L_Elements[m].transform.position = Vector3.one * 1000f;
			this.T_L_Elements[m].transform.parent = this.inactiveGroup.transform;
		}
		for (int n = 0; n < this.T_R_Elements.Length; n++)
		{
			this.T_R_Elements[n].transform.position = Vector3.one * 1000f;
			this.T_R_Elements[n].transform.parent = this.inactiveGroup.transform;
		}
		for (int num = 0; num < this.bts_startElements.Length; num++)
		{
			this.bts_startElements[num].transform.position = Vector3.one * 1000f;
			this.bts_startElements[num].transform.parent = this.inactiveGroup.transform;
		}
		for (int num2 = 0; num2 < this.bts_middleElements.Length; num2++)
		{
			this.bts_middleElements[num2].transform.position = Vector3.one * 1000f;
			this.bts_middleElements[num2].transform.parent = this.inactiveGroup.transform;
		}
		for (int num3 = 0; num3 < this.bts_endElements.Length; num3++)
		{
			this.bts_endElements[num3].transform.position = Vector3.one * 1000f;
			this.bts_endElements[num3].transform.parent = this.inactiveGroup.transform;
		}
		for (int num4 = 0; num4 < this.victoryMonumentLeft.Length; num4++)
		{
			this.victoryMonumentLeft[num4].transform.position = Vector3.one * 1000f;
			this.victoryMonumentLeft[num4].transform.parent = this.inactiveGroup.transform;
		}
		for (int num5 = 0; num5 < this.victoryMonumentRight.Length; num5++)
		{
			this.victoryMonumentRight[num5].transform.position = Vector3.one * 1000f;
			this.victoryMonumentRight[num5].transform.parent = this.inactiveGroup.transform;
		}
		for (int num6 = 0; num6 < this.wideStart.Length; num6++)
		{
			this.wideStart[num6].transform.position = Vector3.one * 1000f;
			this.wideStart[num6].transform.parent = this.inactiveGroup.transform;
		}
		for (int num7 = 0; num7 < this.wideEnd.Length; num7++)
		{
			this.wideEnd[num7].transform.position = Vector3.one * 1000f;
			this.wideEnd[num7].transform.parent = this.inactiveGroup.transform;
		}
	}

	/// <summary>
	/// Picks at random until it hits a parked piece. If no piece of that kind is parked, the loop
	/// never returns, and an empty array throws. Each pool must therefore hold more pieces than can
	/// be in use at once.
	/// </summary>
	private GameObject GetRandomElement(CityPartType typeOfElement)
	{
		switch (typeOfElement)
		{
		case CityPartType.straight:
		{
			GameObject gameObject = this.streightElements[UnityEngine.Random.Range(0, this.streightElements.Length)];
			while (gameObject.transform.position != Vector3.one * 1000f)
			{
				gameObject = this.streightElements[UnityEngine.Random.Range(0, this.streightElements.Length)];
			}
			return gameObject;
		}
		case CityPartType.turnLeft:
		{
			GameObject gameObject2 = this.turnLeftElements[UnityEngine.Random.Range(0, this.turnLeftElements.Length)];
			while (gameObject2.transform.position != Vector3.one * 1000f)
			{
				gameObject2 = this.turnLeftElements[UnityEngine.Random.Range(0, this.turnLeftElements.Length)];
			}
			return gameObject2;
		}
		case CityPartType.turnRight:
		{
			GameObject gameObject3 = this.turnRightElements[UnityEngine.Random.Range(0, this.turnRightElements.Length)];
			while (gameObject3.transform.position != Vector3.one * 1000f)
			{
				gameObject3 = this.turnRightElements[UnityEngine.Random.Range(0, this.turnRightElements.Length)];
			}
			return gameObject3;
		}
		case CityPartType.cross:
		{
			GameObject gameObject4 = this.crossElements[UnityEngine.Random.Range(0, this.crossElements.Length)];
			while (gameObject4.transform.position != Vector3.one * 1000f)
			{
				gameObject4 = this.crossElements[UnityEngine.Random.Range(0, this.crossElements.Length)];
			}
			return gameObject4;
		}
		case CityPartType.t_left:
		{
			GameObject gameObject5 = this.T_L_Elements[UnityEngine.Random.Range(0, this.T_L_Elements.Length)];
			while (gameObject5.transform.position != Vector3.one * 1000f)
			{
				gameObject5 = this.T_L_Elements[UnityEngine.Random.Range(0, this.T_L_Elements.Length)];
			}
			return gameObject5;
		}
		case CityPartType.t_right:
		{
			GameObject gameObject6 = this.T_R_Elements[UnityEngine.Random.Range(0, this.T_R_Elements.Length)];
			while (gameObject6.transform.position != Vector3.one * 1000f)
			{
				gameObject6 = this.T_R_Elements[UnityEngine.Random.Range(0, this.T_R_Elements.Length)];
			}
			return gameObject6;
		}
		case CityPartType.bts_start:
		{
			GameObject gameObject7 = this.bts_startElements[UnityEngine.Random.Range(0, this.bts_startElements.Length)];
			while (gameObject7.transform.position != Vector3.one * 1000f)
			{
				gameObject7 = this.bts_startElements[UnityEngine.Random.Range(0, this.bts_startElements.Length)];
			}
			return gameObject7;
		}
		case CityPartType.bts_middle:
		{
			GameObject gameObject8 = this.bts_middleElements[UnityEngine.Random.Range(0, this.bts_middleElements.Length)];
			while (gameObject8.transform.position != Vector3.one * 1000f)
			{
				gameObject8 = this.bts_middleElements[UnityEngine.Random.Range(0, this.bts_middleElements.Length)];
			}
			return gameObject8;
		}
		case CityPartType.bts_end:
		{
			GameObject gameObject9 = this.bts_endElements[UnityEngine.Random.Range(0, this.bts_endElements.Length)];
			while (gameObject9.transform.position != Vector3.one * 1000f)
			{
				gameObject9 = this.bts_endElements[UnityEngine.Random.Range(0, this.bts_endElements.Length)];
			}
			return gameObject9;
		}
		case CityPartType.victoryMonumentLeft:
		{
			GameObject gameObject10 = this.victoryMonumentLeft[UnityEngine.Random.Range(0, this.victoryMonumentLeft.Length)];
			while (gameObject10.transform.position != Vector3.one * 1000f)
			{
				gameObject10 = this.victoryMonumentLeft[UnityEngine.Random.Range(0, this.victoryMonumentLeft.Length)];
			}
			return gameObject10;
		}
		case CityPartType.victoryMonumentRight:
		{
			GameObject gameObject11 = this.victoryMonumentRight[UnityEngine.Random.Range(0, this.victoryMonumentRight.Length)];
			while (gameObject11.transform.position != Vector3.one * 1000f)
			{
				gameObject11 = this.victoryMonumentRight[UnityEngine.Random.Range(0, this.victoryMonumentRight.Length)];
			}
			return gameObject11;
		}
		case CityPartType.wideStart:
		{
			GameObject gameObject12 = this.wideStart[UnityEngine.Random.Range(0, this.wideStart.Length)];
			while (gameObject12.transform.position != Vector3.one * 1000f)
			{
				gameObject12 = this.wideStart[UnityEngine.Random.Range(0, this.wideStart.Length)];
			}
			return gameObject12;
		}
		case CityPartType.wideEnd:
		{
			GameObject gameObject13 = this.wideEnd[UnityEngine.Random.Range(0, this.wideEnd.Length)];
			while (gameObject13.transform.position != Vector3.one * 1000f)
			{
				gameObject13 = this.wideEnd[UnityEngine.Random.Range(0, this.wideEnd.Length)];
			}
			return gameObject13;
		}
		}
		// Reached only for a type with no case; every caller passes a listed type.
		return null;
	}

	/// <summary>
	/// Registers a placed piece, tags its obstacle slot, and recycles the oldest piece once three
	/// are on the road.
	/// </summary>
	private void AddCityElement(GameObject element)
	{
		Enviroment enviroment = Enviroment.none;
		// The environment comes from the current map, not from sceneEnviroment.
		enviroment = Data.action.GetEnviromentByGlobalLevelNumber(Data.action.currentMap);
		this.currentCity.Add(element);
		SimpleCityPart component = element.GetComponent<SimpleCityPart>();
		if (component.slot)
		{
			component.slot.specialPatternID = this.currentPart.patternElementID;
			// Level index 0 with the level 1 tutorial gives the first two slotted pieces types 9
			// and 10. Level index 2 on a day map with the level 3 tutorial gives them 11 and 5.
			// Pieces without a slot use up no flag.
			if (this.lvlToLoad == 0)
			{
				if (MainGameManager.instance.isTutorialLevel_1 && this.isFirstPattern)
				{
					this.isFirstPattern = false;
					component.slot.slotType = 9;
				}
				else if (MainGameManager.instance.isTutorialLevel_1 && this.isSecondPattern)
				{
					this.isSecondPattern = false;
					component.slot.slotType = 10;
				}
			}
			else if (this.lvlToLoad == 2 && enviroment.Equals(Enviroment.day))
			{
				if (MainGameManager.instance.isTutorialLevel_3 && this.isFirstPattern)
				{
					this.isFirstPattern = false;
					component.slot.slotType = 11;
				}
				else if (MainGameManager.instance.isTutorialLevel_3 && this.isSecondPattern)
				{
					this.isSecondPattern = false;
					component.slot.slotType = 5;
				}
			}
		}
		// Each new piece's path replaces nextPath.
		this.nextPath = component.motionPath;
		// Fires only when the count is exactly three: the oldest piece is recycled as the third is
		// added. Its slot is reset at once, and the piece itself is parked 0.5 s later.
		if (this.currentCity.Count == 3)
		{
			SimpleCityPart component2 = this.currentCity[0].GetComponent<SimpleCityPart>();
			if (component2.slot)
			{
				component2.slot.specialPatternID = 0;
				// Tutorial types 9, 10 and 11 revert to 1 before the slot is reused; type 5 is
				// kept.
				if (component2.slot.slotType == 9 || component2.slot.slotType == 10 || component2.slot.slotType == 11)
				{
					component2.slot.slotType = 1;
				}
				component2.slot.PutBackToThePuller();
			}
			// The coroutine is started by name, so renaming ResetDelayed breaks this without a
			// compile error.
			base.StartCoroutine("ResetDelayed", this.currentCity[0]);
		}
	}

	private IEnumerator ResetDelayed(GameObject obj)
	{
		yield return new WaitForSeconds(0.5f);
		this.PutElementBack(obj);
		yield break;
	}

	/// <summary>
	/// Moving the piece to the parking position is what returns it to the pool; the parent change
	/// only hides it.
	/// </summary>
	private void PutElementBack(GameObject element)
	{
		element.transform.position = Vector3.one * 1000f;
		element.transform.parent = this.inactiveGroup.transform;
		this.currentCity.Remove(element);
	}

	/// <summary>
	/// Places a piece along the current direction without turning. Straights are 216 apart: 144
	/// before the centre and 72 after. From (-144,0,0) facing right, the first straight sits at
	/// (0,0,0) and the cursor ends at (72,0,0). Types with no case here place nothing and leave the
	/// cursor unchanged.
	/// </summary>
	private void SetStraightElement(CityPartType type)
	{
		GameObject gameObject = base.transform.gameObject;
		switch (type)
		{
		case CityPartType.straight:
			gameObject = this.GetRandomElement(CityPartType.straight);
			gameObject.transform.parent = this.activeGroup.transform;
			break;
		case CityPartType.cross:
			gameObject = this.GetRandomElement(CityPartType.cross);
			gameObject.transform.parent = this.activeGroup.transform;
			break;
		case CityPartType.t_left:
			gameObject = this.GetRandomElement(CityPartType.t_left);
			gameObject.transform.parent = this.activeGroup.transform;
			break;
		case CityPartType.t_right:
			gameObject = this.GetRandomElement(CityPartType.t_right);
			gameObject.transform.parent = this.activeGroup.transform;
			break;
		case CityPartType.bts_middle:
			gameObject = this.GetRandomElement(CityPartType.bts_middle);
			gameObject.transform.parent = this.activeGroup.transform;
			break;
		case CityPartType.wideStart:
			gameObject = this.GetRandomElement(CityPartType.wideStart);
			gameObject.transform.parent = this.activeGroup.transform;
			break;
		case CityPartType.wideEnd:
			gameObject = this.GetRandomElement(CityPartType.wideEnd);
			gameObject.transform.parent = this.activeGroup.transform;
			break;
		default:
			gameObject = null;
			return;
		}
		switch (this.currentDirection)
		{
		// Yaw per direction: backward 0, forward 180, left 90, right -90.
		case CityDirection.backward:
			this.curentGamePositon += new Vector3(0f, 0f, -144f);
			this.currentGameEuler = new Vector3(0f, 0f, 0f);
			break;
		case CityDirection.forward:
			this.curentGamePositon += new Vector3(0f, 0f, 144f);
			this.currentGameEuler = new Vector3(0f, 180f, 0f);
			break;
		case CityDirection.left:
			this.curentGamePositon += new Vector3(-144f, 0f, 0f);
			this.currentGameEuler = new Vector3(0f, 90f, 0f);
			break;
		case CityDirection.right:
			this.curentGamePositon += new Vector3(144f, 0f, 0f);
			this.currentGameEuler = new Vector3(0f, -90f, 0f);
			break;
		}
		gameObject.transform.position = this.curentGamePositon;
		gameObject.transform.eulerAngles = this.currentGameEuler;
		this.AddCityElement(gameObject);
		switch (this.currentDirection)
		{
		case CityDirection.backward:
			this.curentGamePositon += new Vector3(0f, 0f, -72f);
			break;
		case CityDirection.forward:
			this.curentGamePositon += new Vector3(0f, 0f, 72f);
			break;
		case CityDirection.left:
			this.curentGamePositon += new Vector3(-72f, 0f, 0f);
			break;
		case CityDirection.right:
			this.curentGamePositon += new Vector3(72f, 0f, 0f);
			break;
		}
	}

	/// <summary>
	/// For plain turns and monuments, direction 1 or -1 picks a left or right turn and 0 picks at
	/// random. For type 1, direction 1 picks bts_start and anything else bts_end, and the turn is
	/// always left. Type must be 0 (turn), 1 (bts) or 2 (monument); any other value leaves no piece
	/// to place.
	/// </summary>
	private void SetTurnElement(int direction, int type)
	{
		GameObject gameObject = null;
		// Turn centres sit 198 past the cursor along the old direction, which puts them 270 from
		// the previous straight's centre.
		switch (this.currentDirection)
		{
		case CityDirection.backward:
			this.curentGamePositon += new Vector3(0f, 0f, -198f);
			break;
		case CityDirection.forward:
			this.curentGamePositon += new Vector3(0f, 0f, 198f);
			break;
		case CityDirection.left:
			this.curentGamePositon += new Vector3(-198f, 0f, 0f);
			break;
		case CityDirection.right:
			this.curentGamePositon += new Vector3(198f, 0f, 0f);
			break;
		}
		if (type == 1)
		{
			this.GetNewDirection(1);
			if (direction == 1)
			{
				gameObject = this.GetRandomElement(CityPartType.bts_start);
				gameObject.transform.parent = this.activeGroup.transform;
			}
			else
			{
				gameObject = this.GetRandomElement(CityPartType.bts_end);
				gameObject.transform.parent = this.activeGroup.transform;
			}
		}
		else if (type == 0)
		{
			this.GetNewDirection(direction);
			if (this.currentTurn == CityTurn.left)
			{
				gameObject = this.GetRandomElement(CityPartType.turnLeft);
				gameObject.transform.parent = this.activeGroup.transform;
			}
			else
			{
				gameObject = this.GetRandomElement(CityPartType.turnRight);
				gameObject.transform.parent = this.activeGroup.transform;
			}
		}
		else if (type == 2)
		{
			this.GetNewDirection(direction);
			if (this.currentTurn == CityTurn.left)
			{
				gameObject = this.GetRandomElement(CityPartType.victoryMonumentLeft);
				gameObject.transform.parent = this.activeGroup.transform;
			}
			else
			{
				gameObject = this.GetRandomElement(CityPartType.victoryMonumentRight);
				gameObject.transform.parent = this.activeGroup.transform;
			}
		}
		// a ends 72 back from the turn centre, against the new direction. The next straight's 144
		// step then puts its centre 72 past the turn. Example: a left turn at (270,0,0) while
		// facing right gives a = (270,0,-72), and the next straight lands at (270,0,72).
		Vector3 a = this.curentGamePositon;
		switch (this.currentDirection)
		{
		case CityDirection.backward:
			switch (this.currentTurn)
			{
			case CityTurn.left:
				this.currentGameEuler = new Vector3(0f, 0f, 0f);
				a += new Vector3(0f, 0f, 72f);
				break;
			case CityTurn.right:
				this.currentGameEuler = new Vector3(0f, 90f, 0f);
				a += new Vector3(0f, 0f, 72f);
				break;
			}
			break;
		case CityDirection.forward:
			switch (this.currentTurn)
			{
			case CityTurn.left:
				this.currentGameEuler = new Vector3(0f, -180f, 0f);
				a -= new Vector3(0f, 0f, 72f);
				break;
			case CityTurn.right:
				this.currentGameEuler = new Vector3(0f, -90f, 0f);
				a -= new Vector3(0f, 0f, 72f);
				break;
			}
			break;
		case CityDirection.left:
			switch (this.currentTurn)
			{
			case CityTurn.left:
				this.currentGameEuler = new Vector3(0f, 90f, 0f);
				a += new Vector3(72f, 0f, 0f);
				break;
			case CityTurn.right:
				this.currentGameEuler = new Vector3(0f, 180f, 0f);
				a += new Vector3(72f, 0f, 0f);
				break;
			}
			break;
		case CityDirection.right:
			switch (this.currentTurn)
			{
			case CityTurn.left:
				this.currentGameEuler = new Vector3(0f, -90f, 0f);
				a -= new Vector3(72f, 0f, 0f);
				break;
			case CityTurn.right:
				this.currentGameEuler = new Vector3(0f, 0f, 0f);
				a -= new Vector3(72f, 0f, 0f);
				break;
			}
			break;
		}
		// The piece goes at the turn centre; only afterwards does the cursor move to a.
		gameObject.transform.position = this.curentGamePositon;
		gameObject.transform.eulerAngles = this.currentGameEuler;
		this.AddCityElement(gameObject);
		this.curentGamePositon = a;
	}

	/// <summary>
	/// 0 picks at random, 1 forces a left turn, and any other value a right turn. Turns are
	/// relative to travel: facing right, left goes forward (+z) and right goes backward.
	/// </summary>
	private void GetNewDirection(int direction)
	{
		int num;
		if (direction == 0)
		{
			num = UnityEngine.Random.Range(0, 2);
		}
		else if (direction == 1)
		{
			num = 0;
		}
		else
		{
			num = direction;
		}
		switch (this.currentDirection)
		{
		case CityDirection.backward:
			if (num == 0)
			{
				this.currentDirection = CityDirection.right;
				this.currentTurn = CityTurn.left;
			}
			else
			{
				this.currentDirection = CityDirection.left;
				this.currentTurn = CityTurn.right;
			}
			break;
		case CityDirection.forward:
			if (num == 0)
			{
				this.currentDirection = CityDirection.left;
				this.currentTurn = CityTurn.left;
			}
			else
			{
				this.currentDirection = CityDirection.right;
				this.currentTurn = CityTurn.right;
			}
			break;
		case CityDirection.left:
			if (num == 0)
			{
				this.currentDirection = CityDirection.backward;
				this.currentTurn = CityTurn.left;
			}
			else
			{
				this.currentDirection = CityDirection.forward;
				this.currentTurn = CityTurn.right;
			}
			break;
		case CityDirection.right:
			if (num == 0)
			{
				this.currentDirection = CityDirection.forward;
				this.currentTurn = CityTurn.left;
			}
			else
			{
				this.currentDirection = CityDirection.backward;
				this.currentTurn = CityTurn.right;
			}
			break;
		}
	}

	/// <summary>
	/// IDs: 1 straight, 2 right turn, 3 left turn, 4 random turn, 5 cross, 6 and 7 T pieces, 8 bts
	/// start, 9 bts middle, 10 bts end, 11 and 12 right and left monument, 13 and 14 wide start and
	/// end. Any other ID places nothing.
	/// </summary>
	public void CreateNewCityPart()
	{
		this.currentPart = this.currentLevel.GetElement();
		switch (this.currentPart.cityElementID)
		{
		case 1:
			this.SetStraightElement(CityPartType.straight);
			break;
		case 2:
			this.SetTurnElement(-1, 0);
			break;
		case 3:
			this.SetTurnElement(1, 0);
			break;
		case 4:
			this.SetTurnElement(0, 0);
			break;
		case 5:
			this.SetStraightElement(CityPartType.cross);
			break;
		case 6:
			this.SetStraightElement(CityPartType.t_left);
			break;
		case 7:
			this.SetStraightElement(CityPartType.t_right);
			break;
		case 8:
			this.SetTurnElement(1, 1);
			break;
		case 9:
			this.SetStraightElement(CityPartType.bts_middle);
			break;
		case 10:
			this.SetTurnElement(-1, 1);
			break;
		case 11:
			this.SetTurnElement(-1, 2);
			break;
		case 12:
			this.SetTurnElement(1, 2);
			break;
		case 13:
			this.SetStraightElement(CityPartType.wideStart);
			break;
		case 14:
			this.SetStraightElement(CityPartType.wideEnd);
			break;
		}
	}

	/// <summary>
	/// Replaces every day or night entry whose name matches, and ignores null input; a name that
	/// matches nothing only logs a warning. Entries must be non-null, since their name is read, and
	/// a matching texture must be a Texture2D or the cast throws.
	/// </summary>
	public void SetTexture(Texture inTexture)
	{
		bool flag = false;
		if (inTexture == null)
		{
			return;
		}
		for (int i = 0; i < this.textures_day.Length; i++)
		{
			if (this.textures_day[i].name == inTexture.name)
			{
				this.textures_day[i] = (Texture2D)inTexture;
				flag = true;
			}
		}
		for (int j = 0; j < this.textures_night.Length; j++)
		{
			if (this.textures_night[j].name == inTexture.name)
			{
				this.textures_night[j] = (Texture2D)inTexture;
				flag = true;
			}
		}
		if (flag)
		{
			return;
		}
		Debug.LogWarning("Texture from asset bundle does not belong to the environment. Texture name: '" + inTexture.name + "'");
	}
}

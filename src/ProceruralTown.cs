/*
 * Builds a road out of pooled scene objects, placing at most one piece per CreateNewCityPart call
 * and following the CityPart sequence returned by the current level's IProcedure. The straight and
 * turn placers share a cursor position and a travel direction: each moves the cursor, positions
 * and rotates a free pool piece, and hands it to AddCityElement. AddCityElement fills in the
 * piece's obstacle slot and publishes its motion path as nextPath. A pool piece counts as free
 * only while it sits at (1000,1000,1000); once three pieces are live, the oldest is parked there
 * again half a second later. Scene loads and ReloadCityElements park every piece, reset the cursor
 * and restart the level before placing the first piece.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One step of a level layout: cityElementID picks the kind of road piece in CreateNewCityPart, and
/// patternElementID is copied into the placed piece's obstacle slot as its specialPatternID.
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
/// Singleton road builder; it expects a LevelList on the same GameObject and keeps each pool piece
/// either under the active group or parked under the inactive one.
/// </summary>
public class ProceruralTown : MonoBehaviour
{
	public AssetBundlesLoader.WorldTypes worldToLoad;

	/// <summary>
	/// Chooses which pair of world bundles is requested on a gameplay scene load, and which
	/// environment's level number is looked up.
	/// </summary>
	public Enviroment sceneEnviroment;

	public static ProceruralTown instance;

	/// <summary>
	/// Each of these arrays is a pool of prebuilt scene objects that are moved into place and
	/// reused rather than instantiated; a piece is free only while it sits at (1000,1000,1000).
	/// </summary>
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
	/// Placement cursor. Starting 144 behind the origin means the first straight, which steps 144
	/// forward before placing, lands exactly at (0,0,0).
	/// </summary>
	private Vector3 curentGamePositon = new Vector3(-144f, 0f, 0f);

	/// <summary>
	/// Yaw of the piece being placed; every placement recomputes it from the travel direction.
	/// </summary>
	private Vector3 currentGameEuler = Vector3.zero;

	/// <summary>
	/// Travel direction at the cursor. Turns change it through GetNewDirection, and straights read
	/// it to know which way to step.
	/// </summary>
	private CityDirection currentDirection = CityDirection.right;

	/// <summary>
	/// Side of the last turn, set together with currentDirection; it selects the left or right turn
	/// and monument pieces.
	/// </summary>
	private CityTurn currentTurn;

	/// <summary>
	/// Live pieces in placement order, oldest first; a retiring piece stays listed until its
	/// delayed park removes it.
	/// </summary>
	private List<GameObject> currentCity = new List<GameObject>();

	/// <summary>
	/// Motion path of the most recently placed piece, overwritten by every AddCityElement call.
	/// </summary>
	public MotionPath nextPath;

	/// <summary>
	/// Layout source taken from LevelList.levels[lvlToLoad]; it is restarted before its first
	/// GetElement.
	/// </summary>
	public IProcedure currentLevel;

	/// <summary>
	/// Index into LevelList.levels, recomputed from Data on each load or reload unless
	/// IsInDebugMode keeps the inspector value.
	/// </summary>
	public int lvlToLoad;

	public bool IsInDebugMode;

	public bool _setInitPattern = true;

	/// <summary>
	/// One-shot flags for the tutorial slot overrides in AddCityElement, reset on every load and
	/// reload.
	/// </summary>
	private bool isFirstPattern = true;

	private bool isSecondPattern = true;

	private GameObject activeGroup;

	/// <summary>
	/// Deactivated in Awake, so parked pieces under it are inactive in the hierarchy, while placed
	/// pieces live under activeGroup.
	/// </summary>
	private GameObject inactiveGroup;

	/// <summary>
	/// Last value returned by currentLevel.GetElement; AddCityElement reads its patternElementID
	/// for the slot.
	/// </summary>
	private CityPart currentPart;

	/// <summary>
	/// Paired by index with textures_day and textures_night, so SetEnviroment needs both texture
	/// arrays to be at least as long as this one.
	/// </summary>
	public Material[] materials_Ciity;

	public Texture2D[] textures_day;

	public Texture2D[] textures_night;

	public Camera sky;

	/// <summary>
	/// Applied to RenderSettings on each gameplay scene load; the fog color also becomes the sky
	/// camera's background.
	/// </summary>
	public Color currentFogColor;

	public Color currentAmbientLightColor;

	public Material currentSkyBoxMaterial;

	/// <summary>
	/// Has to run before any road is built, because PreaparePullers and the placers reparent pieces
	/// under the two groups created here.
	/// </summary>
	private void Awake()
	{
		ProceruralTown.instance = this;
		this.activeGroup = new GameObject("Active Group");
		this.activeGroup.transform.parent = base.transform;
		this.inactiveGroup = new GameObject("Inactive Group");
		this.inactiveGroup.transform.parent = base.transform;
		this.inactiveGroup.SetActive(false);
	}

	private void OnLevelWasLoaded(int lvl)
	{
		// Scenes below this index get no road, and all builder state is left as it was.
		if (lvl >= GlobalVariables.FIRST_GAME_PLAY_SCENE_INDEX)
		{
			switch (this.sceneEnviroment)
			{
			case Enviroment.day:
				// Each environment requests its own world bundle plus Default; any other value
				// requests nothing but still rebuilds the road.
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
			// Reset so the tutorial overrides apply again to the first two slotted pieces of the
			// new road.
			this.isFirstPattern = true;
			this.isSecondPattern = true;
			this._setInitPattern = true;
			// Parks every piece before currentCity is replaced below; the old list is then
			// dropped, so this call is what frees the pieces it held.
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
				// The looked-up number is reduced by one before it indexes LevelList.levels, so a
				// result of 1 selects levels[0].
				this.lvlToLoad = Data.action.GetEnviromentLevelNumber(this.sceneEnviroment, Data.action.currentMap) - 1;
			}
			// Unloads the loaded city materials, after which UnloadUnusedAssets sweeps assets that
			// nothing references any more.
			for (int i = 0; i < this.materials_Ciity.Length; i++)
			{
				Resources.UnloadAsset(this.materials_Ciity[i]);
			}
			Resources.UnloadUnusedAssets();
			// Order matters: CreateNewCityPart asks currentLevel for the first element, so the
			// level has to be looked up and restarted first.
			this.InitCurrentLevel();
			this.CreateNewCityPart();
		}
	}

	/// <summary>
	/// Rebuilds the road without a scene load. Unlike OnLevelWasLoaded, it requests no bundles and
	/// leaves render settings alone. It also clears the current map's boss-killed flag and the
	/// follower's motion path, and reinitialises ObstacleManager before placing the first piece.
	/// </summary>
	public void ReloadCityElements()
	{
		ObstacleManager.instance._ignoreFirstcoinPattern = true;
		this.isFirstPattern = true;
		this.isSecondPattern = true;
		this._setInitPattern = true;
		// bossData is indexed with currentMap - 1, so currentMap 1 maps to bossData[0].
		BossManager.action.bossData[Data.action.currentMap - 1].isBossKilled = false;
		this.nextPath = null;
		// The follower loses its path here; the first piece placed below sets nextPath again for
		// the new road.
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
	/// Unloads the day textures and city materials and nulls each array entry. Day textures are
	/// handled only for indexes below materials_Ciity.Length, and night textures are not touched.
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
	/// Points each city material's main texture at the same-index entry of the day or night array.
	/// Day, beach and forest share the day set; other enum values change nothing.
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
			for (int i = 0; i < this.materials_Ciity.Length; i++)
			{
				this.materials_Ciity[i].SetTexture("_MainTex", this.textures_night[i]);
			}
			break;
		}
	}

	/// <summary>
	/// Looks up the level object by lvlToLoad on the LevelList next to this component. That object
	/// needs an IProcedure component, and Restart runs before any element is drawn from it.
	/// </summary>
	private void InitCurrentLevel()
	{
		this.currentLevel = (this.gameObject.GetComponent<LevelList>().levels[this.lvlToLoad].GetComponent(typeof(IProcedure)) as IProcedure);
		this.currentLevel.Restart();
	}

	/// <summary>
	/// Parks every pool piece, including ones still on the road; position is the pool's only record
	/// of use. Delayed parks still pending are dropped, so they cannot park a piece of the new road.
	/// </summary>
	private void PreaparePullers()
	{
		// The string form is required: StopCoroutine by name only stops coroutines that were
		// started by name, as AddCityElement starts them.
		base.StopCoroutine("ResetDelayed");
		for (int i = 0; i < this.streightElements.Length; i++)
		{
			this.streightElements[i].transform.position = Vector3.one * 1000f;
			this.streightElements[i].transform.parent = this.inactiveGroup.transform;
		}
		for (int i = 0; i < this.turnLeftElements.Length; i++)
		{
			this.turnLeftElements[i].transform.position = Vector3.one * 1000f;
			this.turnLeftElements[i].transform.parent = this.inactiveGroup.transform;
		}
		for (int i = 0; i < this.turnRightElements.Length; i++)
		{
			this.turnRightElements[i].transform.position = Vector3.one * 1000f;
			this.turnRightElements[i].transform.parent = this.inactiveGroup.transform;
		}
		for (int i = 0; i < this.crossElements.Length; i++)
		{
			this.crossElements[i].transform.position = Vector3.one * 1000f;
			this.crossElements[i].transform.parent = this.inactiveGroup.transform;
		}
		for (int i = 0; i < this.T_L_Elements.Length; i++)
		{
			this.T_L_Elements[i].transform.position = Vector3.one * 1000f;
			this.T_L_Elements[i].transform.parent = this.inactiveGroup.transform;
		}
		for (int i = 0; i < this.T_R_Elements.Length; i++)
		{
			this.T_R_Elements[i].transform.position = Vector3.one * 1000f;
			this.T_R_Elements[i].transform.parent = this.inactiveGroup.transform;
		}
		for (int i = 0; i < this.bts_startElements.Length; i++)
		{
			this.bts_startElements[i].transform.position = Vector3.one * 1000f;
			this.bts_startElements[i].transform.parent = this.inactiveGroup.transform;
		}
		for (int i = 0; i < this.bts_middleElements.Length; i++)
		{
			this.bts_middleElements[i].transform.position = Vector3.one * 1000f;
			this.bts_middleElements[i].transform.parent = this.inactiveGroup.transform;
		}
		for (int i = 0; i < this.bts_endElements.Length; i++)
		{
			this.bts_endElements[i].transform.position = Vector3.one * 1000f;
			this.bts_endElements[i].transform.parent = this.inactiveGroup.transform;
		}
		for (int i = 0; i < this.victoryMonumentLeft.Length; i++)
		{
			this.victoryMonumentLeft[i].transform.position = Vector3.one * 1000f;
			this.victoryMonumentLeft[i].transform.parent = this.inactiveGroup.transform;
		}
		for (int i = 0; i < this.victoryMonumentRight.Length; i++)
		{
			this.victoryMonumentRight[i].transform.position = Vector3.one * 1000f;
			this.victoryMonumentRight[i].transform.parent = this.inactiveGroup.transform;
		}
		for (int i = 0; i < this.wideStart.Length; i++)
		{
			this.wideStart[i].transform.position = Vector3.one * 1000f;
			this.wideStart[i].transform.parent = this.inactiveGroup.transform;
		}
		for (int i = 0; i < this.wideEnd.Length; i++)
		{
			this.wideEnd[i].transform.position = Vector3.one * 1000f;
			this.wideEnd[i].transform.parent = this.inactiveGroup.transform;
		}
	}

	/// <summary>
	/// Draws pool indexes at random until it hits a parked piece, so the requested pool has to hold
	/// at least one piece at (1000,1000,1000) for the loop to end. A type with no case returns
	/// null.
	/// </summary>
	private GameObject GetRandomElement(CityPartType typeOfElement)
	{
		switch (typeOfElement)
		{
		case CityPartType.straight:
		{
			// Integer Random.Range excludes its upper bound, so every index of the pool can be
			// drawn.
			GameObject element = this.streightElements[UnityEngine.Random.Range(0, this.streightElements.Length)];
			while (element.transform.position != Vector3.one * 1000f)
			{
				element = this.streightElements[UnityEngine.Random.Range(0, this.streightElements.Length)];
			}
			return element;
		}
		case CityPartType.turnLeft:
		{
			GameObject element = this.turnLeftElements[UnityEngine.Random.Range(0, this.turnLeftElements.Length)];
			while (element.transform.position != Vector3.one * 1000f)
			{
				element = this.turnLeftElements[UnityEngine.Random.Range(0, this.turnLeftElements.Length)];
			}
			return element;
		}
		case CityPartType.turnRight:
		{
			GameObject element = this.turnRightElements[UnityEngine.Random.Range(0, this.turnRightElements.Length)];
			while (element.transform.position != Vector3.one * 1000f)
			{
				element = this.turnRightElements[UnityEngine.Random.Range(0, this.turnRightElements.Length)];
			}
			return element;
		}
		case CityPartType.cross:
		{
			GameObject element = this.crossElements[UnityEngine.Random.Range(0, this.crossElements.Length)];
			while (element.transform.position != Vector3.one * 1000f)
			{
				element = this.crossElements[UnityEngine.Random.Range(0, this.crossElements.Length)];
			}
			return element;
		}
		case CityPartType.t_left:
		{
			GameObject element = this.T_L_Elements[UnityEngine.Random.Range(0, this.T_L_Elements.Length)];
			while (element.transform.position != Vector3.one * 1000f)
			{
				element = this.T_L_Elements[UnityEngine.Random.Range(0, this.T_L_Elements.Length)];
			}
			return element;
		}
		case CityPartType.t_right:
		{
			GameObject element = this.T_R_Elements[UnityEngine.Random.Range(0, this.T_R_Elements.Length)];
			while (element.transform.position != Vector3.one * 1000f)
			{
				element = this.T_R_Elements[UnityEngine.Random.Range(0, this.T_R_Elements.Length)];
			}
			return element;
		}
		case CityPartType.bts_start:
		{
			GameObject element = this.bts_startElements[UnityEngine.Random.Range(0, this.bts_startElements.Length)];
			while (element.transform.position != Vector3.one * 1000f)
			{
				element = this.bts_startElements[UnityEngine.Random.Range(0, this.bts_startElements.Length)];
			}
			return element;
		}
		case CityPartType.bts_middle:
		{
			GameObject element = this.bts_middleElements[UnityEngine.Random.Range(0, this.bts_middleElements.Length)];
			while (element.transform.position != Vector3.one * 1000f)
			{
				element = this.bts_middleElements[UnityEngine.Random.Range(0, this.bts_middleElements.Length)];
			}
			return element;
		}
		case CityPartType.bts_end:
		{
			GameObject element = this.bts_endElements[UnityEngine.Random.Range(0, this.bts_endElements.Length)];
			while (element.transform.position != Vector3.one * 1000f)
			{
				element = this.bts_endElements[UnityEngine.Random.Range(0, this.bts_endElements.Length)];
			}
			return element;
		}
		case CityPartType.victoryMonumentLeft:
		{
			GameObject element = this.victoryMonumentLeft[UnityEngine.Random.Range(0, this.victoryMonumentLeft.Length)];
			while (element.transform.position != Vector3.one * 1000f)
			{
				element = this.victoryMonumentLeft[UnityEngine.Random.Range(0, this.victoryMonumentLeft.Length)];
			}
			return element;
		}
		case CityPartType.victoryMonumentRight:
		{
			GameObject element = this.victoryMonumentRight[UnityEngine.Random.Range(0, this.victoryMonumentRight.Length)];
			while (element.transform.position != Vector3.one * 1000f)
			{
				element = this.victoryMonumentRight[UnityEngine.Random.Range(0, this.victoryMonumentRight.Length)];
			}
			return element;
		}
		case CityPartType.wideStart:
		{
			GameObject element = this.wideStart[UnityEngine.Random.Range(0, this.wideStart.Length)];
			while (element.transform.position != Vector3.one * 1000f)
			{
				element = this.wideStart[UnityEngine.Random.Range(0, this.wideStart.Length)];
			}
			return element;
		}
		case CityPartType.wideEnd:
		{
			GameObject element = this.wideEnd[UnityEngine.Random.Range(0, this.wideEnd.Length)];
			while (element.transform.position != Vector3.one * 1000f)
			{
				element = this.wideEnd[UnityEngine.Random.Range(0, this.wideEnd.Length)];
			}
			return element;
		}
		}
		return null;
	}

	/// <summary>
	/// Records a newly placed piece, fills in its obstacle slot, exposes its motion path as
	/// nextPath, and starts retiring the oldest piece once three are live.
	/// </summary>
	private void AddCityElement(GameObject element)
	{
		// The environment here comes from the current map in Data, not from sceneEnviroment.
		Enviroment enviroment = Data.action.GetEnviromentByGlobalLevelNumber(Data.action.currentMap);
		this.currentCity.Add(element);
		SimpleCityPart part = element.GetComponent<SimpleCityPart>();
		// Pieces without a slot skip all pattern and tutorial handling.
		if (part.slot)
		{
			part.slot.specialPatternID = this.currentPart.patternElementID;
			// On level index 0 in tutorial 1, the first two slotted pieces get slot types 9 and
			// 10. Each flag clears after one use, so later pieces keep their normal type.
			if (this.lvlToLoad == 0)
			{
				if (MainGameManager.instance.isTutorialLevel_1 && this.isFirstPattern)
				{
					this.isFirstPattern = false;
					part.slot.slotType = 9;
				}
				else if (MainGameManager.instance.isTutorialLevel_1 && this.isSecondPattern)
				{
					this.isSecondPattern = false;
					part.slot.slotType = 10;
				}
			}
			else if (this.lvlToLoad == 2 && enviroment == Enviroment.day)
			{
				// Level index 2 in the day environment with tutorial 3 gives the first two slotted
				// pieces slot types 11 and 5 instead.
				if (MainGameManager.instance.isTutorialLevel_3 && this.isFirstPattern)
				{
					this.isFirstPattern = false;
					part.slot.slotType = 11;
				}
				else if (MainGameManager.instance.isTutorialLevel_3 && this.isSecondPattern)
				{
					this.isSecondPattern = false;
					part.slot.slotType = 5;
				}
			}
		}
		this.nextPath = part.motionPath;
		// Fires when the third live piece is added. The oldest stays in currentCity during the
		// half-second delay, so the count drops only after PutElementBack runs.
		if (this.currentCity.Count == 3)
		{
			SimpleCityPart oldestPart = this.currentCity[0].GetComponent<SimpleCityPart>();
			if (oldestPart.slot)
			{
				// The slot goes back to its pool with its pattern cleared and any tutorial type 9,
				// 10 or 11 turned back to 1.
				oldestPart.slot.specialPatternID = 0;
				if (oldestPart.slot.slotType == 9 || oldestPart.slot.slotType == 10 || oldestPart.slot.slotType == 11)
				{
					oldestPart.slot.slotType = 1;
				}
				oldestPart.slot.PutBackToThePuller();
			}
			base.StartCoroutine("ResetDelayed", this.currentCity[0]);
		}
	}

	private IEnumerator ResetDelayed(GameObject element)
	{
		// WaitForSeconds counts scaled time, so the park is delayed half a second of game time.
		yield return new WaitForSeconds(0.5f);
		this.PutElementBack(element);
		yield break;
	}

	/// <summary>
	/// Returns a piece to its pool: GetRandomElement tests for the (1000,1000,1000) position, and
	/// the inactive parent deactivates the piece.
	/// </summary>
	private void PutElementBack(GameObject element)
	{
		element.transform.position = Vector3.one * 1000f;
		element.transform.parent = this.inactiveGroup.transform;
		this.currentCity.Remove(element);
	}

	/// <summary>
	/// Places one straight-type piece: step 144 along currentDirection, place the piece there
	/// facing the travel direction, then step 72 more. From the start cursor (-144,0,0) facing
	/// right, the first straight lands at (0,0,0) and leaves the cursor at (72,0,0); a second
	/// straight then lands at (216,0,0).
	/// </summary>
	private void SetStraightElement(CityPartType type)
	{
		GameObject element;
		switch (type)
		{
		case CityPartType.straight:
			element = this.GetRandomElement(CityPartType.straight);
			element.transform.parent = this.activeGroup.transform;
			break;
		case CityPartType.cross:
			element = this.GetRandomElement(CityPartType.cross);
			element.transform.parent = this.activeGroup.transform;
			break;
		case CityPartType.t_left:
			element = this.GetRandomElement(CityPartType.t_left);
			element.transform.parent = this.activeGroup.transform;
			break;
		case CityPartType.t_right:
			element = this.GetRandomElement(CityPartType.t_right);
			element.transform.parent = this.activeGroup.transform;
			break;
		case CityPartType.bts_middle:
			element = this.GetRandomElement(CityPartType.bts_middle);
			element.transform.parent = this.activeGroup.transform;
			break;
		case CityPartType.wideStart:
			element = this.GetRandomElement(CityPartType.wideStart);
			element.transform.parent = this.activeGroup.transform;
			break;
		case CityPartType.wideEnd:
			element = this.GetRandomElement(CityPartType.wideEnd);
			element.transform.parent = this.activeGroup.transform;
			break;
		// Turn, bts start and end, and monument types are not straight pieces: nothing is placed
		// and the cursor stays where it was.
		default:
			return;
		}
		switch (this.currentDirection)
		{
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
		element.transform.position = this.curentGamePositon;
		element.transform.eulerAngles = this.currentGameEuler;
		this.AddCityElement(element);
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
	/// Places a turning piece: type 0 uses normal turns, 1 uses bts start or end pieces, and 2 uses
	/// victory monuments. For types 0 and 2, direction goes to GetNewDirection (-1 right, 1 left, 0
	/// random); for type 1 it only chooses the start piece (1) or the end piece (any other value).
	/// </summary>
	private void SetTurnElement(int direction, int type)
	{
		GameObject element = null;
		// The turn centre sits 198 past the cursor in the old direction. Coming off a straight
		// centred at (0,0,0) facing right, the cursor is at (72,0,0), so the turn centre becomes
		// (270,0,0).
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
			// Side 0 is forced here, so bts start and end pieces always turn left.
			this.GetNewDirection(1);
			if (direction == 1)
			{
				element = this.GetRandomElement(CityPartType.bts_start);
				element.transform.parent = this.activeGroup.transform;
			}
			else
			{
				element = this.GetRandomElement(CityPartType.bts_end);
				element.transform.parent = this.activeGroup.transform;
			}
		}
		else if (type == 0)
		{
			this.GetNewDirection(direction);
			if (this.currentTurn == CityTurn.left)
			{
				element = this.GetRandomElement(CityPartType.turnLeft);
				element.transform.parent = this.activeGroup.transform;
			}
			else
			{
				element = this.GetRandomElement(CityPartType.turnRight);
				element.transform.parent = this.activeGroup.transform;
			}
		}
		else if (type == 2)
		{
			this.GetNewDirection(direction);
			if (this.currentTurn == CityTurn.left)
			{
				element = this.GetRandomElement(CityPartType.victoryMonumentLeft);
				element.transform.parent = this.activeGroup.transform;
			}
			else
			{
				element = this.GetRandomElement(CityPartType.victoryMonumentRight);
				element.transform.parent = this.activeGroup.transform;
			}
		}
		// nextCursor ends 72 back from the turn centre, against the new direction. The next
		// straight's 144 step then puts its centre 72 past the turn. Example: a left turn at
		// (270,0,0) while facing right gives nextCursor = (270,0,-72), and the next straight lands
		// at (270,0,72).
		Vector3 nextCursor = this.curentGamePositon;
		// This switch reads the direction after the turn, since GetNewDirection has already run;
		// for example, facing right and turning left gives forward with yaw -180.
		switch (this.currentDirection)
		{
		case CityDirection.backward:
			switch (this.currentTurn)
			{
			case CityTurn.left:
				this.currentGameEuler = new Vector3(0f, 0f, 0f);
				nextCursor += new Vector3(0f, 0f, 72f);
				break;
			case CityTurn.right:
				this.currentGameEuler = new Vector3(0f, 90f, 0f);
				nextCursor += new Vector3(0f, 0f, 72f);
				break;
			}
			break;
		case CityDirection.forward:
			switch (this.currentTurn)
			{
			case CityTurn.left:
				this.currentGameEuler = new Vector3(0f, -180f, 0f);
				nextCursor -= new Vector3(0f, 0f, 72f);
				break;
			case CityTurn.right:
				this.currentGameEuler = new Vector3(0f, -90f, 0f);
				nextCursor -= new Vector3(0f, 0f, 72f);
				break;
			}
			break;
		case CityDirection.left:
			switch (this.currentTurn)
			{
			case CityTurn.left:
				this.currentGameEuler = new Vector3(0f, 90f, 0f);
				nextCursor += new Vector3(72f, 0f, 0f);
				break;
			case CityTurn.right:
				this.currentGameEuler = new Vector3(0f, 180f, 0f);
				nextCursor += new Vector3(72f, 0f, 0f);
				break;
			}
			break;
		case CityDirection.right:
			switch (this.currentTurn)
			{
			case CityTurn.left:
				this.currentGameEuler = new Vector3(0f, -90f, 0f);
				nextCursor -= new Vector3(72f, 0f, 0f);
				break;
			case CityTurn.right:
				this.currentGameEuler = new Vector3(0f, 0f, 0f);
				nextCursor -= new Vector3(72f, 0f, 0f);
				break;
			}
			break;
		}
		// The piece goes at the turn centre; only afterwards does the cursor move to nextCursor.
		element.transform.position = this.curentGamePositon;
		element.transform.eulerAngles = this.currentGameEuler;
		this.AddCityElement(element);
		this.curentGamePositon = nextCursor;
	}

	/// <summary>
	/// Turns the travel direction by a quarter and records which side was taken: side 0 is a left
	/// turn, any other value a right turn. Input 0 draws 0 or 1 at random, 1 forces 0, and other
	/// values such as -1 pass through as a right turn. Facing right, side 0 gives forward with a
	/// left turn; side 1 gives backward with a right turn.
	/// </summary>
	private void GetNewDirection(int direction)
	{
		int side;
		if (direction == 0)
		{
			side = UnityEngine.Random.Range(0, 2);
		}
		else if (direction == 1)
		{
			side = 0;
		}
		else
		{
			side = direction;
		}
		switch (this.currentDirection)
		{
		case CityDirection.backward:
			if (side == 0)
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
			if (side == 0)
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
			if (side == 0)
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
			if (side == 0)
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
	/// Pulls the next CityPart from the level and places the matching piece. Ids 1, 5, 6, 7, 9, 13
	/// and 14 are straight-type; 2, 3 and 4 are right, left and random turns; 8 and 10 are bts
	/// start and end; 11 and 12 are right and left monuments. Unmatched ids place nothing, though
	/// currentPart is still replaced.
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
	/// Swaps the given texture into every day or night entry with the same name, and one name can
	/// match in both arrays. Only the arrays change, so materials show the new texture after the
	/// next SetEnviroment call.
	/// </summary>
	public void SetTexture(Texture inTexture)
	{
		bool found = false;
		if (inTexture == null)
		{
			return;
		}
		for (int i = 0; i < this.textures_day.Length; i++)
		{
			if (this.textures_day[i].name == inTexture.name)
			{
				// The cast needs the incoming texture to be a Texture2D; anything else throws
				// InvalidCastException.
				this.textures_day[i] = (Texture2D)inTexture;
				found = true;
			}
		}
		for (int i = 0; i < this.textures_night.Length; i++)
		{
			if (this.textures_night[i].name == inTexture.name)
			{
				this.textures_night[i] = (Texture2D)inTexture;
				found = true;
			}
		}
		if (found)
		{
			return;
		}
		// Null input has already returned, so this warning fires only for a real texture whose
		// name matched no entry.
		Debug.LogWarning("Texture from asset bundle does not belong to the environment. Texture name: '" + inTexture.name + "'");
	}
}

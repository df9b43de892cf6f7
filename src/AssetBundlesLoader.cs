using System.Collections;
using UnityEngine;

/// <summary>
/// Loads the art of the worlds a gameplay scene needs (ProceruralTown asks for its world and
/// Default) and drives the second half of GameManager's loading bar; GameManager.load() waits for
/// ParseBackend.assetBundleFinishedLoading, which is set at the end. The bundles ship with the
/// game here, so nothing is downloaded: a world holds no textures of its own beyond the scene's,
/// and Default holds the mega boss skins, which are blank placeholders.
/// </summary>
public class AssetBundlesLoader : Singleton<AssetBundlesLoader>
{
	/// <summary>
	/// Serialized in ProceruralTown.worldToLoad: keep the order.
	/// </summary>
	public enum WorldTypes
	{
		BangkokDay,
		BangkokNight,
		Beach,
		Woods,
		Default
	}

	/// <summary>
	/// The version of the bundles that ship with the game, stored under PREF_BUNDLE_VERSION once
	/// they are loaded (GameManager then logs later loads as stage loads, not as the first download).
	/// </summary>
	private const int BUNDLE_VERSION = 1;

	public bool isLoadingWorld;
	public bool isDefaultAssetBundleLoaded;

	/// <summary>
	/// Skins of the viking, viking_02 and viking_03 bosses, from the Default bundle.
	/// </summary>
	public Texture[] megaBossTex;

	public void LoadMultipleWorlds(WorldTypes[] worlds)
	{
		StopCoroutine("LoadWorlds");
		StartCoroutine("LoadWorlds", worlds);
	}

	private IEnumerator LoadWorlds(WorldTypes[] worlds)
	{
		isLoadingWorld = true;
		GameManager.action.startDownloadTime = System.DateTime.Now;

		// Each bundle moves the bar from the warming-up mark towards the constructing mark.
		for (int i = 0; i < worlds.Length; i++)
		{
			if (worlds[i] == WorldTypes.Default && !isDefaultAssetBundleLoaded)
			{
				megaBossTex = new Texture[] { Placeholder("viking"), Placeholder("viking_02"), Placeholder("viking_03") };
				isDefaultAssetBundleLoaded = true;
			}

			float progress = PreloadingTextController.WARMINGUP_PERCENTAGE + (PreloadingTextController.CONSTRUCTING_PERCENTAGE - PreloadingTextController.WARMINGUP_PERCENTAGE) * (i + 1) / worlds.Length;
			GameManager.action.preloadingController.Show(PreloadingTextController.PreloadingText.loading_text_constructing, progress);
			GameManager.action.SetProgresBarValue(progress);
			yield return null;
		}

		PlayerPrefs.SetInt("PREF_BUNDLE_VERSION", BUNDLE_VERSION);

		// The scene's textures go on the city materials of its environment.
		ProceruralTown.instance.SetEnviroment(ProceruralTown.instance.sceneEnviroment);

		GameManager.action.DownloadTime = (System.DateTime.Now - GameManager.action.startDownloadTime).TotalSeconds;
		GameManager.action.preloadingController.Show(PreloadingTextController.PreloadingText.loading_text_approaching, PreloadingTextController.APPROACHING_PERCENTAGE);
		GameManager.action.SetProgresBarValue(PreloadingTextController.APPROACHING_PERCENTAGE);

		isLoadingWorld = false;
		ParseBackend.instance.assetBundleFinishedLoading = true;
	}

	private static Texture2D Placeholder(string name)
	{
		Texture2D texture = new Texture2D(1, 1);
		texture.name = name;
		return texture;
	}
}

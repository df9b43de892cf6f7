using UnityEngine;

public class EnvironmentGamePlaySceneLoader : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
        LoadNextScene();
	}

    /**
     *  Returns the game play scene number based on what the next global map number is.
     */
    private int GetNextSceneNumber()
    {
        switch (Data.action.GetEnviromentByGlobalLevelNumber(Data.action.currentMap))
        {
    	    case Enviroment.day:
                return GlobalVariables.CITY_DAY_SCENE_INDEX;
    	    case Enviroment.night:
                return GlobalVariables.CITY_NIGHT_SCENE_INDEX;
    	    case Enviroment.beach:
                return GlobalVariables.BEACH_SCENE_INDEX;
            case Enviroment.forest:
                return GlobalVariables.FOREST_SCENE_INDEX;
    	    default:
    	        Debug.LogError("The next level index is out of range");
    	        return -1;
	    }
    }

    /**
     *  This function is the same as the method above, but it also returns an out parameter for the world.
     */
    private int GetNextSceneNumber(out string worldName)
    {
        switch (Data.action.GetEnviromentByGlobalLevelNumber(Data.action.currentMap))
        {
        case Enviroment.day:
                worldName = "CityDay";
                return GlobalVariables.CITY_DAY_SCENE_INDEX;
        case Enviroment.night:
                worldName = "CityNight";
                return GlobalVariables.CITY_NIGHT_SCENE_INDEX;
        case Enviroment.beach:
                worldName = "Beach";
                return GlobalVariables.BEACH_SCENE_INDEX;
        case Enviroment.forest:
                worldName = "Forest";
                return GlobalVariables.FOREST_SCENE_INDEX;
        default:
                worldName = "None";
                Debug.LogError("The next level index is out of range");
                return -1;
        }
    }

    /**
     *  Starts the loading screen and loads the game play scene that matches the current map.
     */
    private void LoadNextScene()
    {
        string world;
        // The world name and this number are left unused; the loaded index comes from the overload
        // called below.
        int sceneNumber = GetNextSceneNumber(out world);
        GameManager.action.StartLoadingLevel();
        GameManager.action.StopFadingScreen();
        // An unknown environment gives -1 here after an error log.
        Application.LoadLevel(GetNextSceneNumber());
    }

    /**
     *  This method is called when the newly loaded level has been fully loaded. For a game play level it
     *  resets the asset bundle flag, unloads unused assets and destroys the loader game object.
     */
    void OnLevelWasLoaded(int sceneNumber)
    {
        // Menu and loader scenes sit below this index, so the loader survives them and is removed
        // only once gameplay loads.
        if (sceneNumber >= GlobalVariables.FIRST_GAME_PLAY_SCENE_INDEX) // Is a game play level.
        {
            ParseBackend.instance.assetBundleFinishedLoading = false;
            Resources.UnloadUnusedAssets();
            Destroy(gameObject);
        }
    }
}

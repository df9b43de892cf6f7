/*
 * Spawns map patterns in array order, one per frame while play is on, each placed mapHeight above
 * the previous one starting from startY. mapCount tracks live patterns and is lowered by
 * PatternKiller. counter tracks patterns spawned this session and picks the next one, which caps a
 * session at 22.
 */
using UnityEngine;

public class MapSpawnMG1 : MonoBehaviour {
    public static MapSpawnMG1 action;

    public int MaximumMapCount;
    public int mapCount = 0;
    public int counter = 0;
    public float mapHeight;
    public float startY;

    public GameObject[] patterns;
    public Transform MapGroup;


    void Start () {
        action = this;

        foreach (var item in patterns)
        {
            GameObject MapObj = Instantiate(item, new Vector3(100, 100, 100), Quaternion.identity) as GameObject;
            Destroy(MapObj);
        }
    }

    void Update()
    {
        // Reaching counter 22 requires patterns to hold at least 22 entries.
        if (mapCount < MaximumMapCount && counter < 22 && GameControlerMG1.action.start)
        {          
            SpawnMap();
        }
    }

    void SpawnMap()
    {
        counter++;
        // Example: with startY 0 and mapHeight 10, the first spawn lands at y 10 and the second at
        // y 20.
        Vector3 mapPos = new Vector3(CameraFollowMG.action.transform.position.x,
                                                                 startY + (counter * mapHeight),
                                                                 0);

        GameObject MapObj = Instantiate(patterns[counter - 1], mapPos, Quaternion.identity) as GameObject;
        // A patternFlip of -1 mirrors the pattern horizontally.
        MapObj.transform.localScale = new Vector3(MapObj.transform.localScale.x * GameControlerMG1.action.patternFlip, MapObj.transform.localScale.y, MapObj.transform.localScale.z);
        mapCount++;
    }

}

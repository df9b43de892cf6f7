/*
 * Supplies city parts in a fixed, repeating order from the inspector-set Queue. currentElement is
 * reset to -1 on Awake, on Restart and on gameplay scene loads, so the next call starts at index
 * 0.
 */
using UnityEngine;
using System.Collections.Generic; 

public class QueuedProcedure : MonoBehaviour, IProcedure
{
    public levelPr difficultySettings;
    public CityPart[] Queue;
    public int currentElement;
    [Info]
    public int ccomponentID = 1;
    public int startElementID = 3;

    void Awake()
    {
        currentElement = -1;
       
    }

    public void Restart()
    {
        currentElement = -1;
    }

    void OnLevelWasLoaded(int lvl)
    {
        if (lvl >= GlobalVariables.FIRST_GAME_PLAY_SCENE_INDEX)
        {
            currentElement = -1;
        }
    }


    public CityPart GetElement()
    {

        // A pending initial-pattern request takes priority: the flag is cleared and startElementID
        // is returned without advancing the queue.
        if (ProceruralTown.instance._setInitPattern)
        {
            ProceruralTown.instance._setInitPattern = false;
            return new CityPart(startElementID, 0); 
        }


        // With three entries, calls yield indices 0, 1 and 2, then reset to -1 and yield 0 again.
        if (currentElement +  1== Queue.Length)
        {
            currentElement = -1;
        }

        currentElement++;
        return Queue[currentElement];


    }

    public BossData GetBossData()
    {
        return default(BossData);
    }
}

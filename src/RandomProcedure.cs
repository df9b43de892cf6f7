/*
 * Generates city parts randomly in cycles: currentElement counts positions 1 to 6, ordinary
 * positions draw filler parts, and position 6 draws a closing part and starts the count again.
 */
using UnityEngine;

public class RandomProcedure : MonoBehaviour, IProcedure
{
	int				currentElement	= 1;
	int				nextID			= -1;

	void Awake()
	{
	    currentElement = 1;
	}

    void OnLevelWasLoaded(int lvl)
    {
        if (lvl >= GlobalVariables.FIRST_GAME_PLAY_SCENE_INDEX)
        {
            currentElement = 1;
        }
    }

    public void Restart()
    {
        currentElement = 1;
    }

	public CityPart GetElement()
    { 
       

	    if (ProceruralTown.instance._setInitPattern)
	    {
	        ProceruralTown.instance._setInitPattern = false;
	        nextID = -1;
	        return new CityPart(3, 0);
	    }
	
		if(currentElement!=6)
		{
			CityPart c;
			// Part 13 queues part 14 for the next call, and that call still advances the position.
			if(nextID!=-1)
			{
				currentElement++;
				int pendingID=nextID;
				nextID=-1;
				return new CityPart(pendingID, 0);
			}
			else
			if(Random.Range(0, 100)<50)
			{
				c=new CityPart(1, 0);
				nextID=-1;
			}
			else if(Random.Range(0, 100)<20 && currentElement==3)
			{
					// Each else-if rolls again, so at position 3 part 13 has a 50% × 20% = 10%
					// chance overall.
					c=new CityPart(13, 0);
				nextID=14;
			}
			else
			{
				if(Random.Range(0, 2)==0)
				{
						c=new CityPart(6, 0);
				}
				else
				{
						c=new CityPart(7, 0);
				}
				nextID=-1;
			}
			currentElement++;
			return c;
		}
		else
		{
			CityPart c;
			nextID = -1;
			// Setting 0 here and incrementing below leaves the count at 1; the odds are part 4
			// 50%, part 5 15%, and parts 11 and 12 17.5% each.
			currentElement=0;
			if(Random.Range(0, 100)<50)
			{
					c=new CityPart(4 , 0);
			}
			else if(Random.Range(0, 100)<30)
			{
					c=new CityPart(5 , 0);
			}
			else if(Random.Range(0, 2)==0)
			{
					c=new CityPart(11,0);
			}
			else
			{
				c=new CityPart(12, 0);
			}
			
			
			currentElement++;
			return c;
		}

	}

    public BossData GetBossData()
    {
        return default(BossData);
    }
}

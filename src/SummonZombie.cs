/*
 * Spawns one zombie at this spawn point's position and rotation, plays its summon and then walk
 * animations, and plays a sound.
 */
using UnityEngine;

public class SummonZombie : JalnovexBehavior
{
    public GameObject zombie;

    public void InitZombie()
    {
        var myZomb = Instantiate(zombie,transform.position,transform.rotation) as GameObject;
        myZomb.GetComponentInChildren<Animation>().Play("Summon");
        myZomb.GetComponentInChildren<Animation>().PlayQueued("Walk");
        SfxManager.action.PlaySound(64);
    }
}

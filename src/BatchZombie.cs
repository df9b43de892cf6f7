/*
 * An editor context-menu action swaps each zombie that ObstacleRestarter lists and that is still
 * named "Zombie" for a fresh PrefabZombie copy at the same local position. It then removes its own
 * component.
 */
using UnityEngine;

public class BatchZombie : MonoBehaviour 
{

	public GameObject PrefabZombie;
	ObstacleRestarter obsReset;

	[ContextMenu("Batch Prefab Zombie")]
	public void BatchPrefabZombie()
	{
		if(obsReset==null && GetComponent<ObstacleRestarter>())
			obsReset = GetComponent<ObstacleRestarter>();

		for (int i = 0; i < obsReset.zombies.Length; i++) 
		{
			// Only entries whose name is exactly "Zombie" are swapped, and null slots are skipped.
			if(obsReset.zombies[i]!=null && obsReset.zombies[i].name=="Zombie")
			{
				GameObject ob = Instantiate(PrefabZombie) as GameObject ;
				ob.name = PrefabZombie.name;
				ob.transform.SetParent(transform);
				ob.transform.localRotation = PrefabZombie.transform.localRotation;
				ob.transform.localPosition = new Vector3(obsReset.zombies[i].transform.localPosition.x,
				                                         obsReset.zombies[i].transform.localPosition.y,
				                                         obsReset.zombies[i].transform.localPosition.z); 
				ob.transform.localScale = Vector3.one;
				// DestroyImmediate is used because the action runs from the editor context menu.
				// The array slot is then pointed at the new object, so the restarter keeps a live
				// reference.
				DestroyImmediate(obsReset.zombies[i]);
				obsReset.zombies[i] = ob;
			}
		}
		// Removing this component makes the batch a one-shot action.
		DestroyImmediate(this);
	}

}

/*
 * Recycles a fixed list of scene objects instead of creating new ones. Awake builds a disabled
 * holder, plus an active holder unless spawning on the world root. ResetPool parks every object
 * under the disabled holder, and InstantiatePool hands objects out round-robin by moving them
 * under a live parent. DestroyPool, or the timed PullBack coroutine, moves them back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PoolSpawnManager : MonoBehaviour {
	public List<GameObject> prefab;
	public bool isSpawnOnWorld;
	
	/// <summary>
	/// Index of the last object handed out; InstantiatePool advances it first, so after ResetPool
	/// the first spawn takes index 1, or 0 in a one-object list.
	/// </summary>
	private int currentIndex = 0;
	
	private GameObject activeGroup = null;
	private GameObject inactiveGroup = null;
	
	void Awake() {
		if(!isSpawnOnWorld) {
			activeGroup = new GameObject("Active Group");
			activeGroup.transform.parent = transform;
		}
		
		inactiveGroup = new GameObject("Inactive Group");
		inactiveGroup.transform.parent = transform;
		
		// Objects are hidden by parenting them here, since children of an inactive object are
		// inactive in the hierarchy whatever their own active flag.
		inactiveGroup.SetActive(false);
	}
	
    // Use this for initialization
    void Start () {
		ResetPool();	
    }
    
    public void ResetPool() {
    	currentIndex = 0;
    	for(int i = 0; i < prefab.Count; i++) {
			prefab[i].transform.parent = inactiveGroup.transform;
		}
    }
	
	public GameObject InstantiatePool(Vector3 position, Quaternion rotation, float destroySecond = 0) {
		// With three objects and currentIndex 2, LoopIndex(3) gives 0, reusing the oldest object
		// even if it is still out.
		currentIndex = LoopIndex(currentIndex + 1);
		
		prefab[currentIndex].SetActive(true);
		prefab[currentIndex].transform.position = position;
		prefab[currentIndex].transform.rotation = rotation;
		// In world mode there is no active group, so the object goes under the root of this
		// manager's hierarchy instead, which keeps it parented for DestroyPool.
		if(!isSpawnOnWorld)
			prefab[currentIndex].transform.parent = activeGroup.transform;
		else
			prefab[currentIndex].transform.parent = transform.root;
		
		// A zero or negative delay leaves the object out until DestroyPool is called.
		if(destroySecond > 0)
			StartCoroutine(PullBack(currentIndex, destroySecond));
		
		return prefab[currentIndex];
	}
	
	public void DestroyPool(int index) {
		prefab[index].transform.parent = inactiveGroup.transform;
	}
	
	public void DestroyPool(GameObject obj) {
		if(obj.transform.parent) {
			obj.transform.parent = inactiveGroup.transform;
		}
		
	}
	
	IEnumerator PullBack(int index, float second) {
		int i = index;
		yield return new WaitForSeconds(second);
		DestroyPool(i);
	}
	
	/// <summary>
	/// Wraps into 0 to Count-1 for a non-empty list, e.g. with three objects 4 gives 1 and -1 gives
	/// 2.
	/// </summary>
	int LoopIndex(int value) {
		while(value < 0)
			value = prefab.Count + value;
		
		while(value > prefab.Count - 1)
			value -= prefab.Count;
		
		return value;
	}
	
} // End of class

/*
 * Spawns data1*data2 cube clones, lays them out as a curve-shaped height field, snaps heights to
 * whole units or destroys them, spreading the work over frames.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Test1 : MonoBehaviour 
{
	public Transform cube;
	public AnimationCurve curve;
	public AnimationCurve curve2;
	public int totalObjects;
	public int data1= 100, data2 = 100;
	
	public List<Transform> objects = new List<Transform>();
	
	private void Start()
	{
		StartCoroutine(InstantiatePrefs());
	}
	
	public IEnumerator InstantiatePrefs()
	{
		int sinceLastWait = 0;
		// Creates data1*data2 cubes (10,000 by default), waiting for end of frame after every
		// 2,001, as sinceLastWait is checked after it increments.
		for(int i = 0; i < (data1*data2); i ++)
		{
			sinceLastWait ++;
			Transform clone = Instantiate(cube, this.transform.position , Quaternion.identity) as Transform;
			objects.Add(clone);
			
			if(sinceLastWait > 2000)
			{
				yield return new WaitForEndOfFrame();
				sinceLastWait = 0;
			}
		}
	}
	
	private void Update()
	{

	}

	/// <summary>
	/// Reuses clones from objects starting at totalObjects, so Xx*Zz must not exceed the clones
	/// left; for x=50, z=20 the height is curve(0.5)+curve2(0.2) at (20, height, 50), with z on
	/// world X.
	/// </summary>
	public IEnumerator Spawn(int Xx, int Zz)
	{
		
		for(int z=0; z < Zz;z++)
		{
			for(int x=0;x < Xx;x++)
			{
				float stepsX = (float)x/100;
				float stepsY = (float)z/100;
				float calculatePosY = curve.Evaluate(stepsX) + curve2.Evaluate(stepsY)*1;
				
				Vector3 pos = new Vector3(z, calculatePosY, x);
				
				objects[totalObjects].position = pos;
				totalObjects++;
			}
			yield return new WaitForSeconds(0.0016f);
		}
	}
	
	public void Clear()
	{
		GameObject[] cubes = GameObject.FindGameObjectsWithTag("Cube");
		
		foreach(GameObject taggedCube in cubes)
		{
			DestroyImmediate(taggedCube);
		}
		
		// Resets the list and counter so Spawn starts from index 0 again.
		objects.Clear();
		totalObjects = 0;
	}
	
	public IEnumerator GridEm()
	{
		int sinceLastWait = 0;
		GameObject[] cubes = GameObject.FindGameObjectsWithTag("Cube");
		foreach(GameObject taggedCube in cubes)
		{
			sinceLastWait++;
			
			int newY = Mathf.RoundToInt(taggedCube.transform.position.y);
			taggedCube.transform.position = new Vector3(taggedCube.transform.position.x, newY, taggedCube.transform.position.z);
			
			// Every 51st cube waits for end of frame; all others wait one frame, so about one cube
			// is snapped per frame.
			if(sinceLastWait > 50)
			{
				yield return new WaitForEndOfFrame();
				sinceLastWait = 0;
			}
			else
			{
				yield return 0;
			}
		}
	}
}

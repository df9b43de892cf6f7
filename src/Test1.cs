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
		int oop = 0;
		// Creates data1*data2 cubes (10,000 by default), waiting for end of frame after every
		// 2,001, as oop is checked after it increments.
		for(int i = 0; i < (data1*data2); i ++)
		{
			oop ++;
			Transform temp = Instantiate(cube, this.transform.position , Quaternion.identity) as Transform;
			objects.Add(temp);
			
			if(oop > 2000)
			{
				yield return new WaitForEndOfFrame();
				oop = 0;
			}
		}
	}
	
	private void Update()
	{

	}

	/// <summary>
	/// Moves existing cubes onto a Zz by Xx grid, heights from the curves at x/100 and z/100 (x =
	/// 50 samples 0.5); objects needs totalObjects + Xx*Zz entries.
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
		GameObject[] o = GameObject.FindGameObjectsWithTag("Cube");
		
		foreach(GameObject cu in o)
		{
			DestroyImmediate(cu);
		}
		
		objects.Clear();
		totalObjects = 0;
	}
	
	/// <summary>
	/// Rounds each Cube-tagged object's height to a whole number, waiting for end of frame after
	/// every 51 objects and one frame otherwise.
	/// </summary>
	public IEnumerator GridEm()
	{
		int oop = 0;
		GameObject[] go = GameObject.FindGameObjectsWithTag("Cube");
		foreach(GameObject gog in go)
		{
			oop++;
			
			int newY = Mathf.RoundToInt(gog.transform.position.y);
			gog.transform.position = new Vector3(gog.transform.position.x, newY, gog.transform.position.z);
			
			if(oop > 50)
			{
				yield return new WaitForEndOfFrame();
				oop = 0;
			}
			else
			{
				yield return 0;
			}
		}
	}
}

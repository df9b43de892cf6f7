/*
 * Gives the renderer the material indexed by the current character and spins childMoto at 200
 * degrees per second.
 */
using UnityEngine;

public class MiniGameStarter : MonoBehaviour {
	public MeshRenderer rend;
	public Transform childMoto;
	public Material[] mats;

	void Start () {
		if(rend != null)
			rend.material = mats[Data.action.currentChar];
	}

	void Update () {
		childMoto.Rotate(Vector3.up, 200*Time.deltaTime);
	}
}

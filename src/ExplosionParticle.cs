using UnityEngine;
/// <summary>
/// Holds no behaviour of its own.
/// </summary>
public class ExplosionParticle : MonoBehaviour {

	#region MONO_FUNCTIONS
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	#endregion MONO_FUNCTIONS
}

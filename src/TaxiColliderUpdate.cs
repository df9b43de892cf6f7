/*
 * Gives the taxi a random mesh from meshes each time it is enabled, leaving the mesh unchanged
 * when the array is empty, and on Start moves its ramp and obstacle child colliders to fixed local
 * positions.
 */
using UnityEngine;

public class TaxiColliderUpdate : MonoBehaviour
{
	public Transform roofCollider;
	public Transform frontCollider;
	public Mesh[] meshes;
	public MeshFilter carMeshFilter;
	
	void OnEnable ()
	{
		if (meshes.Length != 0) {
			carMeshFilter.mesh = meshes [Random.Range (0, meshes.Length)];
		}
	}
	void Start ()
	{
		roofCollider= transform.FindChild ("ramp");
		frontCollider = transform.FindChild ("obstacle");
		if (roofCollider != null) {
			roofCollider.transform.localPosition = new Vector3 (-0.11f, 1.11f, 4.33f);
		}
		if (frontCollider != null) {
			frontCollider.transform.localPosition = new Vector3 (0.046f, -1.455f, 2.13f);
		}
	}
}

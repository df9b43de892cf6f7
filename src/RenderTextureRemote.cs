/*
 * Empty MonoBehaviour component with only a parameterless constructor.
 */
using UnityEngine;

public class RenderTextureRemote : MonoBehaviour {

	public RenderTextureRemote ()
	{
	}
}

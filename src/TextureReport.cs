/*
 * Once at start, logs the name and pixel size of the main texture of each material on this
 * object's renderer.
 */
using UnityEngine;

public class TextureReport: MonoBehaviour {
	// Use this for initialization
	void Start () {
		for (int i = 0; i < renderer.materials.Length; i++) {
			Debug.Log("Texture named "+ renderer.materials[i].mainTexture.name + " size is: "+renderer.materials[i].mainTexture.width+"x"+renderer.materials[i].mainTexture.height);
		}
	}
}

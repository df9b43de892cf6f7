using UnityEngine;

public class DontDestroy : MonoBehaviour {

    // Use this for initialization
    void Awake() {
        // Keeps this object and its children alive across scene loads; each new scene containing
        // it adds another copy.
        DontDestroyOnLoad(gameObject);
    }
	
}

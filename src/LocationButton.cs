/*
 * A click forwards index to LocationManager: select when isSelect is set, otherwise unlock.
 */
using UnityEngine;

public class LocationButton : MonoBehaviour {

	public int index;
	public bool isSelect;
	
	void OnClick(){
		if(isSelect){
			LocationManager.action.Select(index);
		}else{
			LocationManager.action.Unlock(index);
		}
	}
}

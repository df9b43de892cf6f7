/*
 * Marks one world group of level tiles. It takes a 1-based order from its sibling position and
 * swaps its title between the selected and unselected sprites.
 */
using UnityEngine;

namespace LevelSelection
{
	public class LSWorldSection : MonoBehaviour {
		public string worldSpriteName;
	
		public UISprite titleSpriteSelected;
		public UISprite titleSpriteUnselected;
	
		public int worldOrder;
	
		void Awake () {
			worldOrder = transform.GetSiblingIndex () + 1;
		}
	
		void OnEnable () {
		}
	
		public void SetSelected () {
			titleSpriteUnselected.enabled = false;
			titleSpriteSelected.enabled = true;
		}
	
		public void SetUnselected () {
			titleSpriteUnselected.enabled = true;
			titleSpriteSelected.enabled = false;
		}
	
	}
}

/*
 * Context-menu commands that gather scene objects into public lists and then batch-edit, clone or
 * delete them. FindAllObject fills gameObjectsList, childrenGameObjectsList, materialArray or
 * sprite2DList according to objectType, and the other commands read those lists, so it normally
 * runs first. SpawnObject clones gameObejct once per gathered object and records the clones in
 * instantiateObejcts, which DeleteInstantiateObject later destroys. Several commands pair two
 * lists or arrays by index, so their order and lengths must line up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HaleluyaTools : MonoBehaviour
{
	[Header("Type of objects")]
	public ObjectType objectType;
	[Header("Component")]
	public GameObject[] instantiateObejcts;
	public Sprite[] newSprite2D;
	public Transform[] newTransform;
	public Material[] materialArray;
	[Header("List")]
	public List<GameObject> gameObjectsList = new List<GameObject>();
	public List<Component> childrenGameObjectsList = new List<Component>();
	public List<UI2DSprite> sprite2DList = new List<UI2DSprite>();
	public List<Transform> transformsList = new List<Transform>();
	[Header("Input")]
	public string inputName;
    public string childName;
	/// <summary>
	/// Upper bound on child count: a matched object's named child is collected only when the object
	/// has this many children or fewer.
	/// </summary>
	public int numberOfChild;
	[Header("Instantiate Transform Option")]
	public GameObject gameObejct;
	/// <summary>
	/// poisition, rotation and scale are applied by SpawnObject only when the matching isSame flag
	/// is off.
	/// </summary>
	public Vector3 poisition;
	public Vector3 rotation;
	public Vector3 scale;
	[Header("Layer Option")]
	public bool isGetLayerDefault;
	public string inputLayer;
	[Header("Instantiate Option")]
	public bool isSamePosition;
	public bool isSameRotation;
	public bool isSameScale;
	public bool isGetMaterials;
	public bool isGetChildren;
	
	[ContextMenu("Find All Object")]
	public void FindAllObject()
	{	
		switch (objectType)
		{
			case ObjectType.None:	
				Debug.LogError("Get Rekt");	
			
				break;

			case ObjectType.MeshRenderers:
				
				gameObjectsList = new List<GameObject>();

				var Objects = FindObjectsOfType(typeof(GameObject));

				foreach (GameObject Object in Objects)
				{					
					// Exact, case-sensitive name match, and the object must have a renderer.
					if(Object.name == gameObejct.name && Object.renderer != null)
					{	
						gameObjectsList.Add(Object);

                        // childrenGameObjectsList is not reset by this search, so it keeps entries
                        // from earlier runs.
                        if(isGetChildren && Object.transform.childCount <= numberOfChild)
                        {
                            childrenGameObjectsList.Add(Object.transform.FindChild(childName));
                        }
						
						// materialArray is replaced by each matched renderer's shared materials,
						// so after the loop it holds those of the last matched object that has
						// any.
						if(isGetMaterials)
						{
                            for(int i = 0; i < Object.renderer.sharedMaterials.Length; i++)
                            {
                                materialArray = Object.renderer.sharedMaterials;
                                materialArray[i] = Object.renderer.sharedMaterials[i];
                            }
						}
					}
				}
				
				Debug.Log("Object count: " + gameObjectsList.Count);
				break;

			case ObjectType.UI2DSprite:
				
				sprite2DList = new List<UI2DSprite>();

				UI2DSprite[] uiSprites = (UI2DSprite[])FindObjectsOfType(typeof(UI2DSprite));

                // Sized to every UI2DSprite found, before the name filter, and any sprites
                // assigned earlier are cleared; fill it afterwards for Replace2DSprite.
                newSprite2D = new Sprite[uiSprites.Length];

				foreach (UI2DSprite uiSprite in uiSprites)
				{
					if (uiSprite.name.Contains(inputName))
					{	
                        sprite2DList.Add(uiSprite);
					}
				}
                    
				// Sorting by name fixes the pairing used by Replace2DSprite: sprites named "b" and
				// "a" become [a, b], so newSprite2D[0] goes to "a".
				sprite2DList = sprite2DList.OrderBy(x => x.name).ToList();
				
				Debug.Log("UI2DSprite count: " + sprite2DList.Count);
				break;

			case ObjectType.GameObject:

				var sceneObjects = FindObjectsOfType(typeof(GameObject));

				foreach (GameObject sceneObject in sceneObjects)
				{					
					if(isGetLayerDefault)
					{
						if(sceneObject.name == inputName && sceneObject.gameObject.layer == 0)
						{	
							gameObjectsList.Add(sceneObject);	
						}
					}
					else
					{
						if(sceneObject.name == inputName)
						{								
							gameObjectsList.Add(sceneObject);	
						}
					}
				}

				Debug.Log(gameObjectsList.Count);
				break;
		}
	}


	[ContextMenu("Spawn All Object")]
	public void SpawnObject()
	{
        // Each clone starts at gameObejct's own pose; the steps below then overwrite its position,
        // scale and rotation.
        GameObject[] gameObjects = new GameObject[gameObjectsList.Count];
		instantiateObejcts = new GameObject[gameObjectsList.Count];

        for(int i = 0; i < gameObjectsList.Count; i++)
        {	
            gameObjects[i] = Instantiate(gameObejct, gameObejct.transform.position, gameObejct.transform.rotation) as GameObject;
            instantiateObejcts[i] = gameObjects[i];

            if(isSamePosition)
            {	
                // The clone joins the source's parent, so the local scale and angles set below are
                // relative to that same parent.
                gameObjects[i].transform.parent = gameObjectsList[i].transform.parent;
                gameObjects[i].transform.position = gameObjectsList[i].transform.position;
            }
            else
            {
                gameObjects[i].transform.position = poisition;
            }

            if(isSameScale)
            {               
                gameObjects[i].transform.localScale = gameObjectsList[i].transform.localScale;
            }
            else
            {
                gameObjects[i].transform.localScale = scale;
            }

            if(isSameRotation)
            {
                // The source's world angles become the clone's local angles; the two match only
                // when the parent has no rotation.
                gameObjects[i].transform.localEulerAngles = gameObjectsList[i].transform.eulerAngles;
            }
            else
            {
                gameObjects[i].transform.localEulerAngles = rotation;
            }

            // Removes the suffix Unity adds to instantiated copies, so a clone of "Tree" is named
            // "Tree".
            gameObjects[i].name = gameObjects[i].name.Replace("(Clone)", string.Empty);

            if(isGetMaterials)
            {
                // Uses the materialArray gathered by FindAllObject.
                ReplaceMaterials(gameObjects[i]);
            }
        }
	}

	[ContextMenu("Replace Materials")]
	public void ReplaceMaterials(GameObject _gameobject)
	{
        // Objects without a renderer are left unchanged; otherwise the renderer takes
        // materialArray as its material set.
        if(_gameobject.renderer != null)
        {
            for(var j = 0; j < materialArray.Length; j++)
            {
                _gameobject.renderer.materials = materialArray;       
                _gameobject.renderer.sharedMaterials[j] = materialArray[j];
            }
        }
	}

	[ContextMenu("Set Parent Children")]
	public void SetParentChildren()
	{
		if(childrenGameObjectsList != null)
		{
			// Pairs by index with gameObjectsList, so both lists must be in the same order.
			for(int i = 0; i < childrenGameObjectsList.Count; i++)
			{
				// Assigning transform.parent keeps each child's world position.
				childrenGameObjectsList[i].transform.parent = gameObjectsList[i].transform;
			}
		}
	}

	[ContextMenu("Replace 2DSprite")]
	public void Replace2DSprite()
	{
		// Iterates over sprite2DList, so newSprite2D needs at least as many entries, in the
		// name-sorted order from FindAllObject.
		for(int i = 0; i < sprite2DList.Count; i++)
		{	
			sprite2DList[i].sprite2D = newSprite2D[i];
		}
	}
	
	[ContextMenu("Set Layer")]
	public void SetLayer()
	{
		foreach(var listedObject in gameObjectsList)
		{
			// The layer index is looked up by name from inputLayer.
			listedObject.layer = LayerMask.NameToLayer(inputLayer);;
		}
	}

	[ContextMenu("Delete Instantiate Object")]
	public void DeleteInstantiateObject()
	{	
		// DestroyImmediate is used because these commands run in edit mode, where a deferred
		// Destroy is not allowed.
		foreach(var clone in instantiateObejcts)
		{	
			if(instantiateObejcts == null)
			{
				return;
			}
				
			DestroyImmediate(clone.gameObject);
		}
	}

	[ContextMenu("Delete Temp Object")]
	public void DeleteTempObject()
	{
		// Destroys the gathered originals; the list keeps its references to them afterwards.
		foreach(var listedObject in gameObjectsList)
		{	
			if(gameObjectsList == null)
			{
				return;
			}

			DestroyImmediate(listedObject.gameObject);
		}
	}

	[ContextMenu("Set Rotation")]
	public void SetRotationToDefault()
	{
		foreach(var listedObject in gameObjectsList)
		{
			if(gameObjectsList == null)
			{
				return;
			}

			// Resets the parent's rotation, not the object's own, so every listed object needs a
			// parent.
			listedObject.transform.parent.rotation = Quaternion.Euler(0f, 0f, 0f);
		}
	}

	[ContextMenu("Set Alpha Label")]
	public void SetAlphaLabel()
	{
	}
}

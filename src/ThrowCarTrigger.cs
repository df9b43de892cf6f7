/*
 * Names the prop to hide and the object spawned in its place.
 */
using UnityEngine;

public class ThrowCarTrigger : MonoBehaviour
{
    public GameObject objectToDisable;

    public GameObject objectToThrow;
}

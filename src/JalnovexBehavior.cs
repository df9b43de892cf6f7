using UnityEngine;

/// <summary>
/// Common base of the game's behaviours; adds nothing to MonoBehaviour.
/// </summary>
public class JalnovexBehavior : MonoBehaviour
{
}

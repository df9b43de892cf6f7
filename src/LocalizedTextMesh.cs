/*
 * Fills the attached TextMesh on Awake with the text Language.Get returns for keyValue.
 */
using UnityEngine;

[RequireComponent(typeof(TextMesh))]
public class LocalizedTextMesh : MonoBehaviour
{
    public string keyValue;

    public void Awake()
    {
        LocalizeTextMesh(keyValue);
    }

    public void LocalizeTextMesh(string keyValue)
    {
        // A null key logs an error and leaves the text unchanged, but an empty key is still looked
        // up.
        if (keyValue == null)
        {
            Debug.LogError("Please set the KeyValue that should be used for this TextMesh (" + name + ")");
            return;
        }
        TextMesh tm = gameObject.GetComponent<TextMesh>();
        tm.text = Language.Get(keyValue);
    }
}

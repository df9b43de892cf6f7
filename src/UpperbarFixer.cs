/*
 * Moves the bar under the panel when the panel opens and back under its usual parent when it
 * closes. It then turns the bar off and on, so Unity's disable and enable callbacks run again
 * under the new parent.
 */
using UnityEngine;

public class UpperbarFixer : Singleton<UpperbarFixer>
{
    public Transform panelTransform;
    public Transform parentTransform;
    public Transform barTransform;
    
    public void TogglePanel(bool isEnable)
    {
        if (isEnable)
        {
            barTransform.parent = panelTransform;
        }
        else
        {
            barTransform.parent = parentTransform;
        }

        barTransform.gameObject.SetActive(false);
        barTransform.gameObject.SetActive(true);
    }
}

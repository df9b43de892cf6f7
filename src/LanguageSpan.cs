/*
 * Each time it is enabled, applies spanX and spanY to the attached UILabel from every setting
 * whose code matches the current language. When codes repeat, the last match wins, since the loop
 * never breaks.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class LanguageSpan : MonoBehaviour
{
    [SerializeField] private UILabel label;
    public LanguageSpanSetting[] settings;

    void OnEnable()
    {
        if (settings != null)
            for (int i = 0; i < settings.Length; i++)
            {
                var setting = settings[i];
                if (setting.code == Language.CurrentLanguage())
                {
                    // The label is fetched lazily, only once a matching setting is found.
                    if (label == null)
                        label = gameObject.GetComponent<UILabel>();
                    if (label != null)
                    {
                        label.spacingX = setting.spanX;
                        label.spacingY = setting.spanY;
                    }
                }
            }
    }
}

[System.Serializable]
public class LanguageSpanSetting
{
    public LanguageCode code;
    public int spanX;
    public int spanY;
}

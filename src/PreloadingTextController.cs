/*
 * Shows one localized loading message in a single label, looked up under the enum value's name in
 * the static_Guis table. Start clears it through Hide, and the downloading stage also appends a
 * percentage.
 */
using System;
using UnityEngine;

public class PreloadingTextController : MonoBehaviour
{
    public const float LOADINGAMMO_PERCENTAGE = 0.25f;
    public const float WARMINGUP_PERCENTAGE = 0.5f;
    public const float CONSTRUCTING_PERCENTAGE = 0.9f;
    public const float APPROACHING_PERCENTAGE = 1f;

    public UILabel _label;
    private PreloadingText _currentPreloadingText;

    void Start()
    {
        Hide();
    }

    public void Show(PreloadingText preloadingText, float amount = 0)
    {
        if(preloadingText == PreloadingText.loading_text_downloading)
        {
            _label.fontSize = 52;
            // amount runs from 0 to 1 and is truncated: 0.374 gives (int)37.4 = 37, shown as ":
            // 37%".
            _label.text = Language.Get(preloadingText.ToString(), "static_Guis") + ": " + ((int)(amount * 100)).ToString() + "%";
            _currentPreloadingText = preloadingText;
            return;
        }

        // Repeated calls with the same text return early, so the label is not rewritten every
        // frame; downloading returns above with its size-52 percentage text.
        if (_currentPreloadingText.Equals(preloadingText))
            return;
        _label.fontSize = 55;
        _currentPreloadingText = preloadingText;
        _label.text = Language.Get(preloadingText.ToString(), "static_Guis");
    }

    public void Hide()
    {
        _label.text = string.Empty;
        // Resetting to none lets the next Show of any stage write the label again.
        _currentPreloadingText = PreloadingText.none;
    }

    public enum PreloadingText
    {
        none,
        loading_text_loadingammo,
        loading_text_warmingup,
        loading_text_constructing,
        loading_text_approaching,
        loading_text_downloading
    }
}

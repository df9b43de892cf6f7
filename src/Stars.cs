/*
 * Serializable holder for a set of UISprite star images, editable in the Inspector.
 */
using UnityEngine;

[System.Serializable]
public class Stars
{
    public UISprite[] stars;
}

/*
 * Holds a main Sprite plus a serializable syncroSpriteList sprite array.
 */
using UnityEngine;

[System.Serializable]
public class OtoMarkerNeedSprite
{
    public Sprite mainSprite;
    public Sprite[] syncroSpriteList;
}

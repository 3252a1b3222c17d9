/*
 * Stores an atlas name and sprite name on an object that requires both an Image and a
 * SpriteAtlasUV.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(SpriteAtlasUV))]
[RequireComponent(typeof(Image))]
public class RestoreSpriteAtlas : MonoBehaviour
{
	private SpriteAtlasUV spriteAtlasUV;
	private Image image;
	[HideInInspector]
	public string spriteAtlasName = string.Empty;
	[HideInInspector]
	public string spriteName = string.Empty;
}

/*
 * Stores a font name and size beside a required Text component.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class RestoreFont : MonoBehaviour
{
	private Text text;
	[HideInInspector]
	public string fontName;
	[HideInInspector]
	public int fontSize;
}

/*
 * Stores a font bundle name and original size, and caches the required Text component in Start.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class RestoreNGUIFont : MonoBehaviour
{
	public string fontName = string.Empty;		// Font bundle name
	public int originalFontSize;
	private Text label;

	private void Start()
	{
		if (this.label == null)
		{
			this.label = this.GetComponent<Text>();
		}
	}
}

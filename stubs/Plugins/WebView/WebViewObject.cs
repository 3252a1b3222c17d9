// Stand-in for unity-webview's WebViewObject: a native web view laid over the game. Nothing is
// loaded or shown; it keeps the URL, visibility and margins set on it.
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	public string url { get; private set; }
	public bool visibility { get; private set; }
	public int marginLeft { get; private set; }
	public int marginTop { get; private set; }
	public int marginRight { get; private set; }
	public int marginBottom { get; private set; }

	public void Init() { }

	public void LoadURL(string url) { this.url = url; }

	public void SetVisibility(bool v) { visibility = v; }

	public void SetMargins(int left, int top, int right, int bottom)
	{
		marginLeft = left;
		marginTop = top;
		marginRight = right;
		marginBottom = bottom;
	}
}

// Stand-in for the Unity wiki's (Improved)FileBrowser, an IMGUI file dialog. It draws nothing and
// nobody picks a file here, so it keeps its settings and never calls back.
using UnityEngine;

public class FileBrowser
{
	public delegate void FinishedCallback(string path);

	public string SelectionPattern { get; set; }
	public Texture2D DirectoryImage { get; set; }
	public Texture2D FileImage { get; set; }

	readonly Rect screenRect;
	readonly string name;
	readonly FinishedCallback callback;

	public FileBrowser(Rect screenRect, string name, FinishedCallback callback)
	{
		this.screenRect = screenRect;
		this.name = name;
		this.callback = callback;
	}

	public void OnGUI() { }
}

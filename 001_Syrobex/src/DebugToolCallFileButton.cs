/*
 * Asks the debug controller for a file dialog filtered by _filePattern and shows the chosen path
 * in the label.
 */
using UnityEngine;

public class DebugToolCallFileButton : MonoBehaviour {
	public DebugToolController debugController;
	public string _filePattern;
	public UILabel textFilePath;

	// Use this for initialization
	void Start () {
	}
	
	protected virtual void OnClick()
	{
		Debug.Log ("OnClick");
		debugController.CallDialog (_filePattern, FileSelectedCallback);
	}

	public void FileSelectedCallback( string path){
		// An empty path keeps the old label text.
		if(0 < path.Length){
			this.textFilePath.text = path;
		}
	}
}

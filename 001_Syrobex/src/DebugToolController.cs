/*
 * Shows one file-browser dialog at a time through Unity's immediate-mode GUI and passes the chosen
 * path to a callback supplied by the caller. CallDialog builds the browser and switches the state
 * to OPEN. OnGUI then draws the browser on every GUI pass while the state is OPEN. When the
 * browser closes, FileSelectedCallback resets the state and forwards the path.
 */
using UnityEngine;

public class DebugToolController : OtoBehavior {

	//--- enum declaration ---
	public enum DIALOG_STATE {
		NONE,	// 非表示
		OPEN,	// オープン（表示）
	}

	//--- attribute ---
	// ファイル/ディレクトリのイメージ用
	[SerializeField] protected Texture2D _directoryImage;
	[SerializeField] protected Texture2D _fileImage;
	[SerializeField] protected GUISkin _style;


	//--- instance member ---
	private DIALOG_STATE dialogState;
	private FileBrowser fileBrowser;

	private System.Action<string> CallBack;

	//
	// メソッド
	//
	protected override void Awake()
	{
		base.Awake();

		fileBrowser = null;
		dialogState = DIALOG_STATE.NONE;
	}

	// ファイルブラウザを起動
	public void CallDialog(string _filePattern, System.Action<string> callback)
	{
		// A request made while a dialog is open is ignored, so the pending callback is not
		// replaced. The dialog keeps a 16-pixel margin: a 1920x1080 screen gives a 1888x1048 rect
		// at (16,16).
		if( dialogState == DIALOG_STATE.NONE )
		{
			// ダイアログの表示位置を決める
			Rect rect = new Rect( 16, 16, (Screen.width - 32), (Screen.height - 32) );
			CallBack = callback;

			// ダイアログのインスタンスを生成
			fileBrowser = new FileBrowser(
				rect,					// ダイアログの表示位置
				"Choose Midi File",	// ダイアログのタイトル
				FileSelectedCallback	// ダイアログを閉じた時のコールバック
			);
			fileBrowser.SelectionPattern = _filePattern;
			fileBrowser.DirectoryImage = _directoryImage;
			fileBrowser.FileImage = _fileImage;

			//--- 状態をオープンにする ---
			dialogState = DIALOG_STATE.OPEN;
		}
	}

	protected void OnGUI()
	{
		if( dialogState == DIALOG_STATE.OPEN )
		{
			// The skin is assigned on each pass before drawing, so the browser always renders with
			// _style.
			GUI.skin = _style;
			// ファイルブラウザを表示
			fileBrowser.OnGUI();
		}
	}


	// ファイルを選択して OK ボタンを押した時に呼び出す
	// path 	: 選択したファイルのパス名
	protected void FileSelectedCallback( string path )
	{
		// The state is reset before the callback runs, so the callback itself can open a new
		// dialog.
		fileBrowser = null;
		dialogState = DIALOG_STATE.NONE;

		CallBack.Invoke( path );
	}
}

/*
 * Debug modal that shows the Develop channel's log text at the level picked by two toggles, and
 * can clear it. The normal-log toggle wins when both are on, and with neither on the text is
 * empty. The reset button and OnChangeToggle both redraw through DisplayLog.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class DebugLogModalController : ModalController
{
	//Log
	[SerializeField]
	private ButtonComponent resetButton;

	[SerializeField]
	private Toggle toggleNormalLog;
	[SerializeField]
	private Toggle toggleWarningLog;

	[SerializeField]
	[DisplayName("ログ表示のMax文字数")]
	private int maxLogLength = 5000;

	protected override void ViewActionWillApper()
	{
		if(resetButton!=null){
			resetButton.BtnInit(OnPushReset);
		}

		DisplayLog();

		base.ViewActionWillApper();
	}

	private void DisplayLog()
	{
		string log = string.Empty;
		if(toggleNormalLog != null && toggleNormalLog.isOn){
			log = AppDebug.GetLogText(AppDebug.LogLevel.Log, "Develop");
		}
		else if(toggleWarningLog != null && toggleWarningLog.isOn){
			log = AppDebug.GetLogText(AppDebug.LogLevel.Warning, "Develop");
		}

		//選択した長さ以下にしておく
		if(log.Length > maxLogLength){
			// Only the newest maxLogLength characters are kept, e.g. a 7200-character log with the
			// default 5000 drops its first 2200 and gets a marker line in front.
			log = "~~~~~\n" + log.Substring(log.Length - maxLogLength, maxLogLength);
		}

		txtMessage.SetLabel(log);
	}

	public new void DrawLog(string  message)
	{
		txtMessage.SetLabel(message);
	}

	private void OnPushReset(){

		AppDebug.ResetLogText("Develop");

		DisplayLog();
	}


	public void OnChangeToggle(){
		DisplayLog();
	}
}

/*
 * Pressing F2 saves a screenshot named with the local time as yyyyMMdd-HHmmss.png, so two presses
 * within one second produce the same name.
 */
using UnityEngine;

namespace Syrobex
{
	/// <summary>
	/// デバッグ画面スクリーンショット
	/// </summary>
	public class DebugScreenShot : MonoBehaviour 
	{
		/// <summary>
		/// 実機での動作確認用に用意
		/// </summary>
		private void Update()
		{
			if(Input.GetKeyDown(KeyCode.F2))
			{
				// タイトルは現在日時に
				string title = System.DateTime.Now.ToString( "yyyyMMdd-HHmmss");
				Application.CaptureScreenshot(title + ".png");
			}
		}
	}
}

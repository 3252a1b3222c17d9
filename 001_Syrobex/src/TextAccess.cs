/*
 * Loads a named text-file resource and passes its contents, decoded as UTF-8, to the success
 * callback; the optional error callback becomes the give-up callback.
 */
using UnityEngine;
using System.Text;
using System;

public class TextAccess : ResourceAccess {
	private System.Action<string> accessSuccess;			// アクセス成功
	
	public TextAccess(string fileName, System.Action<string> accessSuccess, System.Action<Access> errorCallback = null) {
		// ファイルを指定する
		SetPath(DEFINE_FILE.RESOURCE_TYPE.TEXT_FILE, fileName, false);
		// 成功時のコールバック
		this.accessSuccess = accessSuccess;
		giveupCallback = errorCallback;
	}
	
	// サーバーから受け取ったデータを文字列に変換してコールバックする
	protected override void OnSuccess() {
		// With no callback the bytes are kept; otherwise they are cleared after the callback
		// returns.
		if(accessSuccess == null) {
			return;
		}
		
		// byteデータを文字列に変える
		string text = Encoding.UTF8.GetString(result);
		
		AppDebug.Log("text:" + text, "Develop");
		accessSuccess(text);
		result = null;
	}
}

/*
 * Reads battery data from native plugins. On Android, a Java object is created for each call and
 * disposed in finally, even if the call throws. On iOS, functions linked into the app are called,
 * or -1 is returned in the macOS editor, where they are absent.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class BatteryManager
{
	/// <summary>
	/// Androidバッテリー情報プラグインクラス名
	/// </summary>
	private const string PLUGIN_CLASS_NAME = "com.briratia.batterymanager.BatteryInfo";

	/// <summary>
	/// バッテリー情報(iOS)の取得
	/// </summary>
	/// <returns>バッテリー情報</returns>
	[DllImport ("__Internal")]
	private static extern int GetBatteryLevel_();
	
	/// <summary>
	/// バッテリーの状態(iOS)の取得
	/// </summary>
	/// <returns>バッテリーの状態</returns>
	[DllImport ("__Internal")]
	private static extern int GetBatteryState_();

	/// <summary>
	/// バッテリー情報(Android)の取得
	/// </summary>
	/// <returns>バッテリー情報</returns>
	public static int GetBatteryInfo()
	{
		AndroidJavaObject plugin = null;
		plugin = new AndroidJavaObject(PLUGIN_CLASS_NAME);
		
		try {
			// Called as a static Java method; the instance only supplies its class.
			return plugin.CallStatic<int>("GetBatteryRemaining");
		} finally {
			plugin.Dispose();
		}
	}
	
	/// <summary>
	/// 端末接続状況（Android）(充電中（USBケーブル）/充電中（ACケーブル）)の取得
	/// </summary>
	/// <returns>端末接続状況</returns>
	public static int GetPluggedStatus()
	{
		AndroidJavaObject plugin = null;
		plugin = new AndroidJavaObject(PLUGIN_CLASS_NAME);
		
		try {
			return plugin.CallStatic<int>("GetPluggedStatus");
		} finally {
			plugin.Dispose();
		}
	}

	private static int GetBatteryLevel()
	{
		//エディタで実行した場合、 "DLL not found" となるので回避
		if (Application.platform != RuntimePlatform.OSXEditor) {
			return GetBatteryLevel_ ();
		}
		// -1 marks that no reading was taken.
		return -1;
	}

	private static int GetBatteryState()
	{
		if (Application.platform != RuntimePlatform.OSXEditor) {
			return GetBatteryState_ ();
		}
		return -1;
	}
}

/*
 * Gets the current activity through Unity's Java bridge, asks it for the notification service and
 * calls cancelAll. Each Java proxy is disposed by its using block.
 */
using UnityEngine;

/// <summary>
/// 端末のローカル通知.
/// </summary>
public class LocalNotificationManager : ContentsBehaviour<LocalNotificationManager>
{
	/// <summary>
	/// 出ている通知と予約した通知を全て取り消す（Android の NotificationManager.cancelAll）.
	/// </summary>
	public void ResetLocalNotification()
	{
		using (var player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		using (var activity = player.GetStatic<AndroidJavaObject>("currentActivity"))
		using (var manager = activity.Call<AndroidJavaObject>("getSystemService", "notification"))
		{
			manager.Call("cancelAll");
		}
		AppDebug.Log("ResetLocalNotification", AppDebug.DEVELOP_TAG);
	}
}

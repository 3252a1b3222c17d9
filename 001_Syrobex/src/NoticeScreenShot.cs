using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Tells when the player takes a screenshot of the device: while a check runs, the device's
/// screenshot folder (Pictures/Screenshots) is looked at once a second, and a file newer than the
/// start of the check calls the callback once for each new shot.
/// </summary>
public class NoticeScreenShot : MonoBehaviour
{
	private const float CHECK_INTERVAL = 1f;

	private static NoticeScreenShot _instance;

	public static NoticeScreenShot instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject go = new GameObject("NoticeScreenShot");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<NoticeScreenShot>();
			}
			return _instance;
		}
	}

	private Action onScreenShot;
	private string folder;
	private DateTime lastShotTime;
	private float nextCheckTime;

	public void CheckScreenShot(Action callback)
	{
		onScreenShot = callback;
		folder = GetScreenShotFolder();
		lastShotTime = GetLastShotTime();
		nextCheckTime = Time.realtimeSinceStartup + CHECK_INTERVAL;
	}

	public void StopCheckScreenShot()
	{
		onScreenShot = null;
	}

	private void Update()
	{
		if (onScreenShot == null || Time.realtimeSinceStartup < nextCheckTime)
		{
			return;
		}
		nextCheckTime = Time.realtimeSinceStartup + CHECK_INTERVAL;
		DateTime shotTime = GetLastShotTime();
		if (shotTime > lastShotTime)
		{
			lastShotTime = shotTime;
			AppDebug.Log("NoticeScreenShot: " + shotTime, "Develop");
			onScreenShot();
		}
	}

	private DateTime GetLastShotTime()
	{
		DateTime last = DateTime.MinValue;
		if (!string.IsNullOrEmpty(folder) && Directory.Exists(folder))
		{
			foreach (string file in Directory.GetFiles(folder))
			{
				DateTime time = File.GetLastWriteTimeUtc(file);
				if (time > last)
				{
					last = time;
				}
			}
		}
		return last;
	}

	private static string GetScreenShotFolder()
	{
#if UNITY_ANDROID
		using (AndroidJavaClass env = new AndroidJavaClass("android.os.Environment"))
		{
			AndroidJavaObject pictures = env.CallStatic<AndroidJavaObject>("getExternalStoragePublicDirectory", env.GetStatic<string>("DIRECTORY_PICTURES"));
			return pictures != null ? Path.Combine(pictures.Call<string>("getAbsolutePath"), "Screenshots") : null;
		}
#else
		return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures), "Screenshots");
#endif
	}
}

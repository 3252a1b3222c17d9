/*
 * Lazily created singleton that appends each message, prefixed with a local timestamp to the
 * millisecond, to one file and also echoes it to the debug log.
 */
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// システムログ. 時刻を付けて persistentDataPath の system_log.txt に追記する.
/// </summary>
public class SystemLogManager
{
	private static SystemLogManager _instance;

	public static SystemLogManager instance
	{
		get
		{
			if (null == _instance)
			{
				_instance = new SystemLogManager();
			}
			return _instance;
		}
	}

	private readonly string path = Path.Combine(Application.persistentDataPath, "system_log.txt");

	public void WriteLog(string message)
	{
		// The lock stops appends made from several threads through this instance from interleaving
		// in the file.
		lock (this)
		{
			File.AppendAllText(path, DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fff ") + message + "\n");
		}
		AppDebug.Log(message, "File");
	}
}

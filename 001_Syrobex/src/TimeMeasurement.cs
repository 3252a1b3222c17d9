using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 名前ごとの経過時間の計測（実時間、秒）.
/// まだ計っていない名前を CheckTime すると、そこから計り始めて 0 を返す.
/// </summary>
public class TimeMeasurement
{
	private readonly Dictionary<string, float> startTime = new Dictionary<string, float>();

	/// <summary>
	/// 計り始めてからの秒数.
	/// </summary>
	public float CheckTime(string key)
	{
		float start;
		if (!startTime.TryGetValue(key, out start))
		{
			Reset(key, true);
			return 0f;
		}
		return Time.realtimeSinceStartup - start;
	}

	/// <summary>
	/// 計測をやめる. isStart なら今から計り直す.
	/// </summary>
	public void Reset(string key, bool isStart)
	{
		if (isStart)
		{
			startTime[key] = Time.realtimeSinceStartup;
		}
		else
		{
			startTime.Remove(key);
		}
	}
}

using System;

/// <summary>
/// ゲームの時計. 現在時刻は端末の時刻にサーバ時刻とのずれを足したもの（ずれは ResetAppDateTime で合わせる）.
/// 期間の判定もこの時刻で行う.
/// </summary>
public static class AppDateTime
{
	/// <summary>サーバ時刻 − 端末時刻.</summary>
	private static TimeSpan serverOffset = TimeSpan.Zero;

	/// <summary>現在時刻（サーバ時刻）.</summary>
	public static DateTime Now
	{
		get { return DateTime.Now + serverOffset; }
	}

	public static DateTime GetDateTime()
	{
		return Now;
	}

	/// <summary>
	/// 受け取ったサーバ時刻に合わせる（端末の時刻を渡すとずれは無くなる）.
	/// </summary>
	public static void ResetAppDateTime(DateTime serverTime)
	{
		serverOffset = serverTime - DateTime.Now;
	}

	/// <summary>time を過ぎたか.</summary>
	public static bool IsPast(DateTime time)
	{
		return time <= Now;
	}

	/// <summary>time がまだ先か.</summary>
	public static bool IsFuture(DateTime time)
	{
		return Now < time;
	}

	/// <summary>from から to までの間か（両端を含む）.</summary>
	public static bool IsWithIn(DateTime from, DateTime to)
	{
		DateTime now = Now;
		return from <= now && now <= to;
	}

	/// <summary>time までの残り時間（過ぎていれば負）.</summary>
	public static TimeSpan LimitTime(DateTime time)
	{
		return time - Now;
	}
}

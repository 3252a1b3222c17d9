/*
 * Turns the minutes since a last-login time, measured against AppDateTime.Now, into a coarse
 * Japanese relative-time label.
 */
using System;

public static class FriendUtility {

	/*
	 * プレイヤー　1分以内、X分前、X時間前、X日前、1ヶ月以上前
	*/
	public static string GetTimeLagLastLoginFormat(DateTime lastLogin) {
		DateTime now = AppDateTime.Now;

		// 差分を分に変換してから変換ミリセット
		return FormatSetting((int)(now - lastLogin).TotalMinutes);
	}

	public static int MinuteChange(DateTime lastLogin) {
		DateTime now = AppDateTime.Now;

		// 差分を分に変換してから変換ミリセット
		return (int)(now - lastLogin).TotalMinutes;
	}

	public static string FormatSetting(DateTime dateTime) {
		return FormatSetting(MinuteChange(dateTime));
	}

	public static string FormatSetting( int minute ){
		// Zero, one and negative minutes all count as within a minute; 150 minutes gives 2時間前 by
		// integer division, and 43200 minutes or more gives the over-a-month label.
		if(minute <= 1)
		{
			return "1分以内";
		}
		else if(minute < 60)
		{
			return string.Format("{0}分前", minute);
		}
		else if(minute < 1440)
		{
			return string.Format("{0}時間前", minute/60);
		}
		else if(minute < 43200)
		{
			return string.Format("{0}日前", minute/1440);
		}
		else {
			return "1ヶ月以上前";
		}
	}
	
}

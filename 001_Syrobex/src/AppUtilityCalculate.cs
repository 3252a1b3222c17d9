/*
 * Static helpers for shallow copies of lists and dictionaries, a card experience formula and
 * month/day checks; they keep no state, and the copy helpers build new containers without touching
 * their input.
 */
using System.Collections.Generic;

public static class AppUtilityCalculate
{
	/// <summary>
	/// リストをコピーする
    /// ※ 中のクラスはコピーされない
	/// </summary>
	public static List<T> CopyList<T>(List<T> baseList)
	{
		// A null source yields an empty list rather than null, so callers can iterate the result
		// directly.
		List<T> resList = new List<T>();

		if(baseList != null)
		{
			foreach( T item in baseList )
			{
				resList.Add( item );
			}
		}

		return resList;
	}

	/// <summary>
	/// 辞書をコピーする
    /// ※ 中のクラスはコピーされない
	/// </summary>
	public static Dictionary<T1,T2> CopyDictionary<T1,T2>(Dictionary<T1,T2> baseDict)
	{
		Dictionary<T1,T2> resDict = new Dictionary<T1,T2>();

		if( baseDict != null )
		{
			foreach( KeyValuePair<T1,T2> pair in baseDict )
			{
				resDict.Add(pair.Key, pair.Value);
			}
		}

		return resDict;
	}

	/// <summary>
	/// 指定したレベルに足りないアビリティ経験値の値を取得する
	/// </summary>
	/// <param name="level"></param>
	/// <param name="growthType"></param>
	/// <returns></returns>
	public static int GetNeedCardExp(int level, AppDefine.CARD_GROWTH_TYPE growthType)
	{
		int coef = AppDefine.GROWTH_EXP_COEF[growthType];
		// This reduces to level * coef * (level - 1); for level 3 and a coefficient of 10 that is
		// 4*3*10 - 30 - 30 = 60, and level 1 or 0 gives 0.
		return ((level + 1) * level * coef) - ((level) * coef) - ((level) * coef);
	}

	/// <summary>
	/// 月と日を入力したときに、正しければ「True」、間違っていれば「False」を返却する
    /// 判定を行う
	/// </summary>
	/// <returns>The correct.</returns>
	/// <param name="month">Month.</param>
	/// <param name="day">Day.</param>
	public static bool CheckDateCorrect(int month, int day)
	{
		if (day < 1) return false;
		switch (month)
		{
			case 1:
			case 3:
			case 5:
			case 7:
			case 8:
			case 10:
			case 12:
				return (day <= 31);
			case 2:
				// February accepts the 29th in every case, since no year is passed in.
				return (day <= 29);
			case 4:
			case 6:
			case 9:
			case 11:
				return (day <= 30);
			default: break;
		}
		// Months outside 1 to 12 reach here and are rejected.
		return false;
	}

	/// <summary>
	/// 指定した月は何日までがあるのかの情報を返却する
	/// </summary>
	/// <returns>The days by month.</returns>
	/// <param name="month">Month.</param>
	public static int GetDaysByMonth(int month)
	{
		switch (month)
		{
			case 1:
			case 3:
			case 5:
			case 7:
			case 8:
			case 10:
			case 12:
				return 31;
			case 2:
				return 29;
			case 4:
			case 6:
			case 9:
			case 11:
				return 30;
			default: break;
		}
		return 0;
    }
}

using System.Collections.Generic;

/// <summary>
/// システムの共通処理.
/// </summary>
public static class UtilSystem
{
	/// <summary>
	/// コレクション（辞書の Values や Keys、配列など）を要素の順にリストにする.
	/// </summary>
	public static List<T> CastCollectionToList<T>(IEnumerable<T> collection)
	{
		return new List<T>(collection);
	}
}

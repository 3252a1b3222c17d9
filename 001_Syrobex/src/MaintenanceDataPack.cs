/*
 * Lazily created singleton that owns one MaintenanceData, itself created on the first read of mtd,
 * and looks up maintenance text by number.
 */
using UnityEngine;
using System.Collections.Generic;

public class MaintenanceDataPack
{
	private static MaintenanceDataPack _instance = null;
	private MaintenanceData _mtd;

	public static MaintenanceDataPack instance
	{
		get
		{
			if (_instance != null)
			{
				return _instance;
			}
			_instance = new MaintenanceDataPack();
			return _instance;
		}
	}

	public MaintenanceData mtd {
		get {
			if (_mtd == null) {
				_mtd = new MaintenanceData ();
			}
			return _mtd;
		}
	}

	/// <summary>
	/// テキストマスタより取得
	/// </summary>
	/// <returns>The text.</returns>
	/// <param name="no">No.</param>
	public string GetText(int no)
	{
		string res = string.Empty;
		// The table is read through Cache.maintenance.mtd; a table not yet built, or a number not
		// in it, gives an empty string.
		Dictionary<int, string> textDic = Cache.maintenance.mtd.TextDic;

		if (textDic == null) {
			return res;
		}

		if (textDic.ContainsKey (no)) {
			return textDic [no];
		} else {
			return res;
		}
	}
}

/*
 * Lazily created DataPack singleton that exposes SystemSqlite and collects detected cheat types,
 * keeping each type once until it is read.
 */
using UnityEngine;
using System.Collections.Generic;
using static AppDefine;

public class SystemDataPack : DataPack
{
	private static SystemDataPack _instance = null;
	public SystemSqlite db { get { return SystemSqlite.instance; } }

	public static SystemDataPack instance
	{
		get
		{
            if (_instance != null)
            {
                return _instance;
            }
            _instance = new SystemDataPack();
            return _instance;
        }
	}

	private List<CHEAT_TYPE> cheatList = new List<CHEAT_TYPE>();

	public static void Reset() {
        _instance = null;
	}

	public void CheatDetected(CHEAT_TYPE cheatType)
	{
		if (!cheatList.Contains(cheatType)){
			cheatList.Add(cheatType);
		}
	}
	public List<CHEAT_TYPE> GetCheatInfo()
	{
		// When there are entries, a copy is returned and the store is cleared, so each detection
		// is reported once. When the store is empty, the internal list itself is returned.
		if (cheatList.Count > 0){
			List<CHEAT_TYPE> info = new List<CHEAT_TYPE>();
			foreach(CHEAT_TYPE type in cheatList){
				info.Add(type);
			}
			cheatList.Clear();
			return info;
		}
		return cheatList;
	}
	
}

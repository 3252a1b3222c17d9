/*
 * Static debug holder: Reset clears the check flag and stored data, while both public getters
 * return null as written.
 */
using UnityEngine;

public static class DebugData
{
    private static bool checkedData = false;
    private static AppData _appData = null;
    public static AppData appData{
        get
        {
            return null;
        }
    }

    public static void Reset()
    {
        checkedData = false;
        _appData = null;
    }
    
	public static string uuid {
		get {
			return null;
		}
	}
}

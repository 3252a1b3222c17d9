/*
 * Lazily created DataPack singleton that exposes the LocalSqlite singleton as db; it is built on
 * the first read of instance and then reused.
 */
using UnityEngine;

public class LocalDataPack : DataPack
{
    private static LocalDataPack _instance = null;
    public LocalSqlite db { get { return LocalSqlite.instance; } }

    public static LocalDataPack instance
    {
        get
        {
            if (_instance != null)
            {
                return _instance;
            }
            _instance = new LocalDataPack();
            return _instance;
        }
    }
}

/*
 * Base for the app's SQLite singletons: it fixes the working directory and resets the cached
 * version to -1, meaning unread.
 */
using UnityEngine;

public class MyAppSqlite : AppSqlite
{
    protected int _version = -1;

    public override string workDbDir
    {
        get
        {
            return DEFINE_FILE.TEMP_PATH;
        }
    }
    
    public override void ResetDB()
    {
        _version = -1;
        base.ResetDB();
    }
}

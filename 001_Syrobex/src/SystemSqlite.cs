/*
 * Singleton for the system-info SQLite database, using the shared decrypt key. Its version comes
 * from the SYSTEM row of sys_version and is cached in _version until ResetDB restores -1.
 */
using UnityEngine;

public sealed class SystemSqlite : MyAppSqlite
{
    private SystemSqlite() {
    }

    private static SystemSqlite _instance = new SystemSqlite();

	public override string workDbName
	{
        get
        {
            return DEFINE_FILE.GetFilePathDb(DEFINE_FILE.FILE_NAME.DB_SYSINFO);
        }
	}
    public override string key
    {
        get
        {
            return APP_CONFIG.SECURITY.KEY_DB_DECRYPT_STR;
        }
    }

    // 外部からはプロパティ経由でアクセスする
    public static SystemSqlite instance
    {
        get
        {
            return _instance;
        }
    }
    public override int version
    {
        get
        {
            // Without a database file, the cached value is returned without a query, which is -1
            // if it was never read.
            if (isHaveDb != true) {
                return _version;
            }
            else if (!_version.Equals(-1)) {
                return _version;
            }
            else {
                // 0 is cached before reading, so a failed read settles at 0; an AppException is
                // removed and other errors are swallowed.
                _version = 0;
                try {
                    var editData = this.GetListAll("sys_version");
                    _version = (int)editData["SYSTEM"]["version"];
                }
                catch(AppException e) {
                    e.Remove();
                }
                catch { }
                return _version;
            }
        }
    }

}

/*
 * Singleton for the master SQLite database, opened with the shared decrypt key. Its version comes
 * from the MASTER row of m_version and is cached in _version until ResetDB sets it back to -1.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;

public sealed class MasterSqlite : MyAppSqlite
{
    private MasterSqlite() {
    }

    private static MasterSqlite _instance = new MasterSqlite();


    public override string workDbName
    {
        get
        {
            return DEFINE_FILE.GetFilePathDb(DEFINE_FILE.FILE_NAME.DB_MASTER);
        }
    }
    public override string key
    {
        get
        {
            return APP_CONFIG.SECURITY.KEY_DB_DECRYPT_STR;
        }
    }


    public override int version
    {
        get
        {
            // Without a database file the cached value is returned as is, which is -1 if it was
            // never read.
            if (isHaveDb != true) {
                return _version;
            }
            else if (!_version.Equals(-1)) {
                return _version;
            }
            else {
                // 0 is set first, so a failed read still caches 0 and is not retried on each
                // access.
                _version = 0;
                try {
                    var editData = this.GetListAll("m_version");
                    _version = (int)editData["MASTER"]["version"];
                }
                catch(AppException e) {
                    e.Remove();
                }
                catch { }
                return _version;
            }
        }
    }

    // 外部からはプロパティ経由でアクセスする
    public static MasterSqlite instance
    {
        get
        {
            return _instance;
        }
    }
}

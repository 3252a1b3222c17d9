/*
 * Singleton for the resource SQLite database, using the shared decrypt key. Its version is read
 * once from the RESOURCE row of resource_version and cached until ResetDB.
 */
using UnityEngine;

public sealed class ResourceSqlite : MyAppSqlite
{
	private ResourceSqlite()
	{
	}

	private static ResourceSqlite _instance = new ResourceSqlite();

	public override string workDbName
	{
		get
		{
            return DEFINE_FILE.GetFilePathDb(DEFINE_FILE.FILE_NAME.DB_RESOURCE);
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
	public static ResourceSqlite instance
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
            if (isHaveDb != true) {
                return _version;
            }
            else if (!_version.Equals(-1)) {
				return _version;
			}
			else {
				// 0 is cached before the read, so a missing table or a bad row yields 0 without
				// retrying.
				_version = 0;
				try {
					var editData = this.GetListAll("resource_version");
					_version = (int)editData["RESOURCE"]["version"];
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

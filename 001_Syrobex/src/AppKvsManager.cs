/// <summary>
/// 画面が読み書きする KVS の入り口. user（UserSqlite）、local と option（LocalSqlite）は最初に使うときに読み込む.
/// CloseDB でデータベースを閉じて読み込んだものを捨てるので、次に使うときはデータベースから読み直す.
/// </summary>
public class AppKvsManager
{
	/// <summary>
	/// Created eagerly; the static user, local and option accessors all go through this one
	/// instance and the shared lock.
	/// </summary>
	private static readonly AppKvsManager _instance = new AppKvsManager();
	private static readonly object lockObject = new object();

	private AppKvsUser _user;
	private AppKvsLocal _local;
	private AppKvsOption _option;

	private AppKvsManager()
	{
	}

	public static AppKvsManager instance
	{
		get { return _instance; }
	}

	public static AppKvsUser user
	{
		get
		{
			lock (lockObject)
			{
				// Created on first access under the lock, so concurrent callers get the same
				// object; after CloseDB nulls the field, the next access builds a fresh one that
				// reads the database again.
				return _instance._user ?? (_instance._user = new AppKvsUser());
			}
		}
	}

	public static AppKvsLocal local
	{
		get
		{
			lock (lockObject)
			{
				return _instance._local ?? (_instance._local = new AppKvsLocal());
			}
		}
	}

	public static AppKvsOption option
	{
		get
		{
			lock (lockObject)
			{
				return _instance._option ?? (_instance._option = new AppKvsOption());
			}
		}
	}

	/// <summary>
	/// KVS のデータベースを閉じ、読み込んだ KVS を捨てる.
	/// </summary>
	public void CloseDB()
	{
		lock (lockObject)
		{
			// The fields are cleared and both databases closed while the lock is still held, so no
			// accessor can hand out an old object in between.
			_user = null;
			_local = null;
			_option = null;
			UserSqlite.instance.CloseDB(true);
			LocalSqlite.instance.CloseDB(true);
		}
	}
}

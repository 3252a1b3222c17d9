/*
 * Stores debug settings (server type, log-file output, log-all output, AssetBundle thread use) in
 * a key-value store named "debug" on LocalSqlite, through one lazily built shared instance. Most
 * values have a companion IS_SET key, and their setters write that flag before the value, so
 * callers can tell a stored choice from the fallback. fileCheckedServerType has no such flag. The
 * defaults put 0 in every IS_SET key. Reset drops the shared instance, so the next access builds a
 * new one.
 */
using UnityEngine;

// 汎用デバッグ設定KVS管理クラス。 直近終了時のサーバ環境の復元時に使用する。
public sealed class AppKvsDebug : AppKvsBase
{
    // コンストラクタ
    AppKvsDebug() : base( LocalSqlite.instance, "debug", "", false) { }

    public static class KEY
    {
        public static readonly string SERVER_TYPE               = "SERVER_TYPE";
        /// <summary>
        /// The stored string, not the field name, is what persists; changing the string would leave
        /// values saved under the old key unread.
        /// </summary>
        public static readonly string SERVER_TYPE_CHCKED        = "SERVER_TYPE_CHECKED";    // サーバ更新のチェックをしたサーバタイプ
        /// <summary>
        /// This flag is written by the serverType setter, not by fileCheckedServerType.
        /// </summary>
        public static readonly string SERVER_TYPE_IS_SET        = "SERVER_TYPE_IS_SET";     // 上記がセットされているかどうか

        public static readonly string LOG_FILE_FLG              = "LOG_FILE_FLG";           // ログファイル出力フラグ値
        public static readonly string LOG_FILE_FLG_IS_SET       = "LOG_FILE_FLG_IS_SET";    // ログファイル出力フラグがセットされているかどうか

        public static readonly string LOG_ALL_FLG               = "LOG_ALL_FLG";            // ログファイルのみへ全ログ出力フラグ値
        public static readonly string LOG_ALL_FLG_IS_SET        = "LOG_ALL_FLG_IS_SET";     // ログファイルのみへ全ログ出力フラグがセットされているかどうか

        public static readonly string USE_THREAD_FLG            = "USE_THREAD_FLG";         // スレッド分けフラグ値
        public static readonly string USE_THREAD_FLG_IS_SET     = "USE_THREAD_FLG_IS_SET";  // スレッド分けフラグの値がセットされているか
    }

    // シングルトンを保持する変数
    private static AppKvsDebug                              _instance;

    // ------------------------------------------------
    // Property
    // ------------------------------------------------
    public static AppKvsDebug instance
    {
        get
        {
            // Built on first access, and again after Reset has set this back to null.
            if( _instance == null )
                _instance = new AppKvsDebug();

            return _instance;
        }
    }

    // TreeDataによるDefaultデータの取得
    protected override TreeData GetDefaultData()
    {
        TreeData dfData = base.GetDefaultData();

        // Only the IS_SET keys get defaults here; the value keys have none, and their getters pass
        // their own fallback instead.
        dfData[ KEY.SERVER_TYPE_IS_SET             ] = (TreeData)(       0 );
        dfData[ KEY.LOG_FILE_FLG_IS_SET            ] = (TreeData)(       0 );
        dfData[ KEY.LOG_ALL_FLG_IS_SET             ] = (TreeData)(       0 );
        dfData[ KEY.USE_THREAD_FLG_IS_SET          ] = (TreeData)(       0 );

        return dfData;
    }

    // リセット
    public override void Reset()
    {
        // Cleared before base.Reset so later instance calls build a new object rather than
        // returning this reset one.
        _instance = null;
        base.Reset();
    }


    // 通常のサーバ環境
    public APP_CONFIG.SERVER_TYPE serverType
    {
        // With no stored value this casts the int.MinValue fallback to the enum, so check
        // serverTypeIsSet before trusting the result.
        get { return (APP_CONFIG.SERVER_TYPE)GetInt( KEY.SERVER_TYPE, int.MinValue ); }
        // The flag is set first, so any write, even of a default-looking value, counts as set.
        set { serverTypeIsSet = true; SetInt( KEY.SERVER_TYPE, (int)value ); }
    }

    public bool serverTypeIsSet
    {
        get { return GetBool( KEY.SERVER_TYPE_IS_SET, false ); }
        set { SetBool( KEY.SERVER_TYPE_IS_SET, value ); }
    }


    // サーバ環境更新のチェックをしたサーバタイプ
    public APP_CONFIG.SERVER_TYPE fileCheckedServerType
    {
        // No IS_SET companion, and this setter touches no flag.
        get { return (APP_CONFIG.SERVER_TYPE)GetInt( KEY.SERVER_TYPE_CHCKED, int.MinValue ); }
        set { SetInt( KEY.SERVER_TYPE_CHCKED, (int)value ); }
    }

    // ログファイル出力
    public bool isLogFile
    {
        get { return GetBool( KEY.LOG_FILE_FLG, false ); }
        set { isLogFileIsSet = true; SetBool( KEY.LOG_FILE_FLG, value ); }
    }

    public bool isLogFileIsSet
    {
        get { return GetBool( KEY.LOG_FILE_FLG_IS_SET, false ); }
        set { SetBool( KEY.LOG_FILE_FLG_IS_SET, value ); }
    }


    // ログファイルへ全ログ出力
    public bool isLogAll
    {
        get { return GetBool( KEY.LOG_ALL_FLG, false ); }
        set { isLogAllIsSet = true; SetBool( KEY.LOG_ALL_FLG, value ); }
    }

    public bool isLogAllIsSet
    {
        get { return GetBool( KEY.LOG_ALL_FLG_IS_SET, false ); }
        set { SetBool( KEY.LOG_ALL_FLG_IS_SET, value ); }
    }


    // AssetBundleのスレッド分けフラグ
    public bool isUseThread
    {
        get { return GetBool( KEY.USE_THREAD_FLG, false ); }
        set { isUseThreadIsSet = true; SetBool( KEY.USE_THREAD_FLG, value ); }
    }

    public bool isUseThreadIsSet
    {
        // Reads false until isUseThread has been assigned once or this flag is written directly.
        get { return GetBool( KEY.USE_THREAD_FLG_IS_SET, false ); }
        set { SetBool( KEY.USE_THREAD_FLG_IS_SET, value ); }
    }
}

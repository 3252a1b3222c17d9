/// <summary>
/// Singletons for the user and local SQLite databases. Each is built with its class and does not
/// override key or version, so both take those from their base classes.
/// </summary>
public sealed class UserSqlite : MyAppSqlite
{
    private UserSqlite() {
    }

    private static UserSqlite _instance = new UserSqlite();

    public override string workDbName
    {
        get
        {
            return DEFINE_FILE.GetFilePathDb(DEFINE_FILE.FILE_NAME.DB_USER);
        }
    }


    // 外部からはプロパティ経由でアクセスする
    public static UserSqlite instance
    {
        get
        {
            return _instance;
        }
    }
}
public sealed class LocalSqlite : MyAppSqlite
{
    private LocalSqlite() {
    }

    /// <summary>
    /// This is created with the class, so LocalDataPack.db always hands out this one instance.
    /// </summary>
    private static LocalSqlite _instance = new LocalSqlite();

    public override string workDbName
    {
        get
        {
            return DEFINE_FILE.GetFilePathDb(DEFINE_FILE.FILE_NAME.DB_LOCAL);
        }
    }


    // 外部からはプロパティ経由でアクセスする
    public static LocalSqlite instance
    {
        get
        {
            return _instance;
        }
    }
}

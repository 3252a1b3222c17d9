/// <summary>
/// タイトル画面から呼ぶ API 名(DEFINE_API と同じ値)
/// </summary>
public static class WebAPI
{
	/// <summary> フロントのログ登録 </summary>
	public const string LOG_FRONT_REGISTRATION = DEFINE_API.LOG_FRONT_REGISTRATION;
	/// <summary> 全データ取得 </summary>
	public const string HOME_DATA_GET = DEFINE_API.GET_ALL_DATA;
	/// <summary> ホーム画面トップ(ログインボーナス取得込み) </summary>
	public const string HOME_LOGIN = DEFINE_API.HOME_LOGIN_INDEX;
}

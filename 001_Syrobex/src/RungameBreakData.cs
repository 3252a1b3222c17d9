using System.Collections.Generic;

/// <summary>
/// ランゲームが途中で終わったときに、続きから戻るための情報。
/// 状態・ユニット・トークンなどの値、結果（RungameContext）、リザルト API の応答は端末に保存し、
/// 曲のマスターや送信内容はアプリが動いている間だけ持つ。
/// </summary>
public class RungameBreakData : BreakDataBase
{
	public enum BREAK_STATE
	{
		NONE,
		/// <summary>開始 API が済み、ゲーム中</summary>
		START_API_END,
		/// <summary>ゲームが終わり、結果を送る前</summary>
		GAME_END,
		RESULT_API_START,
		RESULT_API_END,
	}

	private static RungameBreakData _instance;

	public static RungameBreakData instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new RungameBreakData();
			}
			return _instance;
		}
	}

	protected override string saveKey { get { return "rungame_break"; } }

	public BREAK_STATE breakState
	{
		get { return (BREAK_STATE)GetInt("break_state"); }
		set { SetValue("break_state", (int)value); Save(); }
	}

	public int userUnitId
	{
		get { return GetInt("user_unit_id"); }
		set { SetValue("user_unit_id", value); }
	}

	public bool isAutoPlay
	{
		get { return GetInt("is_auto_play") != 0; }
		set { SetValue("is_auto_play", value ? 1 : 0); }
	}

	public string saveToken
	{
		get { return GetString("save_token"); }
		set { SetValue("save_token", value ?? string.Empty); }
	}

	public int spotId
	{
		get { return GetInt("spot_id"); }
		set { SetValue("spot_id", value); }
	}

	public int atractionId
	{
		get { return GetInt("atraction_id"); }
		set { SetValue("atraction_id", value); }
	}

	public int specificNum
	{
		get { return GetInt("specific_num"); }
		set { SetValue("specific_num", value); }
	}

	/// <summary>
	/// ゲームの結果。保存した内容から毎回作り直す。
	/// </summary>
	public RungameContext stageResultInfo
	{
		get
		{
			AppData data = GetAppData("stage_result");
			if (data == null)
			{
				return null;
			}
			RungameContext context = new RungameContext();
			context.LoadAppData(data);
			return context;
		}
		set
		{
			SetAppData("stage_result", value.GetAppData());
			Save();
		}
	}

	public AppData resultAppData
	{
		get { return GetAppData("result_app_data"); }
	}

	public MstLiveData playedLive;
	public IDictionary<object, object> resultSendParam;
	public UserParamData preUserParam;
	public List<UserCardData> preCardList;

	/// <summary>ゲームの途中で終わっている</summary>
	public bool isMoveToGame
	{
		get { return breakState == BREAK_STATE.START_API_END; }
	}

	/// <summary>ゲームは終わり、結果画面に行く前に終わっている</summary>
	public bool isMoveToResult
	{
		get
		{
			BREAK_STATE state = breakState;
			return state == BREAK_STATE.GAME_END || state == BREAK_STATE.RESULT_API_START || state == BREAK_STATE.RESULT_API_END;
		}
	}

	/// <summary>
	/// リザルト API の応答を保存する
	/// </summary>
	public void SaveResultApiData(AppData appData)
	{
		SetAppData("result_app_data", appData);
		Save();
	}

	public new void Reset()
	{
		base.Reset();
		playedLive = null;
		resultSendParam = null;
		preUserParam = null;
		preCardList = null;
	}
}

using System.Collections.Generic;

/// <summary>
/// リズムゲームが途中で終わったとき（アプリの終了など）に、続きから戻るための情報。
/// 状態・ユニット・トークンなどの値とリザルト API の応答は端末に保存し、
/// マスターやユーザーのデータ、結果はアプリが動いている間だけ持つ。
/// </summary>
public class MusicBreakData : BreakDataBase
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

	private static MusicBreakData _instance;

	public static MusicBreakData instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new MusicBreakData();
			}
			return _instance;
		}
	}

	protected override string saveKey { get { return "music_break"; } }

	public BREAK_STATE breakState
	{
		get { return (BREAK_STATE)GetInt("break_state"); }
		set { SetValue("break_state", (int)value); Save(); }
	}

	public DEFINE_APP.LIVE.STAGE_KIND stageKind
	{
		get { return (DEFINE_APP.LIVE.STAGE_KIND)GetInt("stage_kind"); }
		set { SetValue("stage_kind", (int)value); }
	}

	public int missionType
	{
		get { return GetInt("mission_type"); }
		set { SetValue("mission_type", value); }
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

	public AppData resultAppData
	{
		get { return GetAppData("result_app_data"); }
	}

	public MstEventData eventData;
	public UserLiveData playedUserLive;
	public MstLiveData playedLive;
	public MstMapSpotData playedSpot;
	public LiveBonusGroupApiData bonusData;
	public List<LiveDropApiData> dropItemList;
	public MstEventLiveInfo eventLiveInfo;
	public OtoStageResult stageResultInfo;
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
		eventData = null;
		playedUserLive = null;
		playedLive = null;
		playedSpot = null;
		bonusData = null;
		dropItemList = null;
		eventLiveInfo = null;
		stageResultInfo = null;
		resultSendParam = null;
		preUserParam = null;
		preCardList = null;
	}
}

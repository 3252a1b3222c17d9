using System.Collections.Generic;

/// <summary>
/// リズムゲームが途中で終わったとき（アプリの終了など）に、続きから戻るための情報。
/// 状態・ユニット・トークンなどの値とリザルト API の応答は端末に保存し、
/// マスターやユーザーのデータ、結果はアプリが動いている間だけ持つ。
/// </summary>
public class MusicBreakData : BreakDataBase
{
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

	public MstEventData eventData;
	public UserLiveData playedUserLive;
	public MstMapSpotData playedSpot;
	public LiveBonusGroupApiData bonusData;
	public List<LiveDropApiData> dropItemList;
	public MstEventLiveInfo eventLiveInfo;
	public OtoStageResult stageResultInfo;

	public new void Reset()
	{
		base.Reset();
		eventData = null;
		playedUserLive = null;
		playedSpot = null;
		bonusData = null;
		dropItemList = null;
		eventLiveInfo = null;
		stageResultInfo = null;
	}
}

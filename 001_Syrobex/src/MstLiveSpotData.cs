/// <summary>
/// Holds one live spot row with its bonus percentages and decides whether the spot is open.
/// CheckReleased tests the random flag first, then the player rank against the map spot's required
/// level. It then resolves any other conditions through the user's spot event timer and the current
/// term window. Map spot data and term data are fetched from Cache.mst lazily and cached, and the
/// Check methods turn bonuses above 100 into badge image paths.
/// </summary>
public class MstLiveSpotData
{
	private const int BASE_VALUE = 100;

	public enum STATUS{
		OPEN,
		RELEASABLE,
		UNRELEASABLE,
	}

	public int mapSpotId { get; private set; }
	public string description { get; private set; }
	public int playerExpPercent { get; private set; }
	public int cardExpPercent { get; private set; }
	public int closenessPtPercent { get; private set; }
	public int friendShipPointPercent { get; private set; }
	public int growthItemNumPercent { get; private set; }
	public int luckPointValue { get; private set; }
	public int orderNo { get; private set; }
	public bool isRandomSpot { get; private set; }

	private MstSpotTermData _termData;
	private MstMapSpotData _mapData;
	/// <summary>
	/// マップ情報マスターへの参照
	/// </summary>
	/// <value>The map data.</value>
	public MstMapSpotData mapSpotData
	{
		get
		{ 
			// A null lookup result is not cached, so the lookup repeats on later reads.
			if (_mapData == null)
			{
				_mapData = Cache.mst.GetSpot(mapSpotId);
			}
			return _mapData; 
		}
	}

	//--------------------------------------------------------
	// コンストラクタ
	//--------------------------------------------------------
	public MstLiveSpotData(AppData appData)
	{
		_mapData = null;
		// Each field is set in a GetData callback, and a field keeps its default when its callback
		// does not run.
		appData.GetData("map_spot_id", delegate(AppData val) { mapSpotId = (int)val; });
		appData.GetData("description", delegate(AppData val) { description = (string)val; });
		appData.GetData("player_exp_percent", delegate(AppData val) { playerExpPercent = (int)val; });
		appData.GetData("card_exp_percent", delegate(AppData val) { cardExpPercent = (int)val; });
		appData.GetData("closeness_point_percent", delegate(AppData val) { closenessPtPercent = (int)val; });
		appData.GetData("friendship_point_percent", delegate(AppData val) { friendShipPointPercent = (int)val; });
		appData.GetData("growth_item_num_percent", delegate(AppData val) { growthItemNumPercent = (int)val; });
		appData.GetData("luck_point_value", delegate(AppData val) { luckPointValue = (int)val; });
		appData.GetData("order_no", delegate(AppData val) { orderNo = (int)val; });
		isRandomSpot = false;
	}

	public MstLiveSpotData()
	{
		// The random spot takes its map data from MstMapSpotData.GetRandomSpotData and leaves
		// mapSpotId at 0.
		_mapData = MstMapSpotData.GetRandomSpotData();
		isRandomSpot = true;
	}

	//--------------------------------------------------------
	// マスターから解放状態を調べます
	//--------------------------------------------------------
	public STATUS CheckReleased(UserLiveSpotReleaseData userSpotData)
	{
		// ランダムは常に開放
		if (isRandomSpot){
			return STATUS.OPEN;
		}

		// プレイヤーのランクから解放を調べる
		if(mapSpotData.conditionPlayerLv > Cache.user.param.rank) {
			// The check is strict: a required level of 10 blocks rank 9 but lets rank 10 through.
			return STATUS.UNRELEASABLE;
		}

		// その他の条件から調べる
		if (mapSpotData.haveOtherCondition) {

			// スポットイベントが有効なら開放可能
			if(userSpotData != null) {
				// スポットイベントタイムが設定されていて、カウントダウンが0でなければ開放
				if(0 < userSpotData.restTime.TotalSeconds) {
					// A rest time of exactly 0 seconds does not open the spot here.
					return STATUS.OPEN;
				}
			}

			// 開催期間に入っているスポットなら開放
			MstSpotTermDetailData detail = GetTermDetail();
			// GetTermDetail returns null when there is no active term, and that case falls through
			// to RELEASABLE.
			if (detail != null && detail.isOpen) {
				AppDebug.Log("force open!" + detail.validFrom + "~" + detail.validTo, "Develop");
				return STATUS.OPEN;
			}

			// 他の条件がつていて開催期間ではないので解放可能だが解放は行われていない
			return STATUS.RELEASABLE;
		}

		return STATUS.OPEN;
	}
	public MstSpotTermDetailData GetTermDetail()
	{
		// Term data is reloaded when it is missing or once its validTo has passed. A null result
		// is retried on the next call.
		if (_termData == null
		    || _termData.isPastData)
		{
			_termData = Cache.mst.GetActiveSpotTermList(mapSpotId);
		}

		return _termData != null ? _termData.nextDetailTermData :null;
	}

	public string CheckPlayerExp(){
		// The threshold is strictly above 100: 150 gives spot/event/player_exp_150.png, while 100
		// or less gives an empty string.
		if(playerExpPercent > BASE_VALUE) {
			return string.Format("spot/event/player_exp_{0}.png", playerExpPercent);
		}
		return string.Empty;
	}
	public string CheckCardExp(){
		if(cardExpPercent > BASE_VALUE) {
			return string.Format("spot/event/card_exp_{0}.png", cardExpPercent);
		}
		return string.Empty;
	}
	public string CheckClosenessPt(){
		if(closenessPtPercent > BASE_VALUE) {
			return string.Format("spot/event/closeness_point_{0}.png", closenessPtPercent);
		}
		return string.Empty;
	}
	public string CheckFriendShipPoint(){
		if(friendShipPointPercent > BASE_VALUE) {
			return string.Format("spot/event/friendship_point_{0}.png", friendShipPointPercent);
		}
		return string.Empty;
	}
	public string CheckGrowthItemNum(){
		if(growthItemNumPercent > BASE_VALUE) {
			return string.Format("spot/event/growth_item_{0}.png", growthItemNumPercent);
		}
		return string.Empty;
	}
	/// <summary>
	/// Luck point uses the same 100 threshold, although it is stored as a value rather than a
	/// percent.
	/// </summary>
	public string CheckLuckPoint(){
		if(luckPointValue > BASE_VALUE) {
			return string.Format("spot/event/luck_point_{0}.png", luckPointValue);
		}
		return string.Empty;
	}
}

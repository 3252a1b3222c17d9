/// <summary>
/// Holds a gacha point balance together with its value and expiry state before and after an action.
/// UpdateData first copies the current point and expiry into the before fields, so a missing
/// point_before or is_expired_before means no change. getCount and lostCount are opposite
/// differences: 30 before and 45 now give a getCount of 15 and a lostCount of -15. isJustExpired is
/// true only when the points are expired now but were not before.
/// </summary>
public class UserGashaPointData : BaseUserData
{
    public int exchangeId;
    public int pointId;
    public int point;
	// 有効期限切れポイント
	bool isExpired;

	public int beforePoint;
	bool isBeforeExpired;

    public UserGashaPointData(AppData appData)
    {
        UpdateData(appData);
    }

	/// <summary>
	/// マイナスされたポイントがExpire扱いだったか
	/// </summary>
	/// <value><c>true</c> if is just expired; otherwise, <c>false</c>.</value>
	public bool isJustExpired 
	{ 
		get
		{
			return this.isExpired && false == this.isBeforeExpired;
		}
	}

	/// <summary>
	/// ポイント獲得数
	/// </summary>
	/// <value>The get count.</value>
	public int getCount
	{
		get 
		{
			return this.point - this.beforePoint;
		}
	}

	/// <summary>
	/// ポイント使用数
	/// </summary>
	/// <value>The get count.</value>
	public int lostCount
	{
		get 
		{
			return this.beforePoint - this.point;
		}
	}

    public MstGashaPointData mstData
    {
        get { return Cache.mst.GetGashaPointData(this.pointId); }
    }

    public override void UpdateData(AppData appData) {
        appData.GetData("gacha_exchange_id", (val) => this.exchangeId = (int)val);
        appData.GetData("gacha_point_id", (val) => this.pointId = (int)val);
        appData.GetData("point", (val) => this.point = (int)val);
		appData.GetData("is_expired", (val) => this.isExpired = (bool)val);

		this.beforePoint = this.point;
		appData.GetData("point_before", (val) => this.beforePoint = (int)val);
		this.isBeforeExpired = this.isExpired;
		appData.GetData("is_expired_before", (val) => this.isBeforeExpired = (bool)val);
	}
}

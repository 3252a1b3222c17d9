/// <summary>
/// ユーザー購入情報
/// </summary>
public class UserRecycleShopData : BaseUserData
{
    /// <summary>
    /// ショップリサイクルID
    /// </summary>
    public int     shopRecycleId ;

    /// <summary>
    /// 交換回数
    /// </summary>
    public int     exchangeCount ;

    /// <summary>
    /// マスター
    /// </summary>
    public MstShopRecycleData mstData;

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="_mstData"></param>
    public UserRecycleShopData(MstShopRecycleData _mstData)
    {
        this.mstData = _mstData;
        this.shopRecycleId = mstData.shopRecycleId;
        this.exchangeCount = 0;
    }

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="appData"></param>
    public UserRecycleShopData(AppData appData)
    {
        UpdateData(appData);
    }

    /// <summary>
    /// 残り交換回数
    /// </summary>
    public int remnant
    {
        // Can go negative if exchangeCount exceeds the master maximum, and throws if mstData is
        // null.
        get { return mstData.exchangeMax - exchangeCount; }
    }

    /// <summary>
    /// データの更新
    /// </summary>
    /// <param name="appData"></param>
    public override void UpdateData(AppData appData)
    {
        appData.GetData("shop_recycle_id", (val) =>
        {
            this.shopRecycleId = (int)val;
        }
        );
        appData.GetData("exchange_count", (val) =>
        {
            this.exchangeCount = (int)val;
        }
        );
        // Looked up after both fields are read, so the master record always matches the current
        // shopRecycleId.
        mstData = Cache.mst.GetShopRecycleData(shopRecycleId);
    }

    /// <summary>
    /// アプリデータ
    /// </summary>
    public override AppData appData
    {
        get
        {
            // Serialises to an empty map; none of the fields are included.
            TreeData retValue = TreeData.Map;
            return retValue;
        }
    }
}

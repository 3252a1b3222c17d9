/// <summary>
/// Pairs a jewel shop item id with the user's purchase count, an availability flag and its master
/// record. One constructor builds it from master data and a count, caps the count at a positive
/// buyLimitCnt and treats a limit of 0 or less as unlimited; for example, limit 3 and count 5
/// become 3, so isAvaiable is false. The other constructor takes id, count and flag from a server
/// response and looks up the master in Cache. canBuy recomputes from the master limit and is false
/// when no master is found; UpdateData copies all four fields from another instance.
/// </summary>
public class UserJewelShopData
{
    public int jewelShopId      { get; private set; }
    public int buyCnt           { get; private set; }
    public bool isAvaiable      { get; private set; }

    public MstShopJewelData mstJewel { get; private set; }
    public bool canBuy
    {
        get
        {
            if (this.mstJewel == null)
            {
                return false;
            }
            if (this.mstJewel.buyLimitCnt <= 0)
            {
                return true;
            }
            return (this.mstJewel.buyLimitCnt - this.buyCnt) > 0;
        }
    }

    public UserJewelShopData(MstShopJewelData data, int cnt)
    {
        this.jewelShopId = data.shopItemId;
        this.mstJewel = data;
        this.buyCnt = cnt;

        if (this.mstJewel.buyLimitCnt > 0 && this.buyCnt > this.mstJewel.buyLimitCnt)
        {
            this.buyCnt = this.mstJewel.buyLimitCnt;
        }

        this.isAvaiable = this.mstJewel.buyLimitCnt <= 0 || this.buyCnt < this.mstJewel.buyLimitCnt;
    }

    public UserJewelShopData( AppData data )
    {
        this.jewelShopId = (int)data["shop_item_id"];
        this.buyCnt = (int)data["bought_count"];
        this.isAvaiable = (bool)data["is_available"];

        this.mstJewel = Cache.mst.GetShopJewelData(this.jewelShopId);
    }

    /// <summary>
    /// 引継ぎデータの更新
    /// </summary>
    /// <param name="ujewel">ujewel.</param>
    public void UpdateData( UserJewelShopData ujewel )
    {
        this.jewelShopId = ujewel.jewelShopId;
        this.buyCnt = ujewel.buyCnt;
        this.isAvaiable = ujewel.isAvaiable;
        this.mstJewel = ujewel.mstJewel;
    }
}

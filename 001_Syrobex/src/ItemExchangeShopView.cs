/// <summary>
/// アイテム交換所の各機能への分岐場となるクラス
/// </summary>
public class ItemExchangeShopView : ContentsBehaviour
{
    [UnityEngine.SerializeField, DisplayName("ツキチューンズ")] private ShopTransitionButton tsukiTunesButton;
    [UnityEngine.SerializeField, DisplayName("リサイクルショップ")] private ShopTransitionButton recycleShopButton;
    [UnityEngine.SerializeField, DisplayName("イベント継続pt")] private ShopTransitionButton eventContinuationButton;
    [UnityEngine.SerializeField, DisplayName("オーナメント")] private ShopTransitionButton meltaniaLandPtButton;

    /// <summary>
    /// Consumable item IDs whose held counts appear on the first three buttons; the land button
    /// uses AppDefine.MELTANIA_POINT_ITEM_ID instead.
    /// </summary>
    private const int TSUKITUNES_ITEM_ID = 501;
    private const int RECYCLE_POINT_ITEM_ID = 601;
    private const int EVENT_CONTINUATION_POINT_ITEM_ID = 100001;

    /// <summary>
    /// Reads each balance from the user cache, using 0 when the user holds none of that item, and
    /// binds each button to its page. The land button is bound like the others, but it stays
    /// visible only while Cache.mst.CanOpenMeltaniaLand() returns true.
    /// </summary>
    public void Init()
    {
        int tsukiTunesPoint = Cache.user.GetConsumableItem(TSUKITUNES_ITEM_ID) != null ? Cache.user.GetConsumableItem(TSUKITUNES_ITEM_ID).itemCount : 0;
        int recyclePoint = Cache.user.GetConsumableItem(RECYCLE_POINT_ITEM_ID) != null ? Cache.user.GetConsumableItem(RECYCLE_POINT_ITEM_ID).itemCount : 0;
        int eventContinuationPoint = Cache.user.GetConsumableItem(EVENT_CONTINUATION_POINT_ITEM_ID) != null ? Cache.user.GetConsumableItem(EVENT_CONTINUATION_POINT_ITEM_ID).itemCount : 0;
        int meltaniaLandPoint = Cache.user.GetConsumableItem(AppDefine.MELTANIA_POINT_ITEM_ID) != null ? Cache.user.GetConsumableItem(AppDefine.MELTANIA_POINT_ITEM_ID).itemCount : 0;

        this.tsukiTunesButton.SetData(tsukiTunesPoint, this.OnTsukiTunesButton);
        this.recycleShopButton.SetData(recyclePoint, this.OnRecycleShopButton);
        this.eventContinuationButton.SetData(eventContinuationPoint, this.OnEventContinuationButton);
        this.meltaniaLandPtButton.SetData(meltaniaLandPoint, this.OnMeltaniaLandPtButton);
        this.meltaniaLandPtButton.gameObject.SafeActive(Cache.mst.CanOpenMeltaniaLand());
    }

    #region

    /// <summary>
    /// Each handler below opens its page with the same two true values; the handlers differ only in
    /// the page name.
    /// </summary>
    private void OnTsukiTunesButton()
    {
        Syrobex.PageManager.Open(PageNames.TSUKI_TUNES, true, true);
    }

    private void OnRecycleShopButton()
    {
        Syrobex.PageManager.Open(PageNames.RECYCLE_SHOP, true, true);
    }

    private void OnEventContinuationButton()
    {
        Syrobex.PageManager.Open(PageNames.CONTINUE_POINT, true, true);
    }

    private void OnMeltaniaLandPtButton()
    {
        Syrobex.PageManager.Open(PageNames.LAND_SHOP_TOP, true, true);
    }

    #endregion
}

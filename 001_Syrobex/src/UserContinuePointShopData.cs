/*
 * Builds the user's view of one continue-point shop item from a server response, joining it with
 * master shop, reward and item data held in Cache. The constructor reads the purchase state and
 * resolves the first reward entry of the shop master to its item master and to the user's stock of
 * that item. It then works out how many of that item the user holds, and clears the availability
 * flag when a non-card reward is already at its holding limit. UpdateData refreshes an existing
 * instance from a newer one and re-reads the master shop data by id.
 */
using System.Collections.Generic;

public class UserContinuePointShopData
{
    public int jewelShopId		{ get; private set; }         // ショップ商品Id
    public int buyCnt			{ get; private set; }            // 購入回数
    public bool isAvaiable		{ get; private set; }         // 利用可能フラグ(UI表示用)
    public int pymentItemNum	{ get; private set; }        // パスセット数
    
    public MstShopJewelData mstJewel		{ get; private set; }        // マスターデータ
    public MstShopJewelRewardData rewardData	{ get; private set; } // 報酬リスト
    public UserItemDataBase userItemData	{ get; private set; }   // 所持アイテム
    public MstItemData mstItemData	{ get; private set; }      // 報酬アイテムのマスターデータ
    public int itemCount		{ get; private set; }        // 報酬アイテムの所持数
    /// <summary>
    /// Set only when the response carries has_items and the reward is not a card; it maps item id
    /// to held quantity and stays null otherwise.
    /// </summary>
    public Dictionary<int, int> hasItemData { get; private set; } // カード以外の所持アイテム

    /// <summary>
    /// 引継ぎデータの更新
    /// </summary>
    /// <param name="ujewel">ujewel.</param>
    public void UpdateData(UserContinuePointShopData ujewel)
    {
        // The identity and purchase state are copied first so that the master lookup below uses
        // the incoming shop id.
        this.jewelShopId = ujewel.jewelShopId;
        this.buyCnt = ujewel.buyCnt;
        this.isAvaiable = ujewel.isAvaiable;
        this.mstJewel = ujewel.mstJewel;

        // パスジュエル購入ページが表示される前にreConnectUserした場合、
        // パスジュエルの有効期限のチェック後、期限が切れた場合は消失するのでマスタから再取得し直す
        mstJewel = Cache.mst.GetShopJewelData(jewelShopId);

        // The first reward entry is taken as the item's reward, so the master reward list must
        // hold at least one entry or the index throws.
        List<MstShopJewelRewardData> getItemList = mstJewel.getItemList;
        rewardData = getItemList[0];
        mstItemData = Cache.mst.GetItemData(rewardData.rewardId);

        userItemData = Cache.user.GetUserItem(mstItemData);
        if (mstItemData != null)
        {
            // The held count is copied only when the reward's item master resolves, otherwise the
            // previous count remains; hasItemData is left as it was.
            this.itemCount = ujewel.itemCount;
        }
    }

    /// <summary>
    /// 報酬アイテム数取得
    /// </summary>
    /// <returns></returns>
    private int GetItemCount()
    {
        int ret = 0;
        // Chooses where the held quantity lives by reward item type: cards count as 0 or 1, and
        // each other group reads its count from the matching user cache, with 0 when no entry
        // exists.
        switch (mstItemData.itemType)
        {
            case AppDefine.ITEM_TYPE.CARD:
                {
                        UserCardData userCard = Cache.user.GetUserCard(mstItemData.itemId);
                        if (userCard != null)
                        {
                            // A card the user has but marked empty counts as 0; an existing
                            // non-empty card counts as 1.
                            ret = (userCard.isEmpty == true) ? 0 : 1;
                        }
                }
                break;

            case AppDefine.ITEM_TYPE.GROW_ITEM:
                {
                        UserItemDataBase itemData = Cache.user.GetGrowthItem(mstItemData.itemId);
                        ret = (itemData != null) ? itemData.itemCount : 0;
                }
                break;

            case AppDefine.ITEM_TYPE.LIFE_RECOVER:
            case AppDefine.ITEM_TYPE.AUTO_PLAY_TICKET:
            case AppDefine.ITEM_TYPE.EVENT_DRAMA_RELEASE_KEY:
                {
                        UserItemDataBase itemData = Cache.user.GetConsumableItem(mstItemData.itemId);
                        if (itemData != null)
                        {
                            ret = itemData.itemCount;
                        }
                }
                break;

            case AppDefine.ITEM_TYPE.MUSIC_RELEASE_ITEM:
            case AppDefine.ITEM_TYPE.RECYCLING_ITEM:
                ret = userItemData.itemCount;
                break;

            case AppDefine.ITEM_TYPE.CCN_ITEM:
                {
                        UserItemDataBase itemData = Cache.user.GetUserCommunicationItem(mstItemData.itemId);
                        ret = (itemData != null) ? itemData.itemCount : 0;
                }
                break;

            default:
                if (userItemData != null)
                {
                    ret = userItemData.itemCount;
                }
                break;
        }

        return ret;
    }

    public UserContinuePointShopData(AppData data)
    {
        this.jewelShopId = (int)data["shop_item_id"];
        this.buyCnt = (int)data["bought_count"];
        this.isAvaiable = (bool)data["is_available"];

        this.mstJewel = Cache.mst.GetShopJewelData(jewelShopId);

        List<MstShopJewelRewardData> getItemList = mstJewel.getItemList;
        this.rewardData = getItemList[0];
        this.mstItemData = Cache.mst.GetItemData(rewardData.rewardId);
        userItemData = Cache.user.GetUserItem(mstItemData);

        // This default of 0 stays when the item master is missing or when a non-card response
        // lacks has_items.
        this.itemCount = 0;
        if (mstItemData != null)
        {
            // カード情報の場合
            if (mstItemData.itemType == AppDefine.ITEM_TYPE.CARD)
            {
                // Cards are counted from the local user card cache rather than from the response.
                this.itemCount = GetItemCount();
            }
            else
            { // カード情報以外の場合
                if (data.ContainsKey("has_items"))
                {
                    hasItemData = new Dictionary<int, int>();
                    // A repeated item_id in has_items makes Dictionary.Add throw.
                    foreach (AppData hasItemInfo in data["has_items"].getArray)
                    {
                        hasItemData.Add((int)hasItemInfo["item_id"], (int)hasItemInfo["num"]);
                    }

                    // hasItemsがnullで返ってくる、数値が入ってないとわかっている場合もあるため、
                    // 有無を判定し、判定結果が有の場合についても、数値が入っていない場合もあるため判定を入れます
                    this.itemCount = hasItemData.ContainsKey(mstItemData.itemId) ? hasItemData[mstItemData.itemId] : 0;
                }
            }
        }

        // Example: a non-card reward with itemMaxHavingCount 99 and itemCount 99 turns isAvaiable
        // false, while itemCount 98 keeps the server flag; cards keep the server flag here.
        if (this.isAvaiable && mstItemData != null)
        {
            // Skipped when mstItemData was not found above.
            this.isAvaiable = !(this.itemCount >= mstItemData.itemMaxHavingCount && mstItemData.itemType != AppDefine.ITEM_TYPE.CARD);   // マスターの最大所持数をオーバーしている場合は、利用不可
        }
    }
}

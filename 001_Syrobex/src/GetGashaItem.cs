/*
 * Wraps one item obtained from a gasha and classifies it for the result display. When no
 * response_param is present, the response-based constructor maps the item type to a display type.
 * Otherwise it treats the item as either SP or a card. The constructor taking haveNum always
 * treats the item as a card and derives the state from whether any copies were already held.
 */
using UnityEngine;
using System;

public class GetGashaItem : GetItemData
{
    public GetGashaItem(AppData appData) : base(appData)
    {
        // response_param is read only when the key is present.
        if (appData.ContainsKey("response_param"))
            gashaResponseParamState = (AppDefine.GASHA_RESPONSE_PARAM_STATE)Enum.ToObject(typeof(AppDefine.GASHA_RESPONSE_PARAM_STATE), (int)appData["response_param"]);
        // Without response_param, only costume, home background and grow items get a display type;
        // other types keep the enum default. isShow stays false here and on the SP path.
        if (!appData.ContainsKey("response_param"))
        {
            if(itemType == AppDefine.ITEM_TYPE.COSTUME)
            {
                gashaItemType = AppDefine.GASHA_ITEM_TYPE.COSTUME;
            }
            if (itemType == AppDefine.ITEM_TYPE.HOME_BACKGROUND)
            {
                gashaItemType = AppDefine.GASHA_ITEM_TYPE.HOME_BG;
            }
            if (itemType == AppDefine.ITEM_TYPE.GROW_ITEM)
            {
                gashaItemType = AppDefine.GASHA_ITEM_TYPE.ITEM;
            }
           
        }
        else
        {
            if (gashaResponseParamState == AppDefine.GASHA_RESPONSE_PARAM_STATE.SP)
            {
                gashaItemType = AppDefine.GASHA_ITEM_TYPE.SP;
            }
            else
            {
                gashaItemType = AppDefine.GASHA_ITEM_TYPE.CARD;
                // The card id prefers card_item_id and falls back to item_id. Rarity comes from
                // the item master, and the master and user card stay unset when absent.
                cardID = appData.ContainsKey("card_item_id") ? (int)appData["card_item_id"] : (int)appData["item_id"];

                if (Cache.mst.card.ContainsKey(cardID))
                {
                    mstCardData = Cache.mst.card[cardID];
                    rareId = Cache.mst.item[cardID].rareId;

                }
                if (Cache.user.card.ContainsKey(cardID))
                {
                    userCardData = Cache.user.card[cardID];
                }
                isShow = true;
            }
        }
    }

    public GetGashaItem(AppData appData, int haveNum) : base(appData)
    {
        cardID = appData.ContainsKey("card_item_id") ? (int)appData["card_item_id"] : (int)appData["item_id"];
        if (Cache.mst.card.ContainsKey(cardID))
        {
            mstCardData = Cache.mst.card[cardID];
            rareId = Cache.mst.item[cardID].rareId;

        }
        if (Cache.user.card.ContainsKey(cardID))
        {
            userCardData = Cache.user.card[cardID];
        }

        // haveNum 0 gives NOT_GET_TRUE and any other value gives NOT_GET_FALSE; gashaItemType is
        // not set by this constructor.
        gashaResponseParamState = haveNum == 0 ? 
            AppDefine.GASHA_RESPONSE_PARAM_STATE.NOT_GET_TRUE : AppDefine.GASHA_RESPONSE_PARAM_STATE.NOT_GET_FALSE;
        isShow = true;
    }
    public int rareId { get; private set; }
    public int cardID { get; private set; }
    public bool isShow { get; private set; }
    public UserCardData userCardData { get; private set; }
    public MstCardData mstCardData { get; private set; }
    public AppDefine.GASHA_RESPONSE_PARAM_STATE gashaResponseParamState { get; private set; }
    public AppDefine.GASHA_ITEM_TYPE gashaItemType { get; private set; }

    /// <summary>
    /// Replaces the user card reference only; no other field is recomputed.
    /// </summary>
    public void UpdateUserCardData(UserCardData cardData)
    {
        userCardData = cardData;
    }
}

/*
 * Sorts one batch of gacha draw results into the lists the result screen shows. The constructor
 * walks getItemList once. Cards go straight to the icon list, while costumes and home backgrounds
 * are kept once per itemId. SP and ITEM entries are merged by itemId unless they are sent by mail,
 * in which case they go to the bonus list. Entries whose response state is ITEM are also merged
 * into a separate map. Finally the maps are joined into getOtherItems in a fixed order.
 */
using System;
using System.Collections.Generic;

public class ResultGashaData
{
	public List<GetGashaItem> getGashaItems;	// アイコン表示
	public List<GetGashaItem> showGashaItems;	// アイテム演出
	public List<GetItemData> getOtherItems;	    // おまけアイテム
	public List<GetItemData> getBonusItems;	    // 超レア賞
	public List<UserGashaPointData> getPointList;
	public List<GetGashaSerialCodeData> getSerialCodeList;

	public GashaData gashaData;
	public int rollCount;
	public bool isGetOtherItem;
    public RESULT_DATA_TYPE resultDataType = RESULT_DATA_TYPE.GASHA;

    // リザルト画面特殊遷移用のデータ
    public string returnPageName = string.Empty;
    public string returnPageButtonText = string.Empty;

    /// <summary>
    /// Says which kind of flow the result screen is showing; it defaults to GASHA.
    /// </summary>
    public enum RESULT_DATA_TYPE {
        GASHA,              // ガチャ
        PANEL_MISSION,      // パネルミッション
        CONTINUE_POINT,     // コンティニューポイント回復
        MELTANIA_POINT,      // 月のポイント
    }

    // リザルト画面背景
    public string backGroundName = string.Empty;

    /// <summary>
    /// A null serialCodeList or dicItemReward is swapped for an empty collection. getItemList
    /// itself is used directly, so it must not be null.
    /// </summary>
    public ResultGashaData(List<GetGashaItem> getItemList, GashaData gashaData, int rollCount, List<UserGashaPointData> pointList, List<GetGashaSerialCodeData> serialCodeList=null, Dictionary<int, GetItemData> dicItemReward=null)
	{
		this.gashaData = gashaData;
		this.rollCount = rollCount;
		this.getGashaItems = new List<GetGashaItem>();
		this.showGashaItems = new List<GetGashaItem>();
		this.getBonusItems = new List<GetItemData>();
		this.getPointList = pointList;
		this.getSerialCodeList = serialCodeList;
		if (null == this.getSerialCodeList)
		{
			this.getSerialCodeList = new List<GetGashaSerialCodeData>();
		}

		Dictionary<int, GetItemData> dicCostume = new Dictionary<int, GetItemData>();
		Dictionary<int, GetItemData> dicHomeBg = new Dictionary<int, GetItemData>();
		Dictionary<int, GetItemData> dicOtherItems = new Dictionary<int, GetItemData>();
		Dictionary<int, GetItemData> dicGetItems = new Dictionary<int, GetItemData>();
        if (null == dicItemReward)
        {
            dicItemReward = new Dictionary<int, GetItemData>();
        }

        foreach (var data in getItemList)
		{
			switch (data.gashaItemType)
			{
				case AppDefine.GASHA_ITEM_TYPE.CARD:
					this.getGashaItems.Add(data);
					break;
				case AppDefine.GASHA_ITEM_TYPE.COSTUME:
					// A repeated costume keeps only its first entry, and the counts of later
					// copies are not added.
					if (!dicCostume.ContainsKey(data.itemId))
						dicCostume.Add(data.itemId, data);
					break;
				case AppDefine.GASHA_ITEM_TYPE.HOME_BG:
					if (!dicHomeBg.ContainsKey(data.itemId))
						dicHomeBg.Add(data.itemId, data);
					break;
                case AppDefine.GASHA_ITEM_TYPE.SP:
				case AppDefine.GASHA_ITEM_TYPE.ITEM:
					if (!data.isSendMail)
					{
						// Repeated items are merged: the later entry's count goes to AddGetCount
						// on the first stored entry, so one line stands for the whole itemId.
						if (dicGetItems.ContainsKey(data.itemId))
						{
							dicGetItems[data.itemId].AddGetCount(data.getCount);
						}
						else
						{
							dicGetItems.Add(data.itemId, data);
						}
					}
					else
					{
						getBonusItems.Add(data);
					}
					break;
				default:
					break;
			}
			// This check is separate from the type switch, so it applies to an entry of any
			// gashaItemType.
			if (data.gashaResponseParamState == AppDefine.GASHA_RESPONSE_PARAM_STATE.ITEM)
			{
				if (dicOtherItems.ContainsKey(data.itemId))
				{
					dicOtherItems[data.itemId].AddGetCount(data.getCount);
				}
				else
				{
					dicOtherItems.Add(data.itemId, data);
				}
			}

			// ScrollViewに出してアイテム演出するガチャアイテム
			if (data.isShow)
			{
				showGashaItems.Add(data);
			}
		}

		getOtherItems = new List<GetItemData>();

        // お菓子をまとめてください(ガチャ結果を見てたら同じお菓子が別の場所に表示されていたのでバグの温床になるのでやめてください)
		getOtherItems.AddRange(dicItemReward.Values);
		getOtherItems.AddRange(dicGetItems.Values);
		getOtherItems.AddRange(dicCostume.Values);
		getOtherItems.AddRange(dicHomeBg.Values);
		getOtherItems.AddRange(dicOtherItems.Values);

		// If nothing was collected, isGetOtherItem keeps its default of false.
		if (0 < getOtherItems.Count)
		{
			isGetOtherItem = true;
		}

		// 単発の場合getGashaItemsがら
		if (1 == rollCount && 0 == getGashaItems.Count)
		{
			getGashaItems.Add(getItemList[0]);
		}
	}
}

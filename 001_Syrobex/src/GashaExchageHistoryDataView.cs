/*
 * Fills one row of the point-exchange history list. It looks up the point master and its item for
 * the point icon, then the exchanged item, its card and the card's character. If any of the last
 * three is missing, the row returns without changes. Otherwise it sets the date, rarity marks,
 * background, extra-rarity icon, card image and names.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GashaExchageHistoryDataView : PrefabBehaviour
{
	[SerializeField]
	private GameObject gmoListBackNormal;
	
	[SerializeField]
	private GameObject gmoListBackRainbow;
	
	[SerializeField]
	private Image rollCountBack;
	
	[SerializeField]
	private Text txtRollCount;
	
	[SerializeField]
	private Text txtGashaName;
	
	[SerializeField]
	private Text txtDate;
	
	[SerializeField]
	private List<GameObject> gmoRarity;
	
	[SerializeField]
	private Text txtCardName;
	
	[SerializeField]
	private Text txtCardNameSub;
	
	[SerializeField]
	private CardImageView cardImage;

	[SerializeField]
	private ItemDataView itemPointIcon;
    
	[SerializeField]
	private GameObject gmoExtraRarityIcon;
	
	public void InitView (GashaExchangeHistoryData historyData)
	{
        // Resolves the point master by id, then the item that master refers to, for the icon.
        MstGashaPointData gashaPointData = Cache.mst.GetGashaPointData(historyData.gachaPointId);
        MstItemData        itemPointData = Cache.mst.GetItemData(gashaPointData.itemId);

        // ポイント交換情報
        MstItemData mstExchangeItem = Cache.mst.GetItemData(historyData.itemId);
		MstCardData mstCard         = Cache.mst.GetCardData(historyData.itemId);
		// The character is looked up only when a card exists, so a missing card leaves it null.
		MstCharaData mstChara       = mstCard != null ? Cache.mst.GetCharaData(mstCard.charactorId) : null;
		
		// Returns before any label or icon is set, including the point icon and date.
		if(mstExchangeItem == null || mstCard == null || mstChara == null) return;
        itemPointIcon.InitItemData(itemPointData, null, null);

        // 日時
        txtDate.SetLabel(historyData.datetime);
		
		int count = 0;
		// Activates the first rareId marks: for example, rareId 3 with five marks turns on indices
		// 0 to 2 and turns off 3 and 4.
		foreach(GameObject rarity in gmoRarity)
		{
			rarity.SafeActive(count < mstExchangeItem.rareId);
			count++;
		}
		
		// レアリティによって背景を切り替える
		switch(mstExchangeItem.rareId)
		{
		// Rarity 1 or 2 hides both backgrounds, 3 shows the normal one and 4 the rainbow one. Any
		// other value leaves both as they were.
		case 1:
		case 2:
			gmoListBackNormal.SafeActive(false);
			gmoListBackRainbow.SafeActive(false);
			break;
		case 3:
			gmoListBackNormal.SafeActive(true);
			gmoListBackRainbow.SafeActive(false);
			break;
		case 4:
			gmoListBackNormal.SafeActive(false);
			gmoListBackRainbow.SafeActive(true);
			break;
		}

		gmoExtraRarityIcon.SafeActive(mstCard.isExtraRarity);
		
		// カード
		cardImage.InitCardImage(mstCard);
		txtCardName.SetLabel(mstChara.charaName);
		txtCardNameSub.SetLabel(string.Format(AppTextData.GetText("Common", 1004, mstExchangeItem.itemName)));
	}
}

/*
 * Fills one row of the draw history. It resolves the item, card and character, sets the gasha
 * name, date, roll-count colour, rarity marks, background and card. It then shows the result
 * state: new when the drawn and received ids match, a number for received id 21, and otherwise the
 * received item's icon. Each state uses its own entry in statusImageList.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GashaHistoryDataView : PrefabBehaviour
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
	private GameImageView iconImage;
	
	[SerializeField]
	private GameObject iconNew;
	
	[SerializeField]
	private Image reawardImage;
	
	[SerializeField]
	private Text txtOsyareUpNum;
	
	[SerializeField]
	private List<Texture2D> statusImageList;
	
	[SerializeField]
	private GameObject gmoExtraRarityIcon;
	
	public void InitView(GashaHistoryData historyData)
	{
		MstItemData mstItem = Cache.mst.GetItemData(historyData.itemId);
		MstCardData mstCard = Cache.mst.GetCardData(historyData.itemId);
		MstCharaData mstChara = mstCard != null ? Cache.mst.GetCharaData(mstCard.charactorId) : null;
		
		// A missing item, card or character returns before any label is set.
		if(mstItem == null || mstCard == null || mstChara == null) return;
		
		// ガシャ
		MstGashaData mstGasha = Cache.mst.GetGashaData(historyData.gashaId);
		if(mstGasha != null)
		{
			txtGashaName.SetLabel(mstGasha.name);
		}
		else
		{
			// When the gasha master is missing, a fixed label is used instead of its name.
			txtGashaName.SetLabel("ガシャ");
		}
		
		// 日時
		txtDate.SetLabel("獲得日時:"+historyData.date);
		
		// 回数
		int markLen = GashaConstants.ROLL_MARK_COLOR.Count;
		// The loop does not stop early, so the last entry whose threshold is at most rollCount
		// sets the colour. For example, with thresholds 1, 10 and 50 and rollCount 12, the colour
		// for 10 remains. If no threshold is met, the colour is unchanged.
		for(int i = 0; i < markLen; i++)
		{
			if(historyData.rollCount >= GashaConstants.ROLL_MARK_COLOR[i].threshold)
			{
				rollCountBack.color = GashaConstants.ROLL_MARK_COLOR[i].color;
			}
		}
		txtRollCount.SetLabel(historyData.rollCount);
		
		// レアリティ表示
		int count = 0;
		// Activates the first rareId marks, one per index below rareId.
		foreach(GameObject rarity in gmoRarity)
		{
			rarity.SafeActive(count < mstItem.rareId);
			count++;
		}
		
		// レアリティによって背景を切り替える
		switch(mstItem.rareId)
		{
		// Rarity 1 or 2 hides both backgrounds, 3 shows normal and 4 shows rainbow. Other values
		// leave them unchanged.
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
		
		// カード
		cardImage.InitCardImage(mstCard);
		txtCardName.SetLabel(mstChara.charaName);
		txtCardNameSub.SetLabel(string.Format(AppTextData.GetText("Common", 1004, mstItem.itemName)));
		
		// Matching ids mean the drawn card itself was received: the new icon and status image 0
		// are shown.
		if(historyData.itemId == historyData.realItemId)
		{
			// 新
			iconNew.SafeActive(true);
			iconImage.gameObject.SafeActive(false);
			txtOsyareUpNum.gameObject.SafeActive(false);
			reawardImage.SetImage(statusImageList[0]);
		}
		else
		{
			iconNew.SafeActive(false);
			iconImage.gameObject.SafeActive(false);
			
			// For received id 21 the count text shows realItemNum with status image 1.
			if(historyData.realItemId == 21)
			{
				// オシャレポイントアップ
				txtOsyareUpNum.gameObject.SafeActive(true);
				reawardImage.SetImage(statusImageList[1]);
				txtOsyareUpNum.SetLabel(historyData.realItemNum);
			}
			else
			{
				// 置換アイテム
				iconImage.gameObject.SafeActive(true);
				// Any other received id loads that item's image into the icon and uses status
				// image 2. statusImageList therefore needs at least three entries.
				MstItemData realItemData = Cache.mst.GetItemData(historyData.realItemId);
				iconImage.LoadImageName(realItemData.imageName);
				txtOsyareUpNum.gameObject.SafeActive(false);
				reawardImage.SetImage(statusImageList[2]);
			}
		}
		
		// エクストラレアリティ表示
		gmoExtraRarityIcon.SafeActive(mstCard.isExtraRarity);
	}
}

/*
 * Shows the bonus gacha ticket granted for a given number of rolls, reading everything from the
 * master cache. SetData goes from the gasha's roll id to the roll row whose roll count matches. It
 * follows that row's bonus id to the bonus list and takes the first bonus item of the limited
 * gacha ticket type. It then sets the icon and draws the count with digit sprites, or hides the
 * whole view when no such item exists.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ガチャおまけチケットの表示View 現在１種類のみ表示
/// </summary>
public class GashaBonusTicketDataView : PrefabBehaviour
{
	//ガチャを回した枚数に応じたボーナスチケット表示
	[SerializeField,DisplayName("アイテム画像")] ItemDataView imgItemIcon = null;
	[SerializeField,DisplayName("おまけ枚数画像1桁")] Image imgBonusItemNum = null;
	[SerializeField,DisplayName("おまけ枚数画像2桁十の位")] Image imgBonusItemNumTen = null;
	[SerializeField,DisplayName("おまけ枚数画像2桁一の位")] Image imgBonusItemNumOne = null;
	[SerializeField,DisplayName("おまけ枚数画像2桁")] GameObject objBonusItemNumTen = null;
	/// <summary>
	/// Indexed directly by digit value, so entry 0 must hold the sprite for 0, through entry 9 for
	/// 9.
	/// </summary>
	[SerializeField,DisplayName("枚数画像リスト")] List<Sprite> imgBonusItemNumList =  null;

	/// <summary>
	/// データの表示をセットする
	/// </summary>
	/// <param name="mGasha">ガチャ情報</param>
	/// <param name="rollCount">ガチャを引く枚数</param>
	public void SetData(MstGashaData mGasha, int rollCount)
	{
		if ( mGasha == null )
		{
			gameObject.SafeActive(false);
			return;
		}
		//ガシャロールを取得
		int rollId = mGasha.gachaRollId;
		int bonusId = 0;
		foreach( MstGashaRollData data in Cache.mst.GetGashaRollDataList(rollId) )
		{
			// If several rows share the roll count the last one wins; a bonus id of 0 means no
			// bonus.
			if (rollCount == data.rollCount)
			{
				bonusId = data.gashaBonusId;
			}
		}

		//ガシャおまけを取得
		MstItemData bonusItemData = null;
		int bonusItemNum = 0;
		if ( bonusId != 0 )
		{
			List<MstGashaBonusData> bonusList = Cache.mst.GetGashaBonusData(bonusId);
			foreach( MstGashaBonusData data in bonusList )
			{
				MstItemData itemData = Cache.mst.GetItemData(data.itemId);
				if ( itemData.itemType == AppDefine.ITEM_TYPE.LIMIT_GACHA_TICKET )
				{
					bonusItemNum = data.num;
					bonusItemData = itemData;
					//1つしかおまけを設定しないのので先頭のおまけのみを表示する
					break;
				}
			}
		}

		if ( bonusItemData != null )
		{			
			imgItemIcon.InitItemData(bonusItemData, null);
			// Example: 12 gives tens digit 1 and ones digit 2, shows the two-digit object and
			// hides the single image; 7 uses only the single image.
			if ( bonusItemNum >= 10 )
			{
				int upperNum =  bonusItemNum / 10;
				int lowerNum =  bonusItemNum % 10;
				imgBonusItemNumTen.sprite = imgBonusItemNumList[upperNum];
				imgBonusItemNumOne.sprite = imgBonusItemNumList[lowerNum];
				objBonusItemNumTen.SafeActive(true);
				imgBonusItemNum.gameObject.SafeActive(false);
			}
			else
			{
				imgBonusItemNum.sprite = imgBonusItemNumList[bonusItemNum];
				objBonusItemNumTen.SafeActive(false);
				imgBonusItemNum.gameObject.SafeActive(true);
			}
		}

		gameObject.SafeActive(bonusItemData != null);
	}
}

/*
 * Shows the limited gacha ticket used to pay for a gasha, how many the user owns, and a countdown
 * to the end of the gasha's schedule. SetData finds the ticket by walking roll rows, their payment
 * groups and payments, and caches the schedule. Update then calls SetLimitTimeLabel every frame.
 * That method redraws the label only when the shown value would change, using lastTime, toDate and
 * expiredText as the memory of what is on screen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// ガチャ限定チケットの表示View
/// </summary>
public class GashaLimitTicketDataView : PrefabBehaviour
{
	[SerializeField, DisplayName("アイテム画像")]
	ItemDataView imgItemIcon = null;
	[SerializeField, DisplayName("有効期限")] Text txtLimitTime = null;
	[SerializeField, DisplayName("所持数")] Text txtItemNum = null;

	private TimeSpan lastTime;                //最後にLimitTimeLabelを更新した時間
	private MstGashaScheduleData scheduleData;//有効期限の算出に利用するスケジュールデータ
	private string toDate = null;             //スケジュールデータから作る期限表示文字列
	private string expiredText = null;        //有効期限が過ぎた時の表示文字列

	private void Update()
	{
		SetLimitTimeLabel();
	}

	/// <summary>
	/// データの表示をセットする
	/// </summary>
	/// <param name="mGashaData">ガチャ情報</param>
	public void SetData(MstGashaData mGashaData)
	{
		if(mGashaData == null)
		{
			gameObject.SafeActive(false);
			return;
		}

		scheduleData = Cache.mst.GetGashaSchedule(mGashaData.gashaId);
		// Cleared so the label is rebuilt for the new schedule instead of being skipped as already
		// drawn.
		toDate = null;
		expiredText = null;
		SetLimitTimeLabel();

		//ガシャロールを取得
		int rollId = mGashaData.gachaRollId;
		List<MstGashaRollData> mGashaRollDataList = Cache.mst.GetGashaRollDataList(rollId);
		// 支払いprice_idのリスト
		List<int> mGashaPriceIdList = new List<int>();
		// 図柄ごと
		foreach (MstGashaRollData mGashaRollData in mGashaRollDataList)
		{
			List<MstGashaPaymentGroupData> mGashaPriceGroupDataList =
				Cache.mst.GetGashaPaymentGroupData(mGashaRollData.paymentGroupId);
			// 図柄に紐づく情報ごと
			foreach (MstGashaPaymentGroupData mGashaPriceGroupData in mGashaPriceGroupDataList)
			{
				mGashaPriceIdList.Add(mGashaPriceGroupData.paymentId);
			}
		}

		// 支払い情報ごと
		MstItemData itemData = null;
		// Every payment is checked with no break, so if more than one is a limited ticket, the
		// last one in roll order wins.
		foreach (int priceId in mGashaPriceIdList)
		{
			MstGashaPaymentData useGashaPriceData = Cache.mst.GetGashaPayment(priceId);
			// 支払いitem.種別が、限定ガチャ券であるか
			MstItemData mstItemData = Cache.mst.GetItemData(useGashaPriceData.itemId);
			if ( mstItemData.itemType == AppDefine.ITEM_TYPE.LIMIT_GACHA_TICKET )
			{
				itemData = mstItemData;
			}
		}

		if ( itemData != null )
		{			
			imgItemIcon.InitItemData(itemData, null);
			UserItemDataBase userItem = Cache.user.GetGachaCoupon(itemData.itemId);
			// A user without that coupon sees 0.
			txtItemNum.SetLabel(userItem != null ? userItem.itemCount : 0);
		}

		gameObject.SafeActive(itemData != null);
	}

	/// <summary>
	/// 期限テキストの更新を行う
	/// </summary>
	public void SetLimitTimeLabel()
	{
		//ガチャスケジュールが存在しない場合は更新を行うことができないので更新しない
		if(scheduleData == null)
		{
			return;
		}
		//残り時間を取得
		TimeSpan elapsedTime = AppDateTime.LimitTime( AppUtility.GetDateTime(scheduleData.validTo));

		// A day or more shows the end date once; under a day but an hour or more shows hours and
		// minutes; under an hour shows minutes and seconds; zero or less, including any negative
		// remainder, shows the expired text once. Example: 2h05m stays on screen until the minute
		// changes to 2h04m.
		if (elapsedTime.Days < 1)
		{
			if (elapsedTime.Hours < 1)
			{
				if (elapsedTime.TotalSeconds <= 0)
				{
					if (!string.IsNullOrEmpty(expiredText))
					{
						return;
					}
					expiredText = AppTextData.GetText("Gasha", 1602);
					txtLimitTime.SetLabel(expiredText);
				}
				else
				{
					if (lastTime.Minutes == elapsedTime.Minutes && lastTime.Seconds == elapsedTime.Seconds)
					{
						return;
					}
					txtLimitTime.SetLabel(string.Format(AppTextData.GetText("Gasha", 1603, elapsedTime.Minutes, elapsedTime.Seconds)));
				}
			}
			else
			{
				if (lastTime.Hours == elapsedTime.Hours && lastTime.Minutes == elapsedTime.Minutes)
				{
					return;
				}
				txtLimitTime.SetLabel(string.Format(AppTextData.GetText("Gasha", 1601, elapsedTime.Hours, elapsedTime.Minutes)));
			}
			lastTime = elapsedTime;
		}
		else
		{
			if (!string.IsNullOrEmpty(toDate))
			{
				return;
			}
			toDate = AppUtility.FormatDateString(scheduleData.validTo);
			txtLimitTime.SetLabel(toDate + " まで");
		}
	}
}

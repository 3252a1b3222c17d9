/*
 * Holds the card slot views for one park unit, fills each slot from the unit's position data, and
 * sums the slots' bonus values into totalUnitSpecificNum. The other public methods pass display
 * switches and SD character creation or removal on to every slot view.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Unit data view.
/// </summary>
public class MeltaniaLandUnitDataView : UnitDataView  {

	/// <summary>
	/// カードリスト
	/// </summary>
	private List<MeltaniaLandUnitCardDataView> unitCardDataViewList = new List<MeltaniaLandUnitCardDataView> ();
	/// <summary>
	/// ユニットの特効値合計
	/// </summary>
	/// <value>The total unit strength value.</value>
	public int totalUnitSpecificNum { get; private set; }
	/// <summary>
	/// Name of the last slot with bonus data in list order, set by CalcUnitTotalSpecific.
	/// </summary>
	public string unitSpecificName { get; private set; }

	/// <summary>
	/// viewを初期化するために利用する
	/// </summary>
	/// <param name="unitData"></param>
	/// <param name="cardViewType"></param>
	/// <param name="isSpecificInfoView"></param>
	/// <param name="OnButtonAction"></param>
	/// <param name="OnButtonHoldAction"></param>
	public void InitView(UserUnitData unitData,
						 MeltaniaLandUnitCardDataView.CARD_VIEW_TYPE  cardViewType,
						 bool isSpecificInfoView,
						 Action<UserUnitPositionData> OnButtonAction,
						 Action<CardListDataView> OnButtonHoldAction)
	{
		this.unitData = unitData;

		// Slot views are loaded only on the first call that has unit data; each load callback
		// appends its view, so the list follows the order in which the callbacks run.
		if (unitCardDataViewList.Count == 0 && null != this.unitData) {
			for(var i = 0; i < unitCardDataViewParentList.Count; i++){
				PrefabBehaviour.Load<MeltaniaLandUnitCardDataView> ("Prefabs/MeltaniaLand/Parts/MeltaniaLandUnitCardDataView", unitCardDataViewParentList[i].transform, 
					(MeltaniaLandUnitCardDataView cardDataView) => {
						cardDataView.ViewWillApper();
						unitCardDataViewList.Add(cardDataView);
					}
				);
			}
		}

		// 並びを表示する
		for (var i = 1; i < (unitCardDataViewList.Count + 1); i++)
		{
			// Positions are numbered from 1 and views from 0, so position i uses view i - 1.
			var index = i - 1;

			// A position with no set data gets an empty placeholder for this unit and position,
			// and no hold action.
			if (!SettedDataNoSerch (this.unitData.positionData, i)) {
				UserUnitPositionData cardData = new UserUnitPositionData (this.unitData.unitId, i, 0);
				unitCardDataViewList [index].SetData (cardData,
					cardViewType, isSpecificInfoView,
					OnButtonAction);
			} else {
				unitCardDataViewList[index].SetData(unitData.positionData[i],
					cardViewType, isSpecificInfoView,
					OnButtonAction, OnButtonHoldAction);
			}
		}

		// 補正値を計算
		CalcUnitTotalSpecific();
	}

	/// <summary>
	/// カードの表示状態を切り替える
	/// 一部表示中はSDキャラに戻る
	/// </summary>
	public void ChangeCardView(bool isCenterUnit) {
		foreach (var view in unitCardDataViewList) {
			view.ChangeCardViewType (isCenterUnit);
		}
	}

	/// <summary>
	/// カードの特効、イベント情報を表示を切り替える
	/// </summary>
	public void ChangeCardInfo(bool isSpecificInfoView) {
		foreach (var view in unitCardDataViewList) {
			view.ChangeCardInfo (isSpecificInfoView);
		}
	}

	/// <summary>
	/// ユニットの強度値を計算する
	/// </summary>
	/// <returns>The unit strength.</returns>
	public int CalcUnitTotalSpecific()
	{
		// Reset before summing, so repeated calls recompute the total instead of adding to it.
		totalUnitSpecificNum = 0;
		if (null != unitCardDataViewList && 0 < unitCardDataViewList.Count)
		{
			foreach (MeltaniaLandUnitCardDataView data in unitCardDataViewList)
			{
				// 特効値がnullの時はスルー
				if (null != data.specificData) {
					// Example: slots with (10, 5) and (20, 0) plus one slot without data give 35.
					totalUnitSpecificNum += data.specificData.totalSpecificNum + data.specificData.effectBoostNum;
					unitSpecificName = data.specificData.specificName;
				}
			}
		}
		return totalUnitSpecificNum;
	}

	/// <summary>
	/// SDキャラを作成する
	/// </summary>
	public void CreateSdCharaView()
	{
		foreach (var view in unitCardDataViewList) {
			view.CreateSdChara ();
		}
	}

	public void DeleteSdCharaView()
	{
		foreach (var view in unitCardDataViewList) {
			view.DeleteSdChara ();
		}
	}

}

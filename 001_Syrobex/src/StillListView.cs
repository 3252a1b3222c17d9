/*
 * Fills one page of preset StillImageDataView slots: all slots are hidden first, then the first N
 * are initialized and told to appear for N stills.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

using System;

/// <summary>
/// スチル表示データを持ち回るクラスに対するビュー表示を行うクラス
/// </summary>
public class StillListView : PrefabBehaviour {

	[SerializeField, DisplayName("スチルデータリスト")]
	private List<StillImageDataView> stillList;

	//-------------------------------------------------------------------------
	public void InitDataView (List<StillDisplayData> stillDataList ,Action<StillImageDataView> StillExpansionSettingCallBack)
	{
		int viewNumber = 0;

		foreach (var list in stillList) {
			list.gameObject.SetActive(false);
		}

		// Slots are filled in order, so a page must not hold more stills than there are slots.
		foreach(var data in stillDataList){
			stillList[viewNumber].InitDataView(data,StillExpansionSettingCallBack);
			stillList[viewNumber].ViewWillApper();
			viewNumber++;
		}
	}



}

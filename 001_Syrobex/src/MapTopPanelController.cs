/*
 * Drives a map screen where the user picks an area from a centering list and then a spot within
 * it, and the chosen spot's card, background and drop items are shown. On first display it takes a
 * spot passed as an argument, or falls back to the first cached spot. It then builds the area list
 * and the spot list for that spot's area. Centering a different area rebuilds the spot list, and
 * tapping a spot reselects it. The callbacks share selSpot, selectedAreaId and isFirst, and Update
 * repeats the selection once the spot list reports every item checked.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using Syrobex;

public class MapTopPanelController : PanelController {
	/// <summary>
	/// 表示エリア
	/// </summary>
	[SerializeField]
	protected SelectCenterListComponent areaSelectViewList;
	/// <summary>
	/// 選択可能スポット
	/// </summary>
	[SerializeField]
	protected DataViewListScrollComponent spotDataViewList;
	[SerializeField]
	[DisplayName("スポット背景")]
	protected GameImageView SpotBg;
	/// <summary>
	/// 選択したエリア
	/// </summary>
	[SerializeField]
	protected AreaDataView selAreaDataView;
	/// <summary>
	/// 選択したスポット
	/// </summary>
	[SerializeField]
	protected SpotDataView selSpotDataView;
	/// <summary>
	/// 決定ボタン
	/// </summary>
	[SerializeField]
	protected ButtonComponent decideButton;
	/// <summary>
	/// ドロップ
	/// </summary>
	[SerializeField]
	protected DataViewListScrollComponent dropItemList;
	[SerializeField]
	[DisplayName("ドロップアイテムヘルプボタン")]
	protected ButtonComponent dropItemHelpButton;

	/// <summary>
	/// 直前のスポットカードを変更するために保持（ほんとは画面は毎回パージするのでキープしておく必要もないんだけど、今後の拡張の可能性はあるし念のため）
	/// </summary>
	protected AreaDataView preSelectAreaView;

	/// <summary>
	/// 選択中のスポット
	/// </summary>
	protected MstMapSpotData selSpot;
	/// <summary>
	/// 再描画判定に使用する（スポット選択で）
	/// </summary>
	int selectedAreaId;

	/// <summary>
	/// Set by SetBackGroundImage to the spot whose background was last applied, even when SpotBg is
	/// missing.
	/// </summary>
	protected int currentSpotId;
	/// <summary>
	/// Set by InitAreaDataView to the view matching selectedAreaId, and by CenterAreaChanged to the
	/// centered view, which may be null.
	/// </summary>
	protected AreaDataView currentAreaDataView;
	
	/// <summary>
	/// While true, Update calls SelectSpot again once the spot list has finished; MakeSpotList sets
	/// it back to true on every rebuild.
	/// </summary>
	protected bool isFirst = true;

	/// <summary>
	/// Binds the virtual handlers, so subclasses override OnDecideButton and OnDropItemHelpButton
	/// instead of rebinding the buttons.
	/// </summary>
	protected virtual void Awake() {
		decideButton.SetBtnInit(OnDecideButton);
		dropItemHelpButton.SetBtnInit(OnDropItemHelpButton);
	}

	/// <summary>
	/// 指定されたスポットが無かったときに表示するスポット取得
	/// 基本はサーバーに入っていたスポット情報の一番最初
	/// </summary>
	/// <returns>The default spot data.</returns>
	protected virtual MstMapSpotData GetDefaultSpotData() {
		// Returns the first entry the enumeration yields, or falls through to null when spotData
		// is empty.
		foreach(KeyValuePair<int, MstMapSpotData> pair in Cache.mst.spotData) {
			return pair.Value;
		}
		return null;
	}

	/// <summary>
	/// 表示に必要なリソースを登録する
	/// </summary>
	protected override void AddPreloadResource(ref ResourceDownLoad downloader) {
		// Registers images for every spot, not only those of the starting area, so any area can be
		// shown later.
		foreach(MstMapSpotData spot in Cache.mst.spotData.Values) {
			downloader.AddImage(spot.BGImageResource, false, true, Cache.CACHE_TYPE.PANEL);
			//フィールド準備。小さいスポット背景
			downloader.AddImage(spot.SmallBGImageResource, false, false, Cache.CACHE_TYPE.PANEL);
		}
	}

	protected override void ViewActionInstantiate() {
		// The first display builds the lists, while a later display only reselects the stored
		// spot.
		if (displayed == false) {
			MstMapSpotData stand = GetArgument<MstMapSpotData>();

			if (stand != null) {
				// A passed spot whose area is not displayable is dropped, so InitAreaSpot falls
				// back to the default spot.
				if (!stand.isDisplayableArea) {
					stand = null;
				}
			}
			InitAreaSpot(stand);
		// 再表示時は選択したスポットを再選択する
		} else if (selSpot != null) {
			SelectSpot(selSpot);
		}
		// 常時背景画像に対するぼかし処理を済ませた状態にする
		PageManager.Instance.backGroundBlurEffect = true;
		ViewInstantiated();
	}

	protected void InitAreaSpot(MstMapSpotData defaultSpotData) {
		if (defaultSpotData == null) {
			defaultSpotData = GetDefaultSpotData();
		}
		// エリア一覧を作成
		MakeAreaList(defaultSpotData);
		// スポット一覧を作成
		if (defaultSpotData != null) {
			// Random spots get a fresh MstMapAreaData instead of a cache lookup, and the spot list
			// then holds spots whose areaId equals that new object's id.
			if (defaultSpotData.isRandom) {
				MakeSpotList(new MstMapAreaData(), defaultSpotData.spotId);
				selectedAreaId = defaultSpotData.areaId;
			} else {
				MakeSpotList(Cache.mst.GetMapAreaData(defaultSpotData.areaId), defaultSpotData.spotId);
				selectedAreaId = defaultSpotData.areaId;
			}
		}
	}
	
	/// <summary>
	/// エリアボタンを押した際
	/// </summary>
	/// <param name="component"></param>
	/// <param name="data"></param>
	protected virtual void InitAreaDataView(PrefabBehaviour prefabComponent, object data) {
		AreaDataView component = prefabComponent as AreaDataView;
		
		component.Init((MstMapAreaData)data, OnAreaButton);

		component.OnSelected(false);

		// Records the view of the area already selected as each view is created.
		if ((data as MstMapAreaData).id == selectedAreaId) { 
			currentAreaDataView = component;
		}

		component.ViewWillApper();
	}
	/// <summary>
	/// Called with the newly centered area view; it moves the highlight from the previous view to
	/// this one.
	/// </summary>
	protected void CenterAreaChanged(PrefabBehaviour center) {
		AreaDataView centerComponent = center as AreaDataView;
		// nullならreturn
		currentAreaDataView = centerComponent;
		if (centerComponent == null) {
			return;
		}
		MstMapAreaData areaData = centerComponent.myData;

		//選択の更新前に選択更新
		if (preSelectAreaView != null) {
			preSelectAreaView.OnSelected(false);
		}
		//選択中のボタンの更新
		centerComponent.OnSelected(true);
		//更新後に保存しておく
		preSelectAreaView = centerComponent;

		//もし選択したエリア情報が更新を保存しているならばそちらで更新する
		if (selAreaDataView != null) {
			selAreaDataView.Init(areaData, null);
		}
		
		// Rebuilds the spot list only when the area really changes, and keeps the current spot if
		// it belongs to the new area; otherwise spotId 0 lets MakeSpotList pick its default.
		if (selectedAreaId != areaData.id) {
			int spotId = 0;
			if (selSpot != null && selSpot.areaId == areaData.id) {
				spotId = selSpot.spotId;
			}
			// スポット一覧を作成
			MakeSpotList(areaData, spotId);
			selectedAreaId = areaData.id;
		}
	}

	protected override void Update() {
		base.Update();
		// 初期化のタイミングを遅らせるのみ
		// MakeSpotListのタイミングで行うと間に合わないので
		if (isFirst 
			&& selSpot != null 
			&& spotDataViewList.isAllChecked) {
			// Selection is repeated here because doing it inside MakeSpotList happens before the
			// list views are ready.
			SelectSpot(selSpot);
			isFirst = false;
		}
	}	
	
	protected virtual void MakeAreaList(MstMapSpotData defaultSpotData) {
		int defaultAreaId = defaultSpotData.areaId;
		// 地域一覧を作成
		if (areaSelectViewList != null) {
			List<MstMapAreaData> areaDatas = new List<MstMapAreaData>();
			MstMapAreaData defaultAreaData = null;
			// 地域を作る
			foreach(KeyValuePair<int, MstMapAreaData> pair in Cache.mst.areaData) {
				if (pair.Value.isDisplayable) {
					areaDatas.Add(pair.Value);		
					// The first displayable area becomes the default until the one with the wanted
					// id appears, e.g. for displayable areas 1, 2, 3 and wanted id 2 the default
					// goes 1, then 2.
					if (pair.Key == defaultAreaId || defaultAreaData == null) {
						defaultAreaData = pair.Value;
					}
				}
			}
			// InitDataでcenterを変更すると変更後の値でGetCenter出来る。
			areaSelectViewList.InitData<MstMapAreaData>(areaDatas, "Prefabs/Map/Parts/AreaDataView", InitAreaDataView, CenterAreaChanged, defaultAreaData);
			defaultAreaId = defaultAreaData.id;
			if (selAreaDataView != null) {
				selAreaDataView.Init(defaultAreaData, null);
			}
		}
	}
	
	/// <summary>
	/// スポット一覧を作成
	/// </summary>
	/// <param name="areaData"></param>
	protected virtual void MakeSpotList(MstMapAreaData areaData, int defaultSpotId = 0) {
		if (spotDataViewList == null) {
			return;
		}
		MstMapSpotData defaultSpotData = null;
		// スポットを作る
		var spotDataList = new List<MstMapSpotData>();
		foreach(KeyValuePair<int, MstMapSpotData> pair in Cache.mst.spotData) {
			// Keeps only spots of the given area; the default is the one whose key matches
			// defaultSpotId, else the first one enumerated.
			if (pair.Value.areaId == areaData.id) {
				spotDataList.Add(pair.Value);
				if (pair.Key == defaultSpotId || defaultSpotData == null) {
					defaultSpotData = pair.Value;
				}
			}
		}
		// Sorting by orderNo ascending happens after the default is picked, so the default depends
		// on enumeration order, not display order.
		spotDataList.Sort((a, b) => {
			return a.orderNo - b.orderNo;
		});
		
		spotDataViewList.InitData<MstMapSpotData>(spotDataList, "Prefabs/Map/Parts/SpotDataView", InitSpotDataView);
		selSpot = defaultSpotData;
		// データ初期化のタイミングによりずれこまないようにする
		isFirst = true;
		SelectSpot(selSpot);
	}
	
	protected virtual void InitSpotDataView(PrefabBehaviour prefabComponent, object data) {
		SpotDataView component = prefabComponent as SpotDataView;
		// ボタンに指示を登録
		component.Init((MstMapSpotData)data, OnSpotButton);
		if (selSpot != null) {
			// Passes the selected spot id so each newly built view can set its own highlight.
			component.OnSelected(selSpot.spotId);
		} else {
			component.OnSelected(false);
		}
		component.ViewWillApper();
	}

	/// <summary>
	/// 決定ボタン
	/// </summary>
	public virtual void OnDecideButton() {
	}
	
	/// <summary>
	/// ドロップアイテムヘルプ(:?:)ボタン
	/// </summary>
	public virtual void OnDropItemHelpButton() {
	}

	/// <summary>
	/// Tapping an area only recenters the list; any spot list rebuild is left to the center-changed
	/// callback.
	/// </summary>
	protected void OnAreaButton(MstMapAreaData data) {
		if (areaSelectViewList != null) {
			// a列のスクロール部分の初期化
			areaSelectViewList.CenterOn(data);
		}
	}

	protected virtual void OnSpotButton(MstMapSpotData data) {
		// Storing the spot first lets the redisplay path and Update reselect it later.
		selSpot = data;
		SelectSpot(selSpot);
	}

	/// <summary>
	/// スポットのカード部分処理を行う
	/// </summary>
	/// <param name="data">Data.</param>
	protected void SelectSpot(MstMapSpotData data) {
		AppDebug.Log("OnSpotButton " + (data != null ? data.spotId.ToString() : "null"), "Develop");
		// 取得したスポットのカード部分を変更
		if (selSpotDataView != null) {
			selSpotDataView.Init(data, null);
		}
		// 背景の変更
		SetBackGroundImage(data);
		// Active views may be null, and then only the card, background and drops are updated.
		List<PrefabBehaviour> activeComponent = spotDataViewList.GetActiveObjects();
		if (activeComponent != null) {
			bool isSelect = false;
			foreach(PrefabBehaviour prefab in activeComponent) {
				var component = prefab as SpotDataView;
				if (component != null) {
					component.OnSelected(data.spotId);
					if (component.isSelected) {
						isSelect = true;
					}
				}
			}
			// 予想外の動作の対応
			if (!isSelect) {
				foreach(PrefabBehaviour prefab in activeComponent) {
					var component = prefab as SpotDataView;
					if (component != null) {
						component.OnSelected(true);
						break;
					}
				}
			}
		}

		// ドロップアイテム
		MakeDropItemList(data.spotId);
	}

	/// <summary>
	/// スポットデータを元に背景を変更
	/// </summary>
	/// <param name="spotData">Spot data.</param>
	protected virtual void SetBackGroundImage(MstMapSpotData spotData) {
		currentSpotId = spotData.spotId;
		// スポットの背景情報を取得
		// 画像をセット
		if (SpotBg != null) {
			SpotBg.LoadImageName(spotData.BGImageResource);
		}
	}

	/// <summary>
	/// Empty hooks; subclasses fill the drop item list for the given spot id.
	/// </summary>
	protected virtual void MakeDropItemList(int spotId) {
	}
	protected virtual void InitDropItemListDataView(PrefabBehaviour component, object data) {
	}
}

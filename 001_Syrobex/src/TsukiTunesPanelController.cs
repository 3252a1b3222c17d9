/*
 * Runs a music shop panel where a consumable release item buys songs that are not yet purchased.
 * ViewActionPrep loads a character voice view and requests shop/music/top. The response builds
 * TsukiTunesApiData, finds the held release item, restores the saved sort and filter settings and
 * builds the list. Each list row calls back here to preview a song, show its info or buy it. A
 * purchase posts shop/music/buy, marks the entry purchased, then shows one result modal for each
 * newly released song before it stops playback and rebuilds the list; playingShopMusicId,
 * sortFilterStruct and userData are shared across these paths.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using Syrobex;

public class TsukiTunesPanelController : PanelController
{
	[SerializeField] private ObjectTransitioner transitionerMain;
	[SerializeField] private ObjectTransitioner transitionerMusic;

	[SerializeField] protected LivePlaySelectMusic bgmPlayer;
	[SerializeField][DisplayName("キャラ配置root")] private Transform trnCharaRoot;

	CharaRandomVoiceView charaVoiceView;

	[SerializeField][DisplayName("解放アイテム所持数")] private Text txtItemHaving;

	[SerializeField][DisplayName("データ生成クラス")] DataViewListScrollComponent itemDataViewList = null;

	[SerializeField][DisplayName("楽曲ジャケット")] GameImageView musicImage;
	[SerializeField][DisplayName("楽曲タイトル")] Text txtMusicTitle;
	[SerializeField][DisplayName("楽曲情報")] Text txtMusicInfo;

	[SerializeField] private GameObject gmoEmpty;

	[SerializeField][DisplayName("ソート&フィルターボタン")] ButtonComponent btnSortFilterButton;
	[SerializeField][DisplayName("昇順降順ボタン")] ButtonComponent btnOrderChangeButton;
	[SerializeField][DisplayName("昇順降順矢印")] GameObject objAscDescArrow;
	bool isAscOrder = false;
	/// <summary>
	/// The setter also turns the arrow 180 degrees when the order is ascending, so the arrow always
	/// matches the flag.
	/// </summary>
	bool IsAscOrder{
		get{
			return isAscOrder;
		}
		set{
			if(objAscDescArrow != null) {
				objAscDescArrow.transform.rotation = (value ? Quaternion.Euler(0, 0, 180) : Quaternion.Euler(0, 0, 0));
			}
			isAscOrder = value;
		}
	}
	[SerializeField][DisplayName("ソート表記")] Text txtSort;

	/// <summary>
	/// Current sort id, group filter, composition bits and order; MakeItemViewList reads it on
	/// every rebuild.
	/// </summary>
	AppDefine.SortFilter.Music sortFilterStruct = new AppDefine.SortFilter.Music();

	/// <summary>
	/// Character master id looked up in ViewActionPrep for the voice view.
	/// </summary>
	int managerId = 103;

	/// <summary>
	/// リスト表示位置の基準点
	/// </summary>
	Vector3 basePosViewList = Vector3.zero;

	/// <summary>
	/// Parses shop_array into entries keyed by shop_music_id; latestDate is the latest validFrom
	/// among entries that have master shop data, and it is handed to every row.
	/// </summary>
	class TsukiTunesApiData
    {
		public Dictionary<int, UserShopMusicData> purchasedItemData
		{
			get;
			private set;
		}
		public DateTime latestDate = DateTime.MinValue;
    	public TsukiTunesApiData(AppData appData)
		{
			// 購入情報のパース
			purchasedItemData = new Dictionary<int, UserShopMusicData>();
			if (appData.ContainsKey("shop_array"))
			{
				foreach (AppData wData in appData["shop_array"].getArray)
				{
					int shop_music_id = (int)wData["shop_music_id"];
					bool isBuy = (bool)wData["purchased"];

					// A repeated id keeps its first entry, and only the purchased flag is
					// overwritten by the later record.
					if (!purchasedItemData.ContainsKey(shop_music_id))
					{
						purchasedItemData.Add(shop_music_id, new UserShopMusicData(shop_music_id, isBuy));
						AppDebug.Log("add:" + shop_music_id + ":" + isBuy, "Develop");
					}
					else
					{
						purchasedItemData[shop_music_id].isPurchased = isBuy;
					}

					MstShopMusicData shopMusic = purchasedItemData[shop_music_id].mstShopMusic;
					// latestDate starts at MinValue, so the first entry with master data always
					// sets it.
					if (shopMusic != null && latestDate <= shopMusic.validFrom)
                    {
						latestDate = shopMusic.validFrom;
					}
				}
			}
		}
		/// <summary>
		/// Ids that the top response did not return are ignored.
		/// </summary>
		public void BuyedItem(int shopMusicId)
		{
			if (purchasedItemData.ContainsKey(shopMusicId))
			{
				purchasedItemData[shopMusicId].isPurchased = true;
			}
		}
    }

	bool displayingMusic = false;
	TsukiTunesApiData userData = null;

	int havingItemId = 0;

	/// <summary>
	/// Read from the cache on every access, so the count reflects purchases; it is 0 when no item
	/// is found.
	/// </summary>
	UserItemDataBase havingItemData{
		get{
			return Cache.user.GetConsumableItem(havingItemId);
		}
	}
	int havingItemCount{
		get{
			return havingItemData == null ? 0 : havingItemData.itemCount;
		}
	}

	/// <summary>
	/// Index of the next released song to show in ShowReleasedDialog.
	/// </summary>
	int nowIdx = 0;
	List<MstLiveMusicData> releasedMusicList = new List<MstLiveMusicData>();
	Dictionary<int, List<MstLiveData>> releasedLiveDict = new Dictionary<int, List<MstLiveData>>();

	/// <summary>
	/// Set just before the buy request so that SuccessedBuyApi knows which entry to mark purchased.
	/// </summary>
	MstShopMusicData buyingShopMusicData = null;

	protected override void ViewActionPrep()
	{
		playingShopMusicId = 0;
		releasedMusicList.Clear();
		releasedLiveDict.Clear();

		ButtonComponentExtension.SetBtnInit(btnSortFilterButton, CreateSortFilterModal);
		ButtonComponentExtension.SetBtnInit(btnOrderChangeButton, OnAscOrderButton);
		// Captured only on the first display, so each rebuild scrolls the list back to its
		// original position.
		if (!displayed && itemDataViewList != null)
		{
			basePosViewList = (itemDataViewList.scrollRect.content as Transform).localPosition;
		}

		MstCharaData charaData = Cache.mst.GetCharaData(managerId);
		if (trnCharaRoot != null && charaData != null)
		{
			PrefabBehaviour.Load<CharaRandomVoiceView>("Prefabs/Common/Parts/CharaRandomVoiceView", trnCharaRoot, (_view) =>
			{
				if (_view != null)
				{
					// If a voice view already exists it is destroyed and replaced.
					if (charaVoiceView != null)
					{
						ButtonComponentExtension.SetBtnInit(btnSortFilterButton, CreateSortFilterModal);
						ButtonComponentExtension.SetBtnInit(btnOrderChangeButton, OnAscOrderButton);
						UnityEngine.Object.Destroy(charaVoiceView.gameObject);
						charaVoiceView = null;
					}
					charaVoiceView = _view;
					charaVoiceView.InitCharaWithVoiceType(charaData, 1303, true);
					charaVoiceView.ViewWillApper();
				}
			}, Cache.CACHE_TYPE.PANEL);
		}

		RequestApiAccess("shop/music/top", null,
			(access, data) =>
			{
				userData = new TsukiTunesApiData(data["action"]);
				/* 所持アイテムID取得 */
				havingItemId = 0;
				AppData commonData = data["common"];
				if (commonData.ContainsKey("user_data") && commonData["user_data"].ContainsKey("consumable_item"))
				{
					foreach (AppData wData in commonData["user_data"]["consumable_item"].getArray)
					{
						int item_id = (int)wData["item_id"];
						MstItemData mstItemData = Cache.mst.GetItemData(item_id);
						if (mstItemData != null && mstItemData.itemType == AppDefine.ITEM_TYPE.MUSIC_RELEASE_ITEM)
						{
							havingItemId = mstItemData.itemId;
							break;
						}
					}
				}
				txtItemHaving.SetLabel(havingItemCount);

				sortFilterStruct.sortId = AppKvsManager.user.MusicShopListSortType;
				sortFilterStruct.groupIds = AppKvsManager.user.MusicShopGroupFilter;
				sortFilterStruct.groupComposition = AppKvsManager.user.MusicShopListFilterBit;
				sortFilterStruct.isOrder = AppKvsManager.user.MusicShopListSortOrder;

				IsAscOrder = sortFilterStruct.isOrder;
				MakeItemViewList();
				DispSortSetting();
				
				// The panel is marked prepared only after the response has been applied.
				ViewPreped();
			});
	}

	void MakeItemViewList()
	{
		if (itemDataViewList != null)
		{
			AppDebug.Log(sortFilterStruct.ToString(), "Develop");

			itemDataViewList.ResetData();

			List<MstShopMusicData> workItemDataList = new List<MstShopMusicData>();
			// Only unpurchased entries that pass the filter are listed; entries without release
			// music are logged.
			foreach (var wData in userData.purchasedItemData.Values)
			{
				if (!wData.isPurchased)
				{
					MstShopMusicData wkData = wData.mstShopMusic;
					if (wkData != null && wkData.releaseMusicDat == null)
                    {
						AppDebug.LogError("musicId:" + wkData.musicId, "Develop");
                    }
					if (wkData != null && SortFilterActionData.CheckMusicFilter(wkData.releaseMusicDat, sortFilterStruct))
					{
                        workItemDataList.Add(wkData);
					}
				}
			}

			{
				// For sort id 1, ascending puts the larger orderNo first: with orderNo 3 and 5,
				// the comparison gives -(3-5)=2, so 5 comes before 3. Otherwise the list runs in
				// increasing orderNo.
				if (sortFilterStruct.sortId == 1)
				{
					workItemDataList.Sort((MstShopMusicData x, MstShopMusicData y) =>
					{
						if (IsAscOrder)
						{
							return -(x.orderNo - y.orderNo);
						}
						else
						{
							return x.orderNo - y.orderNo;
						}
					});
				}
				else
				{
					// Other sort ids compare song names with a Japanese-culture, case-insensitive
					// comparer; the names are A to Z when the order is ascending.
					System.Globalization.CultureInfo ci = new System.Globalization.CultureInfo("ja-JP");
					StringComparer comp = StringComparer.Create(ci, true);
					workItemDataList.Sort((MstShopMusicData x, MstShopMusicData y) =>
					{
						if (IsAscOrder)
						{
							return comp.Compare(x.releaseMusicDat.musicName, y.releaseMusicDat.musicName);
						}
						else
						{
							return comp.Compare(y.releaseMusicDat.musicName, x.releaseMusicDat.musicName);
						}
					});
				}
			}
			
			// The empty message text is applied only when the text lookup returns something.
			bool isEmpty = workItemDataList.Count == 0;
			if (isEmpty && txtNoItem != null)
			{
				var str = AppTextData.GetText("Shop", 3001);
				if (!string.IsNullOrEmpty(str))
				{
					txtNoItem.SetLabel(str);
				}
			}
			gmoEmpty.SafeActive(isEmpty);

			const string prefabPath = "Prefabs/Shop/Pages/TsukiTunesMusicView";
			// One row per entry is made from the prefab through InitMusicItemDataView.
			itemDataViewList.InitData<MstShopMusicData>(workItemDataList, prefabPath, InitMusicItemDataView);

			(itemDataViewList.scrollRect.content as Transform).localPosition = basePosViewList;
		}
	}

	/// <summary>
	/// Passes latestDate and the play, info and buy callbacks, then shows whether this row's song
	/// is the one now playing.
	/// </summary>
	void InitMusicItemDataView(PrefabBehaviour prefabComponent, object data)
	{
		TsukiTunesMusicDataView component = prefabComponent as TsukiTunesMusicDataView;
		
		// データ設定
		component.SetData(data as MstShopMusicData, userData.latestDate, OnPushMusicPlay, OnPushMusicInfo, OnPushMusicBuy);
		component.DispMusicPlaying(bgmPlayer.playingMusic);
		component.ViewWillApper();
	}

	int playingShopMusicId = 0;

	/// <summary>
	/// Queues the release music of every unpurchased entry for download; returns without adding
	/// anything when the dictionary is null.
	/// </summary>
	protected override void AddPreloadResource(ref ResourceDownLoad downloader)
	{
		if (userData.purchasedItemData == null)
		{
			return;
		}

		foreach (var wData in userData.purchasedItemData.Values)
		{
			if (!wData.isPurchased)
			{
				MstShopMusicData wkData = wData.mstShopMusic;
				if (wkData != null && wkData.releaseMusicDat != null)
				{
					downloader.AddMusicData(wkData.releaseMusicDat);
				}
			}
		}
	}

	protected override void ViewActionWillApper()
	{
		if(bgmPlayer != null){
			bgmPlayer.InitSelectMusic();
		}

        if(charaVoiceView != null){
			charaVoiceView.PlayRandomVoice();
		}

		// Each appearance returns to the list state, with the main view moved in and the song info
		// moved out.
		displayingMusic = false;
		if(transitionerMain != null)
		{
			transitionerMain.SetMoveActive(null, true);
		}
		if(transitionerMusic != null)
		{
			transitionerMusic.SafeActive(true);
			transitionerMusic.SetMoveUnActive(null, true);
		}

		base.ViewActionWillApper();
	}

	void DispSortSetting()
	{
		txtSort.SetLabel(AppUtility.GetMusicSortString(sortFilterStruct.sortId));
	}

	void UpdateMusicItemPlaying()
	{
		// Only the active rows are refreshed, and each one compares itself with
		// bgmPlayer.playingMusic.
		List<PrefabBehaviour> activeObjs = itemDataViewList.GetActiveObjects();
		foreach (var item in activeObjs)
		{
			TsukiTunesMusicDataView component = item as TsukiTunesMusicDataView;
			if (component != null)
			{
				component.DispMusicPlaying(bgmPlayer.playingMusic);
			}
		}
	}

	/// <summary>
	/// Pressing the song that is already playing stops it; pressing any other song switches the
	/// preview to that song.
	/// </summary>
	void OnPushMusicPlay(MstShopMusicData shopMusic)
	{
		AppDebug.Log("OnPushMusicPlay:" + shopMusic.shopMusicId + ":" + playingShopMusicId, "Develop");

        if (shopMusic.shopMusicId == playingShopMusicId)
		{
			StopPlayingMusic();
		}
		else
		{
			PlayMusic(shopMusic);
		}
	}

	void PlayMusic(MstShopMusicData shopMusic)
	{
		if (shopMusic == null)
		{
			return;
		}
		playingShopMusicId = shopMusic.shopMusicId;
		if (bgmPlayer != null)
		{
			MstLiveMusicData musicData = shopMusic.releaseMusicDat;
			bgmPlayer.ChangeBGM(musicData);
		}
		UpdateMusicItemPlaying();
	}

	void StopPlayingMusic()
	{
		// Cleared at once, then the music fades over 0.5 seconds, stops, and the panel's own BGM
		// resumes.
		playingShopMusicId = 0;
		if (bgmPlayer != null)
		{
			bgmPlayer.FadeOutMusic(0.5f, () =>
			{
				bgmPlayer.StopMusic();
				// 再生終了後はBGMを戻す
				AppAudioManager.Instance.PlayBgm(bgmId, null, Cache.CACHE_TYPE.SCENE);
			});
		}
		UpdateMusicItemPlaying();
	}

	void OnPushMusicInfo(MstShopMusicData shopMusic)
	{
		AppDebug.Log("OnPushMusicInfo", "Develop");

		MstLiveMusicData musicData = shopMusic.releaseMusicDat;
		musicImage.LoadImageName(musicData.jacketImageResource);

		txtMusicTitle.SetLabel(musicData.musicName);
		string singerInfo = AppTextData.GetText("Live", 1021, musicData.singerName);
		string staffInfo_lyricist = string.Empty;
		string staffInfo_composer = string.Empty;
		// When lyricist and composer match, a single combined line is shown and the composer line
		// stays empty; otherwise the lyricist line comes first and the composer line second.
		if (musicData.lyricistName == musicData.composerName)
		{
			staffInfo_lyricist = AppTextData.GetText("Live", 1024, musicData.composerName);
		}
		else
		{
			staffInfo_composer = AppTextData.GetText("Live", 1023, musicData.composerName);
			staffInfo_lyricist = AppTextData.GetText("Live", 1022, musicData.lyricistName);
		}
		string staffInfo = string.Format("{0}\n{1}",staffInfo_lyricist,staffInfo_composer);

		txtMusicInfo.SetLabel(string.Format("{0}\n<size=25>{1}</size>", singerInfo,staffInfo));

		// Makes OnBack close the info view instead of leaving the panel.
		displayingMusic = true;
		if(transitionerMain != null)
		{
			transitionerMain.SetMoveUnActive(null, false);
		}
		if(transitionerMusic != null)
		{
			transitionerMusic.SetMoveActive(null, false);
		}
	}

	public override void OnBack()
	{
		if (displayingMusic)
		{
			displayingMusic = false;
			if(transitionerMain != null)
			{
				transitionerMain.SetMoveActive(null, false);
			}
			if(transitionerMusic != null)
			{
				transitionerMusic.SetMoveUnActive(null, false);
			}
		}
		else
		{
			// With no info view open, a bool argument sends the page back to SHOP_TOP. A string
			// argument then opens that page, unless isProcess is set or a modal is open; without
			// one, the base back handler runs.
			string nextPage = GetArgument<string>();
			if(GetArgument(typeof(bool).Name) != null)
			{
				PageManager.Back("SHOP_TOP",true,(bool)GetArgument(typeof(bool).Name));
			}

			/* 新方式 */
			if (!string.IsNullOrEmpty(nextPage))
			{
				// モーダルが開いていたら画面遷移させない
				if (isProcess)
				{
					return;
				}
				if(ContentsBehaviour<ModalMonoManager>.Instance.currentModalCtrl.Count <= 0)
				{
					PageManager.NewOpen(nextPage, backFadeTransition);
				}
			}
			else
			{
				base.OnBack();
			}
		}
	}

	/// <summary>
	/// With 2 items held and a cost of 3, only the shortage message opens. Otherwise the song plays
	/// if it was not playing, and the buy modal opens. Confirming the modal posts the purchase; its
	/// last callback is StopPlayingMusic.
	/// </summary>
	void OnPushMusicBuy(MstShopMusicData shopMusic)
	{
		// 所持数チェック
		if (havingItemCount < shopMusic.costItemNum)
		{
			// 所持数足りない
			ModalMonoManager.OpenMessageModal(string.Empty, string.Format("{0}が不足しています。", shopMusic.costItem.itemName), BTN_TYPE.DONE, null, null, TextAnchor.MiddleCenter);
		}
		else
		{
			// 選曲がされていない場合は曲を再生させておく
			if (playingShopMusicId != shopMusic.shopMusicId)
			{
				PlayMusic(shopMusic);
			}

			ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Shop/TsukiTunesBuyModal"), true, (ModalController modal) =>
			{
				TsukiTunesBuyModalController ctrl = modal as TsukiTunesBuyModalController;
				if (null != ctrl)
				{
					ctrl.SetData(shopMusic, shopMusic.costItem, havingItemCount,
						(MstShopMusicData _onselect) =>
						{
							IDictionary<object, object> req = new Dictionary<object, object>()
							{
								{"shop_music_id",shopMusic.shopMusicId}
							};

							buyingShopMusicData = shopMusic;
							RequestApiAccess("shop/music/buy", req, SuccessedBuyApi);
						}, StopPlayingMusic);
				}
			});
		}
	}

	/// <summary>
	/// The new order is stored in the KVS and the list is rebuilt at once.
	/// </summary>
	public void OnAscOrderButton()
	{
		IsAscOrder = !IsAscOrder;
		AppKvsManager.user.MusicShopListSortOrder = IsAscOrder;
		sortFilterStruct.isOrder = IsAscOrder;
		MakeItemViewList();
	}

	/// <summary>
	/// The modal is seeded from the saved sort, group and composition values, and it reports the
	/// result through FilterUpdate.
	/// </summary>
	void CreateSortFilterModal()
	{
		int sortId = 0;
		List<int> groupList = null;
		int groupCompos = 0;
		sortId = AppKvsManager.user.MusicShopListSortType;
		groupList = AppKvsManager.user.MusicShopGroupFilter;
		groupCompos = AppKvsManager.user.MusicShopListFilterBit;
		ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Common/MusicShopSortFilterModal"), true, (ModalController ctrl) =>
		{
			MusicSortFilterModalController component = ctrl as MusicSortFilterModalController;
			if (null != component)
			{
				AppDefine.SortFilter.Music _sfs = new AppDefine.SortFilter.Music();
				_sfs.sortId = sortId;
				_sfs.groupIds = groupList;
				_sfs.groupComposition = groupCompos;
				AppDebug.Log(_sfs.ToString(), "Develop");
				component.SetData(_sfs, FilterUpdate, false);
			}
		});
	}

	void FilterUpdate(AppDefine.SortFilter.Music workSortFilterStruct)
	{
		AppDebug.Log(workSortFilterStruct.ToString(), "Develop");
		// Settings that have not changed are neither saved nor rebuilt.
		if (sortFilterStruct.EqualParam(workSortFilterStruct))
		{
			return;
		}

		sortFilterStruct = workSortFilterStruct;
		AppKvsManager.user.MusicShopListSortType = sortFilterStruct.sortId;
		AppKvsManager.user.MusicShopGroupFilter = sortFilterStruct.groupIds;
		AppKvsManager.user.MusicShopListFilterBit = sortFilterStruct.groupComposition;
		AppKvsManager.user.SaveKvs();
		DispSortSetting();

		MakeItemViewList();
	}

	[SerializeField] private Text txtNoItem;

	/// <summary>
	/// Collects the newly released songs that exist in the master data and groups the new lives by
	/// musicId, then starts the result modal chain at index 0.
	/// </summary>
	void SuccessedBuyApi(ServerAccess access, AppData appData)
	{
		if (buyingShopMusicData != null)
        {
			userData.BuyedItem(buyingShopMusicData.shopMusicId);
			buyingShopMusicData = null;
        }

		releasedMusicList.Clear();
		if(appData["action"].ContainsKey("new_music_ids")){
			foreach (AppData wData in appData["action"]["new_music_ids"].getArray)
			{
				int new_music_id = (int)wData;
				var wkMusicData = Cache.mst.GetLiveMusicData(new_music_id);
				if (wkMusicData != null)
				{
					releasedMusicList.Add(wkMusicData);
				}
			}
		}

		releasedLiveDict.Clear();
		if (appData["action"].ContainsKey("new_live_ids"))
		{
			foreach (AppData wData in appData["action"]["new_live_ids"].getArray)
			{
				int new_live_id = (int)wData;
				MstLiveData mstLiveData = Cache.mst.GetLiveData(new_live_id);
				if (mstLiveData != null)
				{
					if (!releasedLiveDict.ContainsKey(mstLiveData.musicId))
					{
						releasedLiveDict.Add(mstLiveData.musicId, new List<MstLiveData>());
					}
					releasedLiveDict[mstLiveData.musicId].Add(mstLiveData);
				}
			}
		}

		nowIdx = 0;
		ShowReleasedDialog();
	}

	void ShowReleasedDialog()
    {
		if(nowIdx < releasedMusicList.Count){
			// The index is copied before the increment because the modal callback runs later. Each
			// result modal gets this method as its next callback, so with two songs the modals for
			// 0 and 1 appear in turn and the third call ends the chain.
			int openIdx = nowIdx;
			nowIdx++;
			ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Shop/TsukiTunesResultModal"), true, (ModalController modal) =>
			{
				TsukiTunesResultModalController ctrl = modal as TsukiTunesResultModalController;
				if (null != ctrl)
				{
					ctrl.SetData(releasedMusicList[openIdx], OnSelectMoveToLive, ShowReleasedDialog);
				}
			});
		}
		else
		{
			// 購入後は再生も停止しておく
			StopPlayingMusic();
			// After the last modal, the item count is refreshed and the rebuilt list no longer
			// includes the purchased entry.
			txtItemHaving.SetLabel(havingItemCount);

			MakeItemViewList();
		}
	}

	void OnSelectMoveToLive(MstLiveMusicData music)
	{
		// Opens live music select with the first live released for the song, or with null when
		// that song has none.
		MstLiveData tmpData = null;
		if (releasedLiveDict.ContainsKey(music.musicId) && releasedLiveDict[music.musicId].Count > 0)
		{
			tmpData = releasedLiveDict[music.musicId][0];
		}

		PageManager.Open("LIVE_MUSIC_SELECT", true, tmpData);
	}
}

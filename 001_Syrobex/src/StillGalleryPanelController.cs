/*
 * Builds the still gallery. StillDisplayData wraps one master still with NEW and displayable
 * flags, and the controller groups those by work, shows one logo button per regular work and pages
 * each work's stills into StillListView rows. Preparation takes the dictionary passed from the
 * gallery top and derives every still's flags from it; instantiation creates the logo buttons and
 * appearing selects the first. Opening a NEW still records its main story id, and on leaving those
 * ids are sent to gallery/still/read before the base disappear step runs, whether the request
 * succeeds, gives up or errors.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;


/// <summary>
/// スチル表示等に必要なデータを持ちまわるクラス
/// </summary>
public class StillDisplayData
{
	/// <summary>
	/// New wrappers start not NEW and displayable; MakeStillDataList sets both flags afterwards.
	/// </summary>
	public StillDisplayData(MstMainStoryStillData data){
		this.stillData = data;
		this.isNew = false;
		this.isDisplayable = true;
	}
	public MstMainStoryStillData stillData {get; private set;}
	/// <summary>
	/// Both ids read through to the wrapped master record, so it must not be null.
	/// </summary>
	public int stillId {get { return stillData.stillId; }}
	public int mainStoryId {get{ return stillData.mainStoryId; }}
	public bool isNew;
	public bool isDisplayable;
}


/// <summary>
/// スチルギャラリーのパネルのコントローラ。
/// </summary>
public class StillGalleryPanelController : PanelController {

	[SerializeField]
	private Animator mAnimator;

	/// <summary>
	/// Logo of the selected work, used to clear its NEW icon once none of its stills are NEW.
	/// </summary>
	private WorkLogoView currentWorkLogoView = null;
	private List<WorkLogoView> makedLogoList = new List<WorkLogoView>();
	/// <summary>
	/// Work ids with at least one NEW still; CreateLogoList reads it to set the NEW icons.
	/// </summary>
	private List<int> newWorkList = new List<int>();
	/// <summary>
	/// Main story ids of NEW stills opened during this visit, sent as read on leaving and cleared
	/// on each preparation.
	/// </summary>
	private List<int> readMainStoryiIds = new List<int>();
	/// <summary>
	/// Display data per work id, in master iteration order.
	/// </summary>
	private Dictionary<int, List<StillDisplayData>> stillDataList = new Dictionary<int, List<StillDisplayData>>();
	/// <summary>
	/// int.MinValue means nothing selected, so the first selection never matches the early return
	/// in OnSelectedWorkData.
	/// </summary>
	private int selectedWorkId = int.MinValue;
	private IDictionary<int, StillApiData> stillApiDataDic;

	[SerializeField]
	private Transform trLogoButtonRoot;
	[SerializeField]
	private SpeedGrid logoButtonGrid;
	[SerializeField]
	private GameImageView detailImageView;
	[SerializeField]
	private ButtonComponent detailBackButton;
	[SerializeField]
	private DataViewListScrollComponent stillListSC;
	[SerializeField]
	private CenterOnChild stillListCenterOn;
	/// <summary>
	/// Stills per StillListView page.
	/// </summary>
	[SerializeField]
	private int onePageStillCount = 8;
	[SerializeField]
	private GameObject gmoNoData = null;

	//-------------------------------------------------------------------------
	void Awake()
	{
		//スチルギャラリー詳細から戻る用ボタン
		this.detailBackButton.SetBtnInit(OnPushedDetailBack);
	}
	
	//-------------------------------------------------------------------------
	protected override void ViewActionPrep()
	{
		readMainStoryiIds.Clear();
		//表示に使用するスチル情報を取り出しておく
		stillApiDataDic = GetArgument<Dictionary<int, StillApiData>>();
		// If the argument is null, every still is built as neither NEW nor displayable.
		MakeStillDataList();
		// Reset so the first selection after reopening the panel is not skipped as a repeat.
		selectedWorkId = int.MinValue;

		this.ViewPreped();
	}
	
	//-------------------------------------------------------------------------
	protected override void ViewActionInstantiate()
	{
		CreateLogoList();

		this.ViewInstantiated();
	}

	//-------------------------------------------------------------------------
	protected override void AddPreloadResource(ref ResourceDownLoad preDownloader) {
        // Only stills whose main story id has an entry from gallery/top get their list and detail
        // images preloaded; every work logo is preloaded.
        foreach(var dat in Cache.mst.stillData.Values){
            foreach(var data in dat){
                if(stillApiDataDic != null && stillApiDataDic.ContainsKey(data.mainStoryId)){
					preDownloader.AddImage(data.stillListImageName);
					preDownloader.AddImage(data.stillDetailImageName);
                }
            }
        }
		foreach(var work in Cache.mst.MainStoryWorkData.Values){
			preDownloader.AddImage(work.logoResource);
		}
	}

	/// <summary>
	/// GalleryPanelControllerで取得したスチル情報からスチルリストを作成する
	/// </summary>
	private void MakeStillDataList()
	{
		// Both collections are rebuilt from scratch, so this can run again after the read request
		// without duplicating entries.
		stillDataList.Clear();
		newWorkList.Clear();
		MstMainStoryWorkData work = null;
		MstMainStoryChapterData chapter = null;

		foreach (var stills in Cache.mst.stillData.Values)
		{
			foreach(var stillData in stills)
			{
				//作品IDの取得
				var chapterId = (stillData.mainStoryData != null)? stillData.mainStoryData.chapterId: 0;
				// Chapter and work lookups are reused across iterations and redone only when the
				// id changes; a still without main story data uses chapter id 0, and a still whose
				// chapter or work is missing is skipped.
				if(chapter == null) {	chapter = Cache.mst.GetMainStoryChapterData(chapterId); }
				else if (chapter.chapterId != chapterId) { chapter = Cache.mst.GetMainStoryChapterData(chapterId); }
				if( chapter == null ) { continue; }

				if (work == null) { work = Cache.mst.MainStoryWorkData[chapter.workId]; }
				else if (work.id != chapter.workId) { work = Cache.mst.MainStoryWorkData[chapter.workId]; }
				if (work == null) { continue; }


				//表示情報の作成
				var stillDisData = new StillDisplayData(stillData);
				
				//Gallery/topで取得したスチル情報の取得
				if (stillApiDataDic != null && stillApiDataDic.ContainsKey(stillData.mainStoryId)) {
					// For example, an entry with stillReadFlg false makes the still NEW, while a
					// still whose main story has no entry is shown locked and never NEW.
					stillDisData.isNew = !stillApiDataDic[stillData.mainStoryId].stillReadFlg;
					stillDisData.isDisplayable = true;
				} else {
					stillDisData.isNew = false;
					stillDisData.isDisplayable = false;
				}

				
				//作品にスチルNEWバッジを適応するため作品毎にNEWのKeyを持っておく
				if (stillDisData.isNew && newWorkList.Contains(work.id) == false) { newWorkList.Add(work.id); }
				//スチル表示情報を作品毎のリストに格納しておく
				if( stillDataList.ContainsKey(work.id) == false ) { stillDataList.Add(work.id, new List<StillDisplayData>()); }
				stillDataList[work.id].Add(stillDisData);
			}
		}
	}

	//-------------------------------------------------------------------------
	/// <summary>
	/// 作品ボタンの生成を行う
	/// </summary>
	private void CreateLogoList()
	{
		//作った作品ボタンを消去する
		foreach( var button in this.makedLogoList) { Destroy( button.gameObject ); }
		// Earlier buttons are destroyed first so running this again does not duplicate logos.
		makedLogoList.Clear();

		foreach (MstMainStoryWorkData work in Cache.mst.MainStoryWorkData.Values)
		{
			PrefabBehaviour.Load<WorkLogoView>(
				"Prefabs/Common/Parts/WorkLogoButton",
				trLogoButtonRoot,
				_view => {
					// Event and special works get a loaded view that is destroyed at once and never
					// added to the list, so they cannot be selected.
					if (!work.isEvent && !work.isSpecial) {
						// The NEW icon is read from newWorkList, so MakeStillDataList must run
						// before this callback.
						_view.ViewWillApper ();
						_view.InitWorkLogo (work, this.OnSelectedWorkData);
						makedLogoList.Add (_view);

						if (newWorkList.Contains (work.id)) {
							_view.SetNewIcon (true);
						}

						if (this.logoButtonGrid != null) {
							// Asks the grid to lay out again after each added button.
							this.logoButtonGrid.reposition = true;
						}
					} else {
						Destroy (_view.gameObject);
					}
				},
				Cache.CACHE_TYPE.PANEL,
				null
				);
		}
	}

	//-------------------------------------------------------------------------
	protected override void ViewActionWillApper()
	{
		//作品が１つ以上あれば１番目の画像作品を表示する
		if (makedLogoList.Count > 0) {
			// Acts as a tap on the first logo so a work's stills are already shown when the panel
			// appears.
			makedLogoList [0].OnPushButton ();
		}
		base.ViewActionWillApper();
	}

	//-------------------------------------------------------------------
	/// <summary> 次パネル表示前に実行 </summary>
	protected override void ViewActionWillDisappear() {
		//既読登録するものがなければ終了
		if(readMainStoryiIds.Count <= 0) {
			base.ViewActionWillDisappear();
		} else {
			// The ids go as a list under main_story_ids; the base disappear step waits for one of
			// the three callbacks.
			IDictionary<object,object> requestDatas = new Dictionary<object,object>();
			requestDatas.Add("main_story_ids",readMainStoryiIds);
			base.RequestApiAccess(
				"gallery/still/read",
				requestDatas,
				SuccessedGalleryStillRead,
				GiveUpedGalleryStillRead,
				ErrorGalleryStillRead
			); 
		}
	}

	//-------------------------------------------------------------------------
	private void CreateStillList(MstMainStoryWorkData workData) {
		// A work with no stills hides the scroll view and shows the no-data object instead.
		if(stillDataList.ContainsKey(workData.id) == false || stillDataList[workData.id].Count == 0){
			AppDebug.Log("データがありません");
			stillListSC.scrollRect.gameObject.SetActive(false);
			gmoNoData.SafeActive(true);
		}else{
			stillListSC.scrollRect.gameObject.SetActive(true);
			gmoNoData.SafeActive(false);
			//GalleryControllerの取得情報から、スチル取得済のOnかNOを利用し
			//リストデータからの表示データの作成を行う
			//それ用のデータ作成
			List<List<StillDisplayData>> listList = new List<List<StillDisplayData>>();
			listList.Add(new List<StillDisplayData>());
			foreach(var stillData in stillDataList[workData.id]){
				//作成したリストに対しスチルデータを格納する
				var lastIndex = listList.Count-1;
				// With onePageStillCount 8, 19 stills split into pages of 8, 8 and 3.
				if( listList[lastIndex].Count < onePageStillCount ) {
					listList[lastIndex].Add(stillData);
				} else {
					listList.Add(new List<StillDisplayData>());
					listList[listList.Count-1].Add(stillData);
				}
			}

			// The scroll is centered back on the first page before the new pages load.
			stillListCenterOn.CenterOn(0, true);

			//作成したデータリストを、整列で並ぶ場所に追加する
			stillListSC.InitData<List<StillDisplayData>>(
				listList,
				"Prefabs/Other/Parts/StillListView",
				InitStillDataView
			);

		}
	}

	//-------------------------------------------------------------------------
	/// <summary>
	/// 画面生成する際に使用するコールバック
	/// </summary>
	private void InitStillDataView(PrefabBehaviour prefab, object data) {
		// Each page is one StillListView filled from its list of up to onePageStillCount stills.
		var stillDataList = data as List<StillDisplayData>;
		var view = prefab as StillListView;
		view.ViewWillApper ();
		view.InitDataView(stillDataList, OnSelectStillOne);
	}

	//-------------------------------------------------------------------------
	/// <summary>
	/// 作品ボタンを押下した際のコールバック
	/// </summary>
	private void OnSelectedWorkData (MstMainStoryWorkData workData, WorkLogoView logoView) 
	{
		// Tapping the already selected work does nothing, so its list is not rebuilt.
		if (selectedWorkId == workData.id) { return; }
		selectedWorkId = workData.id;

		currentWorkLogoView = logoView;
		// Every logo is set inactive and then the tapped one active, marking the selection.
		foreach( var button in makedLogoList ) {
			button.SetButtonActive(false);
		}
		logoView.SetButtonActive(true);
		CreateStillList (workData);
	}
	//-------------------------------------------------------------------------
	/// <summary>
	/// スチルボタン押下でスチルをタップした場合のコールバック
	/// </summary>
	private void OnSelectStillOne(StillImageDataView stillView){
			
			var stillDisData = stillView.mStillData;

		// Loads the full image and switches the animator to its Detail state.
		detailImageView.LoadImageName (stillDisData.stillData.stillDetailImageName);
		this.mAnimator.SetBool ("Detail", true);

		//スチルデータの既読処理
		//newだった場合の処理
		if(stillDisData.isNew == true) {
			// Each main story id is recorded once, however many of its stills are opened.
			if(readMainStoryiIds.Contains(stillDisData.mainStoryId) == false){
				readMainStoryiIds.Add(stillDisData.mainStoryId);
			}
		}

		//NEW消失処理
		stillDataList [this.selectedWorkId].Where (n => n.stillData.stillId == stillDisData.stillData.stillId).FirstOrDefault ().isNew = false;
		// NEW is cleared both in the work's list, matched by still id, and on the tapped view's
		// badge.
		stillView.SetNewBadge (false);

		// Once the selected work has no NEW stills left, its logo loses the NEW icon.
		if(stillDataList [this.selectedWorkId].Where (n => n.isNew == true).Count () == 0) {
			currentWorkLogoView.SetNewIcon(false);
		}

		//スチルを表示しているときはヘッダーを隠す
		var scene = AppSceneManager.CurrentScene<AppScene>();
		// The header and its back button stay hidden until OnPushedDetailBack shows them again.
		scene.headerCtrl.ActivateHeader(false);
		scene.headerCtrl.ActivateBackButton(false);
	}
	//-------------------------------------------------------------------------
	/// <summary>
	///スチル詳細画面から戻るボタンを押したときのコールバック
	/// </summary>
	private void OnPushedDetailBack() {
		this.mAnimator.SetBool ("Detail",false);
		//スチルの表示を終了した場合はヘッダーを表示する
		var scene = AppSceneManager.CurrentScene<AppScene>();
		scene.headerCtrl.ActivateHeader(true);
		scene.headerCtrl.ActivateBackButton(true);
	}



	//-------------------------------------------------------------------------
	/// <summary>
	/// スチルの既読にするAPIが成功した際のコールバック
	/// </summary>
	private void SuccessedGalleryStillRead(ServerAccess access,AppData appData) {
		//スチルの既読ステータスを更新したので、データを再抽出
		MakeStillDataList();
		// Continues the disappear step once the list has been rebuilt.
		base.ViewActionWillDisappear();
	}


	//-------------------------------------------------------------------------
	/// <summary>
	/// 何らかの処理で実行完了できなくなった場合
	/// </summary>
	private void GiveUpedGalleryStillRead(Access access) {
		//スチルを既読にする処理に失敗してもとくに何も必要がないため
		//消える為の処理に移行する
		base.ViewActionWillDisappear();
	}
	//-------------------------------------------------------------------------
	/// <summary>
	/// スチルを既読にする処理が失敗した場合
	/// </summary>
	private void ErrorGalleryStillRead(ServerAccess access,AppData appData) {
		//Errorの返りが正常動作した場合は必ず発生しうるので
		//このまま続ける対応を行う
		base.ViewActionWillDisappear();
	}
}

/*
 * Lists the episodes of one chapter. Tapping a released episode plays it, and tapping a locked one
 * opens a modal about releasing it. ViewActionPrep reads the work, chapter and drama data passed
 * from the chapter panel, builds the episode rows and, for event works, sets the event background
 * and key item count. While a story plays, isPlayAdv blocks Update and further taps; FinishDL
 * hides the panel after the download and EndADV restores it and refreshes dramaApiData from the
 * result. After a newly released episode, EndADV goes back to the chapter list or opens the drama
 * top when nothing further is released in the chapter.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;


/// <summary>
/// ドラマのエピソードリストパネル
/// </summary>
public class DramaEpisodePanelController :  DramaCommonPanelController {

	protected override string dataViewPrefabPath { get { return "Prefabs/Drama/Parts/DramaEpisodeView"; } }

	/// <summary>
	/// 非表示にするオブジェクト.
	/// </summary>
	[SerializeField,DisplayName("非表示にするオブジェクト")]
	private GameObject gmoDisplayGroup;

	/// <summary>
	/// 〇〇章
	/// </summary>
	[SerializeField, DisplayName("〇〇章")]
	private Text chapterNo;

	/// <summary>
	/// 章タイトル
	/// </summary>
	[SerializeField, DisplayName("章タイトル")]
	private Text chapterTitle;

	/// <summary>
	/// 章タイトルラベル
	/// </summary>
	[SerializeField, DisplayName("章タイトルラベル")]
	private GameObject gmoChapterTitle;

	/// <summary>
	/// [親]アイテム情報
	/// </summary>
	[SerializeField, DisplayName("アイテム情報[親]")]
	private GameObject itemInfoRoot;

	/// <summary>
	/// アイテム情報表示
	/// </summary>
	[SerializeField, DisplayName("アイテム情報表示")]
	private PriceDataView priceDataView;


	public MstMainStoryWorkData workData = null;
	public MstMainStoryChapterData chapterData = null;
	/// <summary>
	/// 再生中のADVのデータ.
	/// </summary>
	public MstMainStoryData episodeData = null;
	
	/// <summary>
	/// 再生中のADVのフラグ.
	/// </summary>
	private bool isPlayAdv;
	/// <summary>
	/// これから再生しようとしているドラマのフラグ
	/// （再生が終了したときに、まだあるかどうかのチェックをかけたいため)
	/// </summary>
	private bool isPlayingNewStory;

	/// <summary>
	/// ADVを再生するクラス.
	/// </summary>
	private ADVStoryPlayer advPlayer = new ADVStoryPlayer();
	
	#region lifecycle 
	protected override void Update() {
		
		// Base per-frame processing is skipped while the story plays.
		if(isPlayAdv){
			return;
		}
		
		base.Update();
	}
	
	#endregion lifecycle 
	
	protected override void ViewActionPrep () {
		// Arguments are read on every prep. workData must be set, because isEvent is read below.
		workData = GetArgument<MstMainStoryWorkData>();
		chapterData = GetArgument<MstMainStoryChapterData>();
		//ドラマのデータを取得する
		if(GetArgument<DramaApiData>() != null){
			dramaApiData = GetArgument<DramaApiData>();
		}

		if(chapterData != null) {
			CreateEpisodeViewList( chapterData );
			// The chapter number is hidden for event works and for chapters flagged
			// isNotDispChapter. The title label shows only for a non-empty title.
			chapterNo.SetLabel( chapterData.chapterNo );
			
			if( workData.isEvent ) {
				chapterNo.SafeActive( false );
			}
			else if( chapterData.isNotDispChapter ) {
				chapterNo.SafeActive( false );
			}
			chapterTitle.SetLabel( chapterData.title );
			gmoChapterTitle.SafeActive(!string.IsNullOrEmpty( chapterData.title ));
		}

		//背景設定
		if( workData != null && workData.isEvent && null != currentPage ) {
			SetEventImage( workData );
		}
		
		// Key item info is shown only for event works, which also get the event panel title and
		// the key count.
		SafeActiveDramaReleaseKeyInfoRoot( workData.isEvent );
		if( workData.isEvent ) {
			PanelTitle = "イベントドラマ";
			UpdateEventDramaReleseKeyInfo();
		}

		base.ViewActionPrep();
	}

	protected override void AddPreloadResource (ref ResourceDownLoad downloader)
	{
		// Compares against chapterData.chapterId, so it relies on the chapter set in
		// ViewActionPrep.
		foreach(ReleasedMainStoryData dramaData in dramaApiData.releasedDramaDic.Values){
			if(dramaData.mainStoryData.chapterData.chapterId == chapterData.chapterId){
				downloader.AddImage( dramaData.mainStoryData.iconResource, false );
			}
		}
	}

	protected override void ViewActionWillApper(){
		//もしキャラグループ詳細が最前面になっていたらこちらが最前面にする
		if( null != currentPage ) {
			currentPage.MoveGroupDetailViewFront();
		}
		base.ViewActionWillApper();
	}

	protected override void ViewActionWillDisappear(){
		//章の背景に戻す
		if (workData.isEvent && null != currentPage) {
			currentPage.dramaBgView.showTeamImage(false);
			currentPage.dramaBgView.PlayBgFadeIn (delegate() { 

				currentPage.SetWorkBackGround (workData);
				currentPage.dramaBgView.PlayBgFadeOut(delegate() { 
					currentPage.dramaBgView.showTeamImage(true);
				});
			} );
		}
		base.ViewActionWillDisappear();
	}


	protected override void InitDataView( PrefabBehaviour prefabComponent, object data ) {
		DramaEpisodeView episoderView = prefabComponent as DramaEpisodeView;
		// Taps on each row come back to EpisodeViewTapped.
		ReleasedMainStoryData dataType = data as ReleasedMainStoryData;
		episoderView.InitView( dataType, EpisodeViewTapped );
		episoderView.ViewWillApper();		
	}


	/// <summary>
	/// 話の出力
	/// </summary>
	/// <param name="data">Data.</param>
	private void CreateEpisodeViewList(MstMainStoryChapterData data){
		
		List<ReleasedMainStoryData> list = GetEpisodeList( data );

		MakeDataViewList<ReleasedMainStoryData>( list );
	}

	public List<ReleasedMainStoryData> GetEpisodeList( MstMainStoryChapterData data ) {

		IDictionary<int, ReleasedMainStoryData> dic = dramaApiData.releasedDramaDic;

		List<ReleasedMainStoryData> list = new List<ReleasedMainStoryData>();
		//分割するリストを取得
		foreach( KeyValuePair<int, ReleasedMainStoryData> pair in dic ){
			
			// No sort is applied, so the rows follow releasedDramaDic enumeration order.
			if(pair.Value.chapterId == data.chapterId){
				list.Add( pair.Value );
			}
		}

		return list;
	}

	// 話数選択
	private void EpisodeViewTapped( DramaEpisodeView view ) {

		// Taps are ignored when there is no episode, while a story plays, or while any modal
		// exists.
		if( null == view || view.episodeData == null ) return;
		if(isPlayAdv){
			return;
		}

		if(ModalMonoManager.IsExist) {
			return;
		}

		episodeData = view.episodeData;

		// For locked episodes the work type picks the modal. Event works get the key item release
		// modal, with OnSuccessEventDramaRelease as callback. Special works get the mission modal
		// when master release missions exist, and otherwise the condition modal, but only if a
		// live or story condition exists. All other works always get the condition modal.
		if( !view.isRelease ) {
			if( workData.isEvent ) {
				ModalMonoManager.Open( "Prefabs/Modal/Drama/DramaEventStoryReleaseModal", true, modal => {
					var ctrl = (DramaEventStoryReleaseModalController)modal;
					ctrl.SetData( episodeData.releaseKeyFrom, episodeData, dramaApiData, view, OnSuccessEventDramaRelease );
				});
			}
			else if( workData.isSpecial ) {
				//リリースミッション取得
				List<MstMainStoryReleaseMissionData> missionData = Cache.mst.GetStoryReleaseMission( episodeData.mainStoryId );
				if( missionData != null && missionData.Count > 0 ) {
					OpenSpecialDramaMissionModal( episodeData );
				}
				else {
					if( !view.releasedData.hasLiveCondition && !view.releasedData.hasStoryCondition ) return;	//リリース条件が何もない場合はリリース条件モーダルは開かない
					ModalMonoManager.Open( new DisplayOption( "Prefabs/Modal/Drama/DramaConditionModal" ), true, delegate( ModalController modal ) {
						var ctrl = modal as DramaConditionModalController;
						if( null != ctrl ) {
							ctrl.SetData( view.releasedData, dramaApiData );
						}
					});
				}
			}
			else {
				ModalMonoManager.Open( new DisplayOption( "Prefabs/Modal/Drama/DramaConditionModal" ), true, delegate( ModalController modal ) {
					var ctrl = modal as DramaConditionModalController;
					if( null != ctrl ) {
						ctrl.SetData( view.releasedData, dramaApiData );
					}
				});
			}
		}
		else {
			// isNew is saved before playing so EndADV can decide whether to move on, and the key
			// info is hidden during playback. The inline delegate also clears isPlayAdv and shows
			// the key info again.
			isPlayingNewStory = (view.releasedData != null)? view.releasedData.isNew : false;
			isPlayAdv = true;
			SafeActiveDramaReleaseKeyInfoRoot( false );
			advPlayer.PlayMainStory( episodeData,  AppDefine.TITLE_TYPE.NORMAL, FinishDL, EndADV,delegate(){ isPlayAdv = false; SafeActiveDramaReleaseKeyInfoRoot( true ); },true,false );
		}
	}

	private void OnSuccessEventDramaRelease( DramaEpisodeView view ) {
		ModalMonoManager.Open( "Prefabs/Modal/Drama/DramaReleaseCompleteModal", true, modal => {
			var ctrl = (DramaReleaseCompleteModalController)modal;
			// Once the complete modal is done, the row and key count are refreshed only if the
			// episode now appears in releasedDramaDic.
			ctrl.SetData( episodeData, chapterData, true, () => {
				if( dramaApiData.releasedDramaDic.ContainsKey( episodeData.mainStoryId) ) {
					ReleasedMainStoryData data = dramaApiData.releasedDramaDic[episodeData.mainStoryId];
					view.UpdateEpisodeInfo( data );
					view.ViewUpdate();
					UpdateEventDramaReleseKeyInfo();
				}
			});
		} );
	}

	private void OpenSpecialDramaMissionModal( MstMainStoryData episodeData ) {
		IDictionary<object,object> request = new Dictionary<object,object>(){
			{ "main_story_id", episodeData.mainStoryId}
		};

		// Server missions are keyed by missionNo. A repeated number overwrites the earlier entry,
		// so the last one in the list is kept.
		RequestApiAccess( "story/mission", request, ( _success, _data ) => {
			Dictionary<int, SpDramaReleaseMissionData> releaseMissionDic = new Dictionary<int, SpDramaReleaseMissionData>();
			if( _data["action"].ContainsKey("release_mission_list") ) {
				foreach( AppData data in _data["action"]["release_mission_list"] ) {
					SpDramaReleaseMissionData releaseMission = new SpDramaReleaseMissionData( data );
					if( releaseMissionDic.ContainsKey( releaseMission.missionNo ) ) {
						releaseMissionDic[releaseMission.missionNo] = releaseMission;
					}
					else {
						releaseMissionDic.Add( releaseMission.missionNo, releaseMission );
					}
				}
			}
			
			// The modal gets the master mission list and the server progress map. The map is empty
			// when the response has no release_mission_list.
			ModalMonoManager.Open( new DisplayOption( "Prefabs/Modal/Drama/DramaReleaseMissionModal" ), true, delegate( ModalController modal ) {
				var ctrl = modal as DramaReleaseMissionModalController;
				if( null != ctrl ) {
					ctrl.SetData( episodeData.mainStoryId, Cache.mst.GetStoryReleaseMission( episodeData.mainStoryId), releaseMissionDic, false );
				}
			});
		});
	}


	/// <summary>
	/// 前に戻る
	/// </summary>
	public override void OnBack(){
		
		// Back is ignored while any modal is open.
		if( ModalMonoManager.Instance.currentModalCtrl.Count > 0 ) {return;}

		Syrobex.PageManager.Back();
	}




	/// <summary>
	/// ダウンロード完了直後に実行したい動作を記載
	/// </summary>
	private void FinishDL(){
		//各種オブジェクトを非表示に設定
		gmoDisplayGroup.SetActive(false);

		// Removes the background and header while the story plays; EndADV brings both back.
		if( null != currentPage ) {
			//背景画像の削除
			currentPage.DestroyBg();
			//上部の章名とキャラ名を非表示に設定
			currentPage.ActiveGroupDetailView(false);
		}
	}

	/// <summary>
	/// エピード終了直後に実行したい動作
	/// </summary>
	private void EndADV(AppData resultData){
		//ADVの画面に戻すためオブジェクトを再表示
		AppData actionData = resultData["action"];
		// The result may leave out main_story_info, in which case the drama data stays as it was.
		if(actionData.ContainsKey("main_story_info"))
		{
			//ドラマのデータを更新する
			dramaApiData.UpdateReleasedDramaData(resultData["action"]["main_story_info"]);
		}

		//画像を元のドラマ画像に戻す
		if( null != currentPage ) {
			// Event works swap in the chapter's event background and team image; other works get
			// the group header back.
			currentPage.SetWorkBackGround( workData );
			currentPage.dramaBgView.showTeamImage(true);
			if( workData.isEvent ) {
				currentPage.SetBackGround( workData.GetEventBgResource(chapterData.resource) );
				currentPage.SetWorkImage( workData.GetEventTeamResource(chapterData.resource) );
			}
			else {
				currentPage.SetGroupDetail( workData.id );
			}
		}
		
		gmoDisplayGroup.SetActive(true);

		SafeActiveDramaReleaseKeyInfoRoot( true );
		isPlayAdv = false;

		// 終端チェックを行う
		if( isPlayingNewStory ) {
			// 演出が終わったあとを判別する
			if( !CheckNextEpisode() ) {
				// This branch runs after a new episode with nothing later in its chapter. If a
				// later released chapter exists, the page goes back to the chapter list; otherwise
				// DRAMA_TOP opens with the refreshed data. Example: finishing the last episode of
				// the last released chapter opens DRAMA_TOP.
				if( CheckNextChapter() ) {
					//一つ前の画面を再表示
					Syrobex.PageManager.Back(true);
				}
				else {
					if( null != currentPage ) {
						currentPage.dramaBgView.showTeamImage(false);
					}
					Syrobex.PageManager.NewOpen( "DRAMA_TOP", false , new object[]{ dramaApiData } );
				}
			}
			else {
				// Rebuilds the rows so release states from the refreshed data appear.
				CreateEpisodeViewList(chapterData);
			}
		}
		else {
			CreateEpisodeViewList(chapterData);
		}
	}

	/// <summary>
	/// 次のエピソードがあるかチェック
	/// </summary>
	/// <returns><c>true</c>, if next episode was checked, <c>false</c> otherwise.</returns>
	public bool CheckNextEpisode() {
		if(episodeData == null){
			//1話でタイトルボタンを押して最初に再生したら入る
			return false;
		}

		if(chapterData == null){
			return false;
		}
		
		// Counts released episodes in the same chapter with a higher orderNo. Example: with orders
		// 1, 2 and 3 released and episode 2 played, one remains, so the result is true.
		int count = dramaApiData.releasedDramaDic.Where(n=>n.Value.mainStoryData.chapterId==chapterData.chapterId && n.Value.mainStoryData.orderNo>episodeData.orderNo).Count();
		
		return count > 0;
	}

	/// <summary>
	/// 次の章があるかチェック
	/// </summary>
	/// <returns><c>true</c>, if next chapter was checked, <c>false</c> otherwise.</returns>
	public bool CheckNextChapter() {
		if(chapterData == null){
			return false;
		}
		
		// The same test one level up: released chapters of the same work with a higher orderNo
		// than the current chapter.
		int count = dramaApiData.releasedChapters.Where(n=>n.chapterData.workId==chapterData.workId && n.chapterData.orderNo>chapterData.orderNo).Count();
		
		return count > 0;
	}
	

	/// <summary>
	/// イベント背景画像とイベントチームをセットする
	/// </summary>
	/// <param name="data">Data.</param>
	private void SetEventImage(MstMainStoryWorkData data){
		// Hides the team image, swaps background and team image in the fade-in callback, and shows
		// the image again after the fade-out.
		currentPage.dramaBgView.showTeamImage(false);
		currentPage.dramaBgView.PlayBgFadeIn (delegate() { 
			currentPage.SetBackGround(data.GetEventBgResource(chapterData.resource));
			currentPage.SetWorkImage(data.GetEventTeamResource(chapterData.resource));
			currentPage.dramaBgView.PlayBgFadeOut(delegate(){
				currentPage.dramaBgView.showTeamImage(true);
			});
		} );

	}

	/// <summary>
	/// イベント中の鍵アイテムの状態を更新する
	/// </summary>
	private void UpdateEventDramaReleseKeyInfo() {
		// Same key item display as in the chapter panel, but shown through
		// SafeActiveDramaReleaseKeyInfoRoot, so non-event works keep it hidden.
		MstItemData itemData = Cache.mst.GetItemData( AppDefine.DRAMA_EVENT_RELEASE_KEY_ITEM_ID );
		if(itemData != null){
			priceDataView.Initialize();
			priceDataView.SetCacheType(Cache.CACHE_TYPE.PAGE);

			int hasCount = 0;
			UserItemDataBase data = Cache.user.GetConsumableItem(itemData.itemId);
			if( data != null ) {
				hasCount = data.itemCount;
			}
			priceDataView.SetData(itemData,hasCount);
			
			SafeActiveDramaReleaseKeyInfoRoot( true );
		}
		else {
			//城ドライベント用鍵アイテムが見つからなければ
			//強制的に非表示にする
			SafeActiveDramaReleaseKeyInfoRoot( false );
		}

	}

	/// <summary>
	/// 「城ドライベント専用」鍵アイテム情報の表示制御
	/// </summary>
	/// <param name="active">If set to <c>true</c> active.</param>
	private void SafeActiveDramaReleaseKeyInfoRoot( bool active ) {
		//城ドライベント以外では強制的に非表示
		itemInfoRoot.SafeActive( active );
		// The root is switched on and then off again in the same call, so a true request still
		// leaves it hidden for non-event works.
		if( active && !workData.isEvent  ) {
			itemInfoRoot.SafeActive( false );
		}
	}
}

/*
 * Shows the chapter list for one drama work and opens the episode page for the chapter that is
 * tapped. When the panel is reached from a banner, ViewActionPrep reads work_id from the banner
 * and requests story/top/index. ResponseSuccessDramaTop then refreshes dramaApiData, picks
 * workData from the released works and only then runs the base prep. Otherwise workData and
 * dramaApiData come as page arguments, read in ViewActionWillApper, which also builds the sorted
 * chapter views and shows the event key item count for event works. The unit profile button and
 * OnBack also branch on whether a banner started the page.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Linq;
using System.Collections.Generic;

public class DramaChapterPanelController :  DramaCommonPanelController {

	protected override string dataViewPrefabPath { get { return "Prefabs/Drama/Parts/DramaChapterView"; } }

	/// <summary>
	/// ユニットプロフィールボタン
	/// </summary>
	[SerializeField,DisplayName("ユニットプロフィールボタン")]
	private ButtonComponent btnUnitProfile;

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
	
	/// <summary>
	/// workData decides which released chapters GetChapterList keeps. chapterData holds the chapter
	/// last tapped, or the first released chapter as a fallback set in ViewActionWillApper.
	/// </summary>
	public MstMainStoryWorkData workData = null;
	public MstMainStoryChapterData chapterData = null;
	/// <summary>
	/// バナークリックから飛んできたか
	/// </summary>
	private bool isBanner = false;

	/// <summary>
	/// Set from the page argument in ViewActionPrep. When it is non-null the panel follows the
	/// banner flow, which changes ViewActionWillApper and OnBack.
	/// </summary>
	private BannerData bannerData = null;

	/// <summary>
	/// Work id taken from the banner's transition_param. It stays 0 when the banner has no work_id;
	/// then no released work matches and workData keeps its previous value.
	/// </summary>
	private int bannerWorkId;

	/// <summary>
	/// Set when the top request is sent and cleared in EndSubtutorialDisplay before the release
	/// mission display, so that display runs at most once per request.
	/// </summary>
	private bool checkDramaMission = false;

	#region lifecycle 
	void Awake() {
		bannerData = null;
		// The button is wired once here; whether it is visible is decided later in
		// ViewActionWillApper.
		btnUnitProfile.SetBtnInit( () => { OnPushUnitProfile(); } );
	}

	void RequestDramaTop() {
		checkDramaMission = true;
		Dictionary<object,object> request = new Dictionary<object,object>();
		
		// The request is empty. Its response handler runs the base prep that ViewActionPrep held
		// back.
		RequestApiAccess(
			"story/top/index",
			request,
			( ServerAccess access, AppData data ) => {
				ResponseSuccessDramaTop( access, data );
			});
		
	}

	void ResponseSuccessDramaTop( ServerAccess access = null, AppData data = null ) {
		// Refreshes the shared dramaApiData from the server lists before searching it, so
		// releasedWorks reflects the latest release state.
		AppData actionData = data["action"];
		
		dramaApiData.UpdateReleasedDramaData(actionData["main_story_list"]);
		dramaApiData.UpdateReleaseMissionData(actionData["release_mission_list"]);

		System.Collections.Generic.IList<ReleasedMainStoryWorkData> list = dramaApiData.releasedWorks;

		// The loop has no break, so if several released works share the id the last one is used;
		// if none match, workData is left unchanged.
		foreach(ReleasedMainStoryWorkData work in list){
			if(work.workId == bannerWorkId){
				workData = work.workData;
			}
		}

		// The base prep runs only here, after the response, so the page goes on only once workData
		// is known.
		base.ViewActionPrep();
	}

	void OnPushUnitProfile() {
		MstCharaGroupData targetGroupData = null;

		//バナー経由の場合
		if(workData != null && Cache.mst.charaTeam.ContainsKey(workData.id))
		{
			MstCharaTeamData teamData = Cache.mst.charaTeam[workData.id];
			foreach(MstCharaGroupData groupDatum in Cache.mst.charaGroup.Values)
			{
				if(groupDatum.profileFlg == 1 && groupDatum.teamId == teamData.teamId)
				{
					targetGroupData = groupDatum;
					break;
				}
			}
		}

		//キャラプロフィールを開いて引数に対象のグループを渡す
		Syrobex.PageManager.Open("CHARA_PROFILE", true, new object[]{ targetGroupData });
	}
	#endregion lifecycle 

	protected override void ViewActionPrep () {
		//バナー経由の情報を取る
		if(GetArgument<BannerData>() != null)
		{
			bannerData = GetArgument<BannerData>();
		}

		//ない場合は、通常どおりとする
		if(bannerData != null)
		{
			if(bannerData.transition_param.ContainsKey("work_id"))
			{
				// Direct cast, so the stored value must already be a boxed int.
				bannerWorkId = (int)bannerData.transition_param["work_id"];
			}

			//work_idに該当するデータをサーバーから送ってもらい、workDataにセットする
			RequestDramaTop();
		}
		else
		{
			base.ViewActionPrep ();
		}
	}


	protected override void AddPreloadResource (ref ResourceDownLoad downloader)
	{
		// Preloads only the chapter icons of the current work and skips chapters that have no
		// master data.
		if(workData != null)
		{
			List<ReleasedMainStoryChapterData> list = GetChapterList( workData );
			
			foreach( ReleasedMainStoryChapterData dramaData in list ) {
				if( dramaData.chapterData != null ) {
					downloader.AddImage( dramaData.chapterData.iconResource, false );
				}
			}
		}
	}

	protected override void ViewActionWillApper(){
		//バナー経由だったらここに入る
		if(bannerData != null && workData != null){
			// Runs only when ResponseSuccessDramaTop has set workData.
			currentPage.dramaBgView.showTeamImage(true);
			currentPage.dramaBgView.ShowDefaultBG(false);
			currentPage.SetGroupDetail(workData.id);
			currentPage.SetWorkBackGround(workData);
		}

		//基本イベントの画面遷移
		if( GetArgument<MstMainStoryWorkData>() != null ) {
			workData = GetArgument<MstMainStoryWorkData>();
		}
		
		//ドラマのデータを取得する
		if(GetArgument<DramaApiData>() != null){
			dramaApiData = GetArgument<DramaApiData>();
		}

		// Builds the chapter views. The unit profile button is shown only for works that are
		// neither special nor event.
		if(workData != null) {
			CreateChapterViewList( workData );
			//キャラプロフィールボタンの表示非表示
			btnUnitProfile.SafeActive(!workData.isSpecial && !workData.isEvent);
		}

		// Fallback to the first released chapter; First() needs releasedChapters to hold at least
		// one entry.
		if( chapterData == null ) {
			chapterData = dramaApiData.releasedChapters.First().chapterData;
		}

		// Runs outside the null check above; with no workData the item info stays hidden.
		itemInfoRoot.SafeActive( workData != null && workData.isEvent );

		// Event works get the event title and the count of the release key item the user holds.
		// hasCount stays 0 when the user has none.
		if( workData != null && workData.isEvent ) {
			PanelTitle = "イベントドラマ";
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
			}
			else {
				//城ドライベント用鍵アイテムが見つからなければ
				//強制的に非表示にする
				itemInfoRoot.SafeActive( false );
			}
		}

		base.ViewActionWillApper();
	}


	/// <summary>
	/// 章の出力
	/// </summary>
	/// <param name="data">Data.</param>
	private void CreateChapterViewList( MstMainStoryWorkData data ) {
		
		if( data == null ) return;

		List<ReleasedMainStoryChapterData> list = GetChapterList( data );

		// Sorts by orderNo, then by chapterId on ties. Example: (id 5, order 1), (id 3, order 2),
		// (id 4, order 1) end up as ids 4, 5, 3.
		list.Sort((ReleasedMainStoryChapterData x, ReleasedMainStoryChapterData y)=>{
			int xOrderNo = x.chapterData.orderNo;
			int yOrderNo = y.chapterData.orderNo;
			if( xOrderNo == yOrderNo ) {
				return x.chapterId - y.chapterId;
			}
			return xOrderNo - yOrderNo;
		});

		// Builds one DramaChapterView per entry through InitDataView. An empty list leaves the
		// scroll as it was.
		MakeDataViewList<ReleasedMainStoryChapterData>( list );
	}

	protected override void InitDataView( PrefabBehaviour prefabComponent, object data ) {
		// The prefab at dataViewPrefabPath must carry a DramaChapterView; taps on it come back to
		// ChapterViewTapped.
		DramaChapterView chapterView = prefabComponent as DramaChapterView;
		chapterView.InitView( data as ReleasedMainStoryChapterData, ChapterViewTapped );
		chapterView.ViewWillApper();		
	}


	/// <summary>
	/// ドラマの章データをmst基準に取得
	/// </summary>
	/// <returns>The chapter list.</returns>
	/// <param name="data">Data.</param>
	public List<ReleasedMainStoryChapterData> GetChapterList(MstMainStoryWorkData data){
		
		List<ReleasedMainStoryChapterData> list = new List<ReleasedMainStoryChapterData>();
		//分割するリストを取得
		foreach(ReleasedMainStoryChapterData chapterData in dramaApiData.releasedChapters){

			if(chapterData.chapterData.workId==data.id){
				list.Add(chapterData);
			}
		}

		return list;

	}

	/// <summary>
	/// サブチュートリアルの表示が終わったとき
	/// </summary>
	protected override void EndSubtutorialDisplay(){
		base.EndSubtutorialDisplay();

		//この流れ自体ここに入るかわからないけど念のため
		if(checkDramaMission && bannerWorkId == 2000){
			checkDramaMission = false;
			currentPage.DisplayReleasedMission(dramaApiData.GetReleaseMissionStoryIds(),0,dramaApiData);
		}

	}

	// 章タップ
	private void ChapterViewTapped( DramaChapterView view ) {

		if( null == view ) return;

		chapterData = view.chapterData;

		// A chapter with an empty title does not open, and the tap is ignored, although
		// chapterData has already been set.
		if( chapterData == null || chapterData.title == string.Empty ) {
			return;
		}
		currentPage.dramaBgView.ShowDefaultBG(false);
		// Passes chapter, drama data and work, which DramaEpisodePanelController reads back with
		// GetArgument.
		Syrobex.PageManager.Open( "DRAMA_EPISODE", false, new object[]{ view.chapterData, dramaApiData, workData } );
	}

	public override void OnBack () {
		AppDebug.Log("OnBack!","Develop");

		// Back is ignored while a modal is open or a page transition is in progress.
		if( ModalMonoManager.Instance.currentModalCtrl.Count > 0 ||
			Syrobex.PageManager.Instance.isProcess ) {
			return;
		}
		
		// Without a banner, back restores the default background and hides the team image, then
		// fades the background in and out around the page back. In the banner flow this is left to
		// the base handling.
		if(bannerData == null){
			currentPage.dramaBgView.ShowDefaultBG(true);
			currentPage.dramaBgView.showTeamImage(false);
			currentPage.dramaBgView.PlayBgFadeIn(
				delegate() { 
					currentPage.dramaBgView.PlayBgFadeOut();
				});
			Syrobex.PageManager.Back();
		}
		else{
			base.OnBack();
		}

	}
}

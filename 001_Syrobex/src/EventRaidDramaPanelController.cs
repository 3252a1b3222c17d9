/*
 * Shows an event's story episodes as a list and plays them as ADV stories. The event id comes from
 * an int argument or, if there is none, from the currently active event. That id then selects the
 * BGM, the background image and the event's story list. Release state is read from a DramaApiData
 * argument, or from a new one when none was passed. Tapping a released episode plays it through
 * ADVStoryPlayer while Update is suspended; when playback ends, the release data is updated from
 * the result and the list is rebuilt. InitArgument runs in both PlayBGM and ViewActionPrep, so
 * eventId is set whichever of them runs first.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>ドラマのコントローラ.</summary>
public class EventRaidDramaPanelController : DramaCommonPanelController
{
	//================================================================================
	// Const
	//================================================================================
	/// <summary>プレハブのパス.</summary>
	protected override string dataViewPrefabPath
	{
		// InitDataView casts each created component to DramaEpisodeView, so the prefab at this
		// path must carry that component.
		get { return "Prefabs/Drama/Parts/DramaEpisodeView"; }
	}

	//================================================================================
	// Inspector
	//================================================================================
	/// <summary>非表示。</summary>
	[SerializeField, DisplayName("非表示にするオブジェクト")]
	private GameObject gmoDisplayGroup = null;

	/// <summary>タイトル</summary>
	[SerializeField, DisplayName("タイトル")]
	private GameObject gmoChapterTitle = null;

	/// <summary>タイトルラベル</summary>
	[SerializeField, DisplayName("タイトルラベル")]
	private UnityEngine.UI.Text chapterTitle = null;

	/// <summary>The drama anim.</summary>
	[SerializeField]
	private Animator dramaAnim = null;

	/// <summary>ドラマイメージ</summary>
	[SerializeField, DisplayName("ドラマイメージ")]
	private GameImageView dramaImage = null;

	//================================================================================
	// Variable
	//================================================================================
	/// <summary>チャプターデータ.</summary>
	private MstMainStoryChapterData chapterData = null;

	/// <summary>アクセス中にエピソードを避難しておく用.</summary>
	private MstMainStoryData episodeData = null;

	/// <summary>ADVコントローラ.</summary>
	private ADVStoryPlayer advPlayer = new ADVStoryPlayer();

	/// <summary>ADV再生中か.</summary>
	private bool isPlayAdv = false;

	/// <summary>格納用変数.</summary>
	private AppData preUserParam = null;

    /// <summary>The event identifier.</summary>
    private int eventId;

    /// <summary>対象event_story一覧</summary>
    private List<MstEventStory> storyList;

    //=======================================================================
    // Function
    //=======================================================================
    /// <summary>
    /// 更新
    /// </summary>
    protected override void Update()
    {
        // While an ADV story plays, the base update is skipped entirely; isPlayAdv is cleared by
        // EndADV and by the extra callback passed to PlayMainStory.
        if (isPlayAdv) { return; }
        base.Update();
    }

    /// <summary>
    /// 引数セット
    /// </summary>
    private void InitArgument()
    {
        // The argument is looked up under the int type name, "Int32".
        object arg = this.GetArgument(typeof(int).Name);

        // If no argument was passed and no event is active, eventId keeps its previous value,
        // which is 0 on first use.
        if (arg == null)
        {
            // 開催中のイベントを検索
            MstEventData eventData = Cache.mst.GetActiveEvent(AppDefine.EVENT_TYPE.NONE);
            if (eventData != null)
            {
                this.eventId = eventData.eventId;
            }
        }
        else
        {
            // The argument stored under that key must be a boxed int, or this cast throws.
            this.eventId = (int)arg;
        }
    }

    /// <summary>
    /// BGMの再生。
    /// </summary>
    protected override void PlayBGM()
    {
        // ここでevent_masterを参照する。
        // resource項目にbgmIdが設定してある。
        InitArgument();
        // When the id matches no event, bgmId is left as it was before base.PlayBGM runs.
        MstEventData eventData = Cache.mst.GetEventData(this.eventId);   
        if (eventData != null)
        {
            int bgmIdFromMaster = 0;
            // The event's resource text is read as a BGM id, e.g. "12" sets bgmId to 12, while
            // empty or non-numeric text leaves bgmId unchanged.
            if (int.TryParse(eventData.resource, out bgmIdFromMaster))
            {
                this.bgmId = bgmIdFromMaster;
            }
        }
       
        base.PlayBGM();
    }

	/// <summary>
	/// ダウンロードするリソースを追加する。
	/// </summary>
	/// <param name="downloader">Downloader.</param>
	protected override void AddPreloadResource(ref ResourceDownLoad downloader)
	{
        // ドラマ背景
        downloader.AddImage(string.Format(DEFINE_FILE.EVENT.EVENT_DRAMA_TOP, this.eventId));
	}

	/// <summary>
	/// APIを使ってデータの取得。
	/// </summary>
	protected override void ViewActionPrep()
	{
        InitArgument();

		// InitDataView reads releasedDramaDic from whichever object ends up in dramaApiData.
		DramaApiData data = this.GetArgument<DramaApiData>();
        if (data != null)
        {
            this.dramaApiData = data;
        }
        else
        {
			this.dramaApiData = new DramaApiData();
        }

        this.storyList = Cache.mst.GetEventStoryList(this.eventId);
        // The story list must hold at least one entry whose main story exists, because the first
        // entry picks the chapter whose title is shown.
        MstMainStoryData section = Cache.mst.GetMainStoryData( this.storyList[0].mainStoryId );
        this.chapterData = Cache.mst.GetMainStoryChapterData(section.chapterId);
        if (this.chapterData != null)
        {
            // チャプター一覧.
            this.CreateEpisodeViewList();

            // タイトル
            this.chapterTitle.SetLabel(this.chapterData.title);
            // The title object is hidden when the chapter title is null or empty.
            this.gmoChapterTitle.SafeActive(!string.IsNullOrEmpty(this.chapterData.title));
        }

        if (this.dramaImage != null)
		{
            // Same image name that AddPreloadResource queued for download.
            this.dramaImage.LoadImageName(string.Format(DEFINE_FILE.EVENT.EVENT_DRAMA_TOP, this.eventId));
		}

        base.ViewActionPrep();
	}

	/// <summary>
	/// チャプター一覧生成.
	/// </summary>
	private void CreateEpisodeViewList()
	{
        // Also called from EndADV, so after a story ends the lock states reflect the updated
        // release data.
        this.MakeDataViewList<MstEventStory>(this.storyList);
	}

	/// <summary>
	/// DataView初期化.
	/// </summary>
	/// <param name="prefabComponent">Prefab component.</param>
	/// <param name="data">Data.</param>
	protected override void InitDataView(PrefabBehaviour prefabComponent, object data)
	{
        DramaEpisodeView view = prefabComponent as DramaEpisodeView;
        MstEventStory event_story = data as MstEventStory;

        // Stories missing from the released dictionary get null here and are shown as locked.
        ReleasedMainStoryData released_data = this.dramaApiData.releasedDramaDic.ContainsKey( event_story.mainStoryId ) ? this.dramaApiData.releasedDramaDic[event_story.mainStoryId] : null;
        // A released entry supplies its own story data and both flags; otherwise the master story
        // data is shown with released and received both false.
        if (released_data == null)
            view.InitView(event_story.mainStoryData, false, false, OnEpisodeView);
        else
            view.InitView(released_data.mainStoryData, released_data.released, released_data.received, OnEpisodeView);
        view.ViewWillApper();
	}

	/// <summary>
	/// 戻るボタンの処理
	/// </summary>
	public override void OnBack()
	{
		// Back does nothing while a modal is open.
		if (!ModalMonoManager.IsExist)
		{
            Syrobex.PageManager.Back();
		}
	}

	/// <summary>
	/// エピソードボタンが押されたら。
	/// </summary>
	/// <param name="view">View.</param>
	private void OnEpisodeView(DramaEpisodeView view)
	{
        // Taps are ignored while a process runs or when the view holds no episode.
        if (this.IsProcess() == true) { return; }
		if (null == view || view.episodeData == null ) { return; }
		episodeData = view.episodeData;

		if (view.isRelease)
		{
			// ADV再生。
			isPlayAdv = true;
            // FinishDL hides the display group once the download completes, and EndADV shows it
            // again; the third callback also clears isPlayAdv, so Update resumes on that path too.
            advPlayer.PlayMainStory( episodeData, AppDefine.TITLE_TYPE.EVENT, this.FinishDL, this.EndADV, () => isPlayAdv = false, true);
		}
		else
		{
			// A locked episode only shows a message modal with a close button.
			ModalMonoManager.OpenMessageModal(
				string.Empty,
				AppTextData.GetText( "Event", 1002 ),
				BTN_TYPE.CLOSE,
				null,
				new BtnOption("閉じる")
			);
		}
	}

	/// <summary>
	/// ダウンロード完了時。
	/// </summary>
	private void FinishDL()
	{
        this.gmoDisplayGroup.SafeActive(false);
	}

	/// <summary>
	/// ADV全部終了した時。
	/// </summary>
	/// <param name="resultData">Result data.</param>
	private void EndADV(AppData resultData)
	{
        this.gmoDisplayGroup.SafeActive(true);
        isPlayAdv = false;

        // The result must contain "action"; a main_story_info entry in it updates the release
        // dictionary before the list is rebuilt.
        AppData action = resultData["action"];
        if (action.ContainsKey("main_story_info"))
        {
            this.dramaApiData.UpdateReleasedDramaData(action["main_story_info"]);
        }

        this.CreateEpisodeViewList();
	}

    /// <summary>
    /// 退場。
    /// </summary>
    protected override void ViewActionWillDisappear()
    {
        // アニメーション再生
        if (this.dramaAnim != null)
        {
            // The exit animation is triggered first, and the base disappear step is delayed 0.2
            // seconds so that it has time to play.
            this.dramaAnim.SetTrigger("endTop");
        }

        this.CallbackWaitForSeconds(base.ViewActionWillDisappear, 0.2f);
    }
}

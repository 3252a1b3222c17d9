/*
 * Shows the story episodes of one event and plays the one the player picks. The event id comes
 * from an int page argument, or from the currently active event when there is none. PlayBGM takes
 * the event's resource field as the BGM id, and ViewActionPrep builds one DramaEpisodeView per
 * event story with release state from DramaApiData. Picking a released episode hides the display
 * group and plays it through ADVStoryPlayer, and base Update is skipped while it plays. When
 * playback ends, release data is refreshed from the result and the list is rebuilt. InitArgument
 * runs in both PlayBGM and ViewActionPrep, so each of them sees the event id whichever runs first.
 */
using Syrobex;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EventDramaPanelController : DramaCommonPanelController
{
    [SerializeField]
    [DisplayName("非表示にするオブジェクト")]
    private GameObject gmoDisplayGroup;
    [SerializeField]
    [DisplayName("タイトル")]
    private GameObject gmoChapterTitle;
    [SerializeField]
    [DisplayName("タイトルラベル")]
    private Text chapterTitle; //章タイトル
    [SerializeField]
    private Animator dramaAnim;
    [SerializeField]
    [DisplayName("ドラマイメージ")]
    private GameImageView dramaImage;

    //===============================================
    //private
    //===============================================
    private MstMainStoryChapterData chapterData;
    private MstMainStoryData episodeData;        //選択されたエピソードのデータ
    /// <summary>
    /// One player is created with the controller and reused for every episode that is played.
    /// </summary>
    private ADVStoryPlayer advPlayer = new ADVStoryPlayer();
    /// <summary>
    /// Set when playback starts and cleared by EndADV or by the extra callback given to
    /// PlayMainStory; Update reads it.
    /// </summary>
    private bool isPlayAdv;
    private AppData preUserParam;
    /// <summary>
    /// Stays 0 when there is no argument and no active event, so later lookups use id 0.
    /// </summary>
    private int eventId = 0;
    private UserSugorokuData userSugorokuData;
    private List<MstEventStory> storyList;

    protected override string dataViewPrefabPath
    {
        get
        {
            return "Prefabs/Drama/Parts/DramaEpisodeView";
        }
    }

    /// <summary>
    /// Resolved on every access and null when the current page is not a SugorokuPageController,
    /// which is why each use checks for null.
    /// </summary>
    private SugorokuPageController sugorokuPage
    {
        get
        {
            return PageManager.GetCurrentPage<SugorokuPageController>();
        }
    }

    protected override void Update()
    {
        // While a story plays, the base per-frame handling is skipped entirely.
        if (isPlayAdv)
        {
            return;
        }
        base.Update();
    }

    /// <summary>
    /// An int argument wins; with none, the active event is used, and with neither, eventId keeps
    /// whatever value it already had.
    /// </summary>
    private void InitArgument()
    {
        //引数を取得
        object arg = GetArgument(typeof(int).Name);
        if (arg == null)
        {
            // nullならば現在開催中のイベントを表示
            MstEventData activeEvent = Cache.mst.GetActiveEvent(AppDefine.EVENT_TYPE.NONE);
            if (activeEvent != null)
            {
                eventId = activeEvent.eventId;
            }
        }
        else
        {
            eventId = (int)arg;
        }
    }

    protected override void PlayBGM()
    {
        InitArgument();
        MstEventData mEvent = Cache.mst.GetEventData(eventId);
        if (mEvent != null)
        {
            int temp = 0;
            // The resource text is used as the BGM id only when it parses as an int; any other
            // text leaves bgmId as it was before base.PlayBGM.
            if (int.TryParse(mEvent.resource, out temp))
            {
                this.bgmId = temp;
            }
        }

        base.PlayBGM();
    }

    protected override void AddPreloadResource(ref ResourceDownLoad downloader)
    {
        // Uses eventId as set by an earlier InitArgument call and adds the same top image that
        // ViewActionPrep later loads into dramaImage.
        downloader.AddImage(string.Format(DEFINE_FILE.EVENT.EVENT_DRAMA_TOP, eventId), false, false, Cache.CACHE_TYPE.PANEL);
    }

    protected override void ViewActionPrep()
    {
        InitArgument();
        // The lap of this sugoroku data is passed into every episode view in InitDataView.
        userSugorokuData = Cache.user.GetSugorokuData(eventId);

        //========　エピソードリスト関連　========
        var dynamicVariable = this.GetArgument<DramaApiData>();
        // A DramaApiData argument carries played and unplayed drama info; without one, an empty
        // instance is used, so no episode finds release data.
        if (dynamicVariable != null)
        {
            dramaApiData = dynamicVariable;
        }
        else
        {
            //再生済み / 未再生のドラマ情報
            dramaApiData = new DramaApiData();
        }

        storyList = Cache.mst.GetEventStoryList(eventId);
        // The chapter, and so the title, is taken from the first story in the event list, so the
        // list order decides which chapter is shown.
        MstMainStoryData mFirstStory = Cache.mst.GetMainStoryData(storyList[0].mainStoryId);
        chapterData = Cache.mst.GetMainStoryChapterData(mFirstStory.chapterId);

        if (chapterData != null)
        {
            CreateEpisodeViewList();
            chapterTitle.SetLabel(chapterData.title);
            // The title object is shown only when the chapter title is not empty.
            gmoChapterTitle.SafeActive(!string.IsNullOrEmpty(chapterData.title));
        }

        if(dramaImage != null)
        {
            dramaImage.LoadImageName(string.Format(DEFINE_FILE.EVENT.EVENT_DRAMA_TOP, eventId));
        }

        base.ViewActionPrep();
    }

    private void CreateEpisodeViewList()
    {
        MakeDataViewList<MstEventStory>(storyList);
    }

    protected override void InitDataView(PrefabBehaviour prefabComponent, object data)
    {
        DramaEpisodeView view = (prefabComponent as DramaEpisodeView);
        MstEventStory mEventStory = data as MstEventStory;
        // An episode missing from releasedDramaDic gets null release data.
        ReleasedMainStoryData mReleaseData = dramaApiData.releasedDramaDic.ContainsKey(mEventStory.mainStoryId) ? dramaApiData.releasedDramaDic[mEventStory.mainStoryId] : null;
        view.InitView(mEventStory, mReleaseData, userSugorokuData.lap, OnEpisodeView);
        view.ViewWillApper();
    }


    public override void OnBack()
    {
        if(ModalMonoManager.IsExist == false)
        {
            PageManager.Back();
        }
    }

    #region 演出再生

    //エピソードを選択した時の挙動
    private void OnEpisodeView(DramaEpisodeView view)
    {
        // Selection is ignored while IsProcess(true, true, true) returns true.
        if(IsProcess(true, true, true))
        {
            return;
        }

        if (view == null || view.episodeData == null)
        {
            return;
        }

        episodeData = view.episodeData;
        // Released episodes play; unreleased ones only show message 1106 from the drama text file.
        if (view.isRelease)
        {
            if (sugorokuPage != null)
            {
                sugorokuPage.DisplayUserEvent(false);
            }

            isPlayAdv = true;

            // FinishDL hides the display group once the download finishes and EndADV restores it;
            // the third callback only clears isPlayAdv, without restoring the group or rebuilding
            // the list.
            advPlayer.PlayMainStory(episodeData, AppDefine.TITLE_TYPE.EVENT, FinishDL, EndADV, () => isPlayAdv = false, true);
        }
        else
        {
            ModalMonoManager.OpenMessageModal(string.Empty, AppTextData.GetText(AppTextData.FILE_TYPE.DRAMA, 1106), BTN_TYPE.CLOSE, null, new BtnOption("閉じる"));
        }
    }

    //ダウンロードが終わった時のコールバック
    private void FinishDL()
    {
        gmoDisplayGroup.SafeActive(false);
    }

    //ドラマ再生が終わった時の挙動
    private void EndADV(AppData resultData)
    {
        gmoDisplayGroup.SafeActive(true);
        isPlayAdv = false;

        if (sugorokuPage != null)
        {
            sugorokuPage.DisplayUserEvent(true);
        }
        // The result must hold an "action" entry; release data changes only when it also has
        // "main_story_info".
        AppData action = resultData["action"];
        if (action.ContainsKey("main_story_info"))
        {
            dramaApiData.UpdateReleasedDramaData(action["main_story_info"]);
        }

        // The list is rebuilt so views reflect the updated release dictionary.
        CreateEpisodeViewList();
    }

    #endregion
    //ドラマ終わり

    protected override void ViewActionWillDisappear()
    {
        if (dramaAnim != null)
        {
            dramaAnim.SetTrigger("endTop");
        }
        // The endTop trigger fires first and the base disappear runs 0.2 seconds later, giving the
        // animation that time.
        CallbackWaitForSeconds(base.ViewActionWillDisappear, 0.2f);
    }
}

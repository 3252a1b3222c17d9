/*
 * Plays one main-story episode as an adventure scene and reports each stage back to the caller.
 * PlayMainStory stores the episode and callbacks, then the story/start/index request leads to
 * creating an AdventureViewer and playing the episode's scene. The viewer calls FinishDL after its
 * download, FinishADV when the story ends, or CancelDL on cancel. Finishing sends story/end/index,
 * shows the result, then closes the viewer and hands the response to the finish callback. Only
 * EndADV and CancelDL set isPlaying back to false, and autoHeader decides whether the app header
 * is hidden during play and restored afterwards.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// メインストーリーのADV再生.
/// </summary>
public class ADVStoryPlayer
{
    public ADVStoryPlayer()
    {
        isPlaying = false;
    }

    /// <summary>
    /// ADV再生中かどうか.
    /// </summary>
    public bool isPlaying
    {
        private set;
        get;
    }

    /// <summary>
    /// Episode being played: its mainStoryId goes with both the start and end requests, and its
    /// sceneId, chapter resource and fullTitleNo feed the viewer and the result display.
    /// </summary>
    MstMainStoryData playingEpisode;

    /// <summary>
    /// User data snapshot taken just before the end request and passed to the result display as the
    /// earlier state.
    /// </summary>
    AppData preUserData;
    AdventureViewer advViewer;
    ApiAccessRapper accessRapper = new ApiAccessRapper();

    bool autoHeader;
    AppDefine.TITLE_TYPE titleType;
    System.Action finishDlAction;
    System.Action<AppData> finishAllAction;
    System.Action cancelDlAction;

    bool isSkipTitle;

    /// <summary>
    /// メインストーリー再生.
    /// </summary>
    public void PlayMainStory(MstMainStoryData episodeData, AppDefine.TITLE_TYPE titleType, System.Action finishDl, System.Action<AppData> finishAll, System.Action cancelDL = null, bool autoHeader = true, bool isSkipTitle = false)
    {
        // 値を保存
        isPlaying = true;
        playingEpisode = episodeData;
        this.autoHeader = autoHeader;
        this.titleType = titleType;
        this.finishDlAction = finishDl;
        this.finishAllAction = finishAll;
        this.isSkipTitle = isSkipTitle;

        cancelDlAction = cancelDL;

        RequestStartDrama();
    }

    void RequestStartDrama()
    {
        IDictionary<object, object> postParams = new Dictionary<object, object>();
        postParams.Add("main_story_id", playingEpisode.mainStoryId);
        // The viewer is created only once this request succeeds, in ResponseSuccessStartDrama.
        accessRapper.RequestApiAccess("story/start/index", postParams, ResponseSuccessStartDrama, loaderType: Access.LOADER_TYPE.Normal);
    }

    private void ResponseSuccessStartDrama(ServerAccess access, AppData data)
    {
        // Playback starts only when the response carries action.main_story_info with an
        // adv_file_id; otherwise nothing further happens.
        if (data["action"].ContainsKey("main_story_info"))
        {
            AppData main_story_info = data["action"]["main_story_info"];
            if (main_story_info.ContainsKey("adv_file_id"))
            {
                advViewer = ADVManager.CreateADVView(true);
                advViewer.SkipTitle = isSkipTitle;
                advViewer.Init(string.Empty);

                // For event stories the title image path is built from the chapter's resource
                // name.
                if (titleType == AppDefine.TITLE_TYPE.EVENT)
                {
                    advViewer.SetTitleType(AppDefine.TITLE_TYPE.EVENT, string.Format(DEFINE_FILE.EVENT.EVENT_DRAMA_IMAGE_PATH, playingEpisode.chapterData.resource));
                }

                // The cancel hook is wired into the viewer only when the caller supplied a cancel
                // action.
                if (cancelDlAction != null)
                {
                    advViewer.Play(playingEpisode.sceneId, FinishDL, FinishADV, null, CancelDL);
                }
                else
                {
                    advViewer.Play(playingEpisode.sceneId, FinishDL, FinishADV);
                }
            }
        }
    }

    void FinishDL()
    {
        if (autoHeader)
        {
            var appScene = AppSceneManager.CurrentScene<AppScene>();
            appScene.headerCtrl.ActivateHeader(false);
            appScene.headerCtrl.ActivateBackButton(false);
        }

        // Frees assets left unreferenced after the download, before playback continues.
        Resources.UnloadUnusedAssets();

        if (finishDlAction != null)
        {
            finishDlAction.Invoke();
        }
    }

    void CancelDL()
    {
        if (autoHeader)
        {
            var appScene = AppSceneManager.CurrentScene<AppScene>();
            appScene.headerCtrl.UpdateHeader(Cache.user.param);
            appScene.headerCtrl.ActivateHeader(true);
            appScene.headerCtrl.ActivateBackButton(true);
        }

        isPlaying = false;

        // When a viewer exists, it is closed first and runs the caller's cancel action itself once
        // closed; without a viewer, the action is invoked directly.
        if (advViewer != null)
        {
            advViewer.EndAdventureView(cancelDlAction);
        }
        else if (cancelDlAction != null)
        {
            cancelDlAction.Invoke();
        }
    }

    void FinishADV(AdventureViewer viewer)
    {
        RequestFinishADV();
    }

    void RequestFinishADV()
    {
        IDictionary<object, object> postParams = new Dictionary<object, object>();
        postParams.Add("main_story_id", playingEpisode.mainStoryId);

        // ADVが終わった時点でのユーザー情報を保持
        preUserData = Cache.user.param.appData;
        accessRapper.RequestApiAccess("story/end/index", postParams, ResponseSuccessFinishADV, loaderType: Access.LOADER_TYPE.Normal);
    }

    private void ResponseSuccessFinishADV(ServerAccess access = null, AppData data = null)
    {
        // EndADV runs only after the result display calls back, and that display receives
        // preUserData as the earlier user state.
        ADVManager.DisplayAdvResult(data, playingEpisode.fullTitleNo, new UserParamData(preUserData), () =>
        {
            EndADV(data);
        });
    }

    void EndADV(AppData data)
    {
        isPlaying = false;

        // 次のストーリーへ
        if (null != advViewer)
        {
            // finishAllAction receives the story/end response and runs only after the viewer has
            // finished closing, while the header below is restored right away.
            advViewer.EndAdventureView(() =>
            {
                if (finishAllAction != null)
                {
                    finishAllAction.Invoke(data);
                }
            });
        }

        if (autoHeader)
        {
            var appScene = AppSceneManager.CurrentScene<AppScene>();
            appScene.headerCtrl.UpdateHeader(Cache.user.param);
            appScene.headerCtrl.ActivateHeader(true);
            appScene.headerCtrl.ActivateBackButton(true);
        }
    }
}

/*
 * Abstract base for event top screens. Subclasses supply the event API access, the resources to
 * preload and a flag that blocks transitions. The base class plays an event story exchange and
 * passes its completion back to the caller. EventStoryPlay stores the end callback, looks up the
 * story master data and hands it to the player. When playback completes, the story is marked read
 * and EndADV merges released-story info from the API response before running the stored callback.
 * The header controller is fetched from the current scene the first time it is used.
 */
using UnityEngine;
using System;

public abstract class EventBaseTopView : PrefabBehaviour
{
    public bool isEventTutorialDisp;

    [DisplayName("イベントBGM_ID")][Tooltip("")][SerializeField] public int bgmId = 5;

    private ADVStoryPlayer dramaPlayer = new ADVStoryPlayer();			//かけ合いプレイヤー
    /// <summary>ホーム画面のかけ合い情報。これを参照して再生</summary>
    protected DramaApiData dramaApiData = new DramaApiData();		//かけ合い情報


    private HeaderController _header = null;
    protected HeaderController header
    {
        get
        {
            // The scene is queried only while the cached field is null, so a scene with no header
            // gets looked up again on every access.
            if (null == _header)
            {
                AppScene scene = AppSceneManager.CurrentScene<AppScene>();
                _header = scene.headerCtrl;
            }
            return _header;
        }
    }


    protected bool isDramaPlaying
    {
        get
        {
            // Reports false when no player exists, so callers can test playback without a null
            // check.
            return dramaPlayer != null ? dramaPlayer.isPlaying : false;
        }
    }
    

    public abstract void ApiAccess(MstEventData mstEvent, Action endAction, Action errorAction = null);
    public abstract void AddPreloadResource(ref ResourceDownLoad preDownloader);
    public abstract bool cantTransition { get; }
    private Action endDramaAction = null;

    /// <summary>かけ合い再生</summary>
    public void EventStoryPlay(int storyId, Action endAction = null)
    {
        // Kept in a field because EndADV, and any override that calls it, runs later from the
        // player's completion callback and must reach the caller's action.
        endDramaAction = endAction;

        var mainStoryData = Cache.mst.GetMainStoryData(storyId);
        // An unknown story id plays nothing, and the stored end action is not run for it.
        if (mainStoryData != null)
        {
            dramaPlayer.PlayMainStory(mainStoryData, AppDefine.TITLE_TYPE.EVENT,
                null, (_data) =>
                {
                    //かけ合い完了したら再生済みにします
                    AppKvsManager.user.ReadDrama(storyId, true);
                    EndADV(_data);
                }, () =>
                 {
                     // This second callback passed to the player also runs the stored end action,
                     // independently of the EndADV path.
                     if (endDramaAction != null) { endDramaAction(); }
                 }, true);
        }
    }

    /// <summary>かけ合い終了した場合の処理</summary>
    /// <param name="resultData">APIから受け取ったデータ</param>
    protected virtual void EndADV(AppData resultData)
    {
        var actionData = resultData["action"];
        if (actionData.ContainsKey("main_story_info"))
        {
            dramaApiData.UpdateReleasedDramaData(actionData["main_story_info"]);
        }

        if (endDramaAction != null) { endDramaAction(); }
    }
}

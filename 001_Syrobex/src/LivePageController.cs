/*
 * Page-level controller for live selection. It forwards song changes to the preview BGM player,
 * fills the live, music and spot detail views, sets the page background from a spot, and drives a
 * page animator through one integer parameter. The user live list is not held here but is read and
 * written through MusicInterface.Instance. Most setters skip a view that is not assigned.
 */
using UnityEngine;
using System.Collections.Generic;
using Syrobex;


public class LivePageController : PageController
{
    /// <summary>
    /// BGMの挙動を行うコントローラ部
    /// </summary>
    [SerializeField]
    protected LivePlaySelectMusic playBgm;
    [SerializeField]
    private LiveDataView liveDataView;
    [SerializeField]
    private MusicDataView musicDataView;
    [SerializeField]
    private SpotDataView spotDataView;
    /// <summary>
    /// ここのAnimatorはページごとの特殊アニメーションを行う
    /// </summary>
    [SerializeField]
    protected Animator livePageAnimator;

    /// <summary>
    /// Name of the integer Animator parameter written by SetAnimState.
    /// </summary>
    private string strAnimKeyLiveState = "displayState";
 

    /// <summary>
    /// 再生中の曲Id
    /// </summary>
    public int playingBgmId { get; private set; }

    /// <summary>
    /// ライブ関連のレスポンスをキャッシュしておく
    /// </summary>
    public List<UserLiveData> userLiveDataList
    {
        set { MusicInterface.Instance.userLiveDataList = value; }
        get { return MusicInterface.Instance.userLiveDataList; }
    }

    /// <summary>
    /// These values are the integers written to the animator, e.g. SPOT_SELECT sets displayState to
    /// 3.
    /// </summary>
    public enum ANIM_PARAM
    {
        NONE            = 0,
        MUSIC_SELECT    = 1,
        UNIT_SELECT     = 2,
        SPOT_SELECT     = 3,
        ONLY_BACKGROUND = 4,
    }

    public void InitBGM()
    {
        if (playBgm != null)
        {
            playBgm.InitSelectMusic();
        }
    }

    public void ChangeBgm(MstLiveMusicData musicData)
    {
        AppDebug.Log("ChangeBGM", "Develop");
        // Null music leaves both the playing song and playingBgmId unchanged.
        if (musicData == null)
        {
            return;
        }

        if(playBgm != null)
        {
            // playingBgmId is updated only when a player exists to receive the song.
            playingBgmId = musicData.musicId;
            playBgm.ChangeBGM(musicData);
        }
    }

    /// <summary>
    /// Liveの情報を以下の文章に表示する
    /// </summary>
    public void SetLiveInfo(UserLiveData userLive, MstEventData mstEventData = null, bool isEventStart = false)
    {
        if (liveDataView != null)
        {
            // userLive may be null here; only the music view requires it.
            liveDataView.InitLiveDataView(userLive, mstEventData, null);
        }
        if(musicDataView != null && userLive != null)
        {
            musicDataView.Init(userLive.mstLive.music, null);
        }
    }

    public void SetLiveInfo(MstLiveData mstLive)
    {
        if (liveDataView != null)
        {
            // mstLive may be null for the live view; the music view is filled only from a non-null
            // record.
            liveDataView.InitLiveDataView(mstLive, null);
        }
        if (musicDataView != null && mstLive != null)
        {
            musicDataView.Init(mstLive.music, null);
        }
    }

    public void SetUnReleasedMusicInfo(MstLiveMusicData music,bool isCarnival)
    {
        if (liveDataView != null)
        {
            // music must not be null when liveDataView is assigned. The first master live whose
            // carnival flag matches isCarnival is shown; if none matches, the view gets null live
            // data.
            List<MstLiveData> liveList = Cache.mst.GetLiveList(music.musicId);
            bool isComplete = false;
            foreach (var item in liveList)
            {
                if (item.isCarnivalMode == isCarnival)
                {
                    isComplete = true;
                    liveDataView.InitUnReleasedData(music, item, null);
                    break;
                }
            }
            if(isComplete == false)
            {
                liveDataView.InitUnReleasedData(music, null, null);
            }

        }
        if(musicDataView != null && music != null)
        {
            musicDataView.Init(music, null);
        }
    }

    /// <summary>
    /// ランダムLiveの情報を以下の文章に表示する
    /// </summary>
    public void SetRandomLiveInfo(AppDefine.LIVE_DIFFICULTY difficulty, MstEventData mstEventData = null,bool isCarnival = false)
    {
        if (liveDataView != null)
        {
            liveDataView.InitRandomData(difficulty, mstEventData,isCarnival);
        }
        if (musicDataView != null)
        {
            // The music view is filled from MstLiveMusicData.GetRandomMusicData(0) instead of a
            // specific song.
            musicDataView.Init(MstLiveMusicData.GetRandomMusicData(0), null);
        }
    }

    public void SetLiveApBoost(int apNum)
    {
        if (liveDataView != null)
        {
            liveDataView.SetLiveApBoost(apNum);
        }
    }

    public void SetEventItemNeed(int num)
    {
        if (liveDataView != null)
        {
            liveDataView.SetEventItemNeed(num);
        }
    }

    public void DispChangeLiveInfo(bool isDisp = true)
    {
        if (liveDataView != null)
        {
            // Only shows or hides the view; its content is kept.
            liveDataView.gameObject.SafeActive(isDisp);
        }
    }

    public void SetSpotInfo(MstMapSpotData mstSpot)
    {
        if(mstSpot == null)
        {
            return;
        }
        AppDebug.Log("SetSpotInfo:" + mstSpot.MusicBGImageResource, "Develop");
        if (spotDataView != null)
        {
            spotDataView.Init(mstSpot,null);
        }
        // Random spots keep the current page background; only other spots replace it.
        if(mstSpot.isRandom == false)
        {
            ContentsBehaviour<PageManager>.Instance.SetBackGroundImage(mstSpot.MusicBGImageResource);
        }
    }

    public void DispChangeSpotInfo(bool isDisp)
    {
        if (spotDataView != null)
        {
            spotDataView.gameObject.SafeActive(isDisp);
        }
    }

    public void SetAnimState(ANIM_PARAM param)
    {
        if (livePageAnimator != null)
        {
            livePageAnimator.SetInteger(strAnimKeyLiveState, (int)param);
        }
    }

    public void UpdateItem(UserLiveData selectUserLiveData, MstMapSpotData mstSpotData)
    {
        // Unlike the other setters, this needs liveDataView to be assigned.
        this.liveDataView.UpdateDropItem(selectUserLiveData, mstSpotData);
    }
}

/*
 * Loads a live's music assets into an OtoStageConf. When the conf has no sheet name yet, it loads
 * the CRI ACB audio bank first. It then loads the chart JSON, whose parsed event sequence is
 * stored in ExpandedMusicalScore before the callback fires. Each step starts the next from its
 * success callback, and failures go to the optional failure action instead.
 */
using System;
using UnityEngine;

public class MusicInterfaceGetMusic
{
    private OtoStageConf myConf;
    private MstLiveMusicData myMusic;
    private MstLiveData liveData;
    private Action<OtoStageConf> endCallback;
    private Action<Access> failedCallback;

    public MusicInterfaceGetMusic()
    {
    }

    public void GetMusicData(Action<OtoStageConf> callback, OtoStageConf conf, MstLiveData liveData, MstLiveMusicData music, Action failedAction = null)
    {
        this.myConf = conf;
        // Expanded scores are reset so data from an earlier song never reaches the callback.
        this.myConf.ExpandedMusicalScore = default(OtoEventData.EventSequence);
        this.myConf.ExpandedTimingScore = default(OtoEventData.EventSequence);
        this.myMusic = music;
        this.myConf.BgmName = music.groupName;
        this.myConf.Title = music.musicName;
        this.liveData = liveData;
        this.endCallback = callback;
        // The wrapper ignores the Access argument; when no failure action is given, the loaders
        // receive a null failure handler.
        this.failedCallback = failedAction != null ? (Action<Access>)(_access => failedAction()) : null;
        // A non-empty criBgmSheetName means the audio bank is skipped and only the chart is
        // loaded.
        if (string.IsNullOrEmpty(this.myConf.criBgmSheetName))
        {
            this.GetAudioClip();
        }
        else
        {
            this.GetJsonFile();
        }
    }

    private void GetAudioClip()
    {
        // Set before the load starts, so a later call on the same conf goes straight to the chart.
        this.myConf.criBgmSheetName = this.myMusic.audioFileName;
        string str = string.Format(DEFINE_FILE.FORMAT.CRI_LIVE_BGM_ACB_PATH, this.myMusic.audioFileName);
        ResourceAccess access = new CriAcbAccess(str, delegate (ResourceAccess _acc, byte[] _byte)
        {
            this.GetJsonFile();
        }, this.failedCallback, AppCriAtom.BIND_TYPE.NONE);
        AppMgrs.access.AccessSet(access, Access.LOADER_TYPE.DownloadMusic);
    }

    private void SuccessedGetAudioClip(AudioAccess access, AudioClip clip)
    {
        this.myConf.BgmClip = clip;
        this.GetJsonFile();
    }

    private void GetJsonFile()
    {
        string jsonFileName = this.liveData.jsonFileName;
        JsonAccess access = new JsonAccess(jsonFileName, new Action<JsonAccess, OtoEventData.EventSequence>(this.SuccessedGetMainJsonString), this.failedCallback, false);
        AppMgrs.access.AccessSet(access, Access.LOADER_TYPE.DownloadMusic);
    }

    private void SuccessedGetMainJsonString(JsonAccess access, OtoEventData.EventSequence sequence)
    {
        this.myConf.ExpandedMusicalScore = sequence;
        this.endCallback.Invoke(this.myConf);
    }

    private void FailedGetSubJsonString(Access access)
    {
        if (this.myConf != null && this.myConf.MusicalScore != null)
        {
            this.myConf.MusicalScore.JsonSub = string.Empty;
        }
        this.endCallback.Invoke(this.myConf);
        this.myConf = null;
    }
}

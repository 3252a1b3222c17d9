/*
 * Routes game audio to four serialized sources: BGM, one-shot SE, looping SE and a pool of voice
 * channels. Sound IDs are turned into zero-padded sheet and cue names before being handed to the
 * sources. Voice playback borrows a channel from a stack of free sources and records it in a play
 * list, so that when every channel is busy the one started earliest is stopped and reused. Volumes
 * come from the cached options through InitVolume. Static wrappers let callers play sounds without
 * touching the instance, and do nothing while Instance is null.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class AppAudioManager : ContentsBehaviour<AppAudioManager>
{
    public enum AUDIO_TYPE
    {
        BGM,
        SE,
        VOICE,
    }

    /// <summary>
    /// 名前で鳴らす SE の ID（DEFINE_SE）
    /// </summary>
    public static class SE_ID
    {
        /// <summary>
        /// Lets callers play an SE by a readable constant instead of a raw DEFINE_SE value.
        /// </summary>
        public const int SNS_NOTICE = DEFINE_SE.SELECT;    // 通知音（楽曲の切り替え）
    }

    [SerializeField, DisplayName("BGM")] AppAudioSourceBase sourceBgm;
    [SerializeField, DisplayName("SE")] AppAudioSourceBase sourceSe;
    [SerializeField, DisplayName("ループSE")] AppAudioSourceBase sourceLoopSe;
    [SerializeField, DisplayName("VOICE")] AppAudioSourceBase sourceVoice;

    [SerializeField, DisplayName("最大ボイスチャンネル数")] int maxVoiceChannel = 6;

    /// <summary>
    /// Only one finish action is kept for all voice channels, and each PlayVoice call overwrites
    /// it.
    /// </summary>
    System.Action voiceFinishAction = null;

    /// <summary>
    /// voiceList holds every voice channel in creation order; voiceStack holds the idle ones;
    /// playVoiceList holds the busy ones, oldest first.
    /// </summary>
    List<AppAudioSourceBase> voiceList = new List<AppAudioSourceBase>();
    Stack<AppAudioSourceBase> voiceStack = new Stack<AppAudioSourceBase>();
    List<AppAudioSourceBase> playVoiceList = new List<AppAudioSourceBase>();

    /// <summary>
    /// Only BGM, SE and VOICE are mapped, so any other value returns null; the loop SE source
    /// cannot be reached through this method.
    /// </summary>
    public AppAudioSourceBase GetSource(AUDIO_TYPE type)
    {
        switch (type)
        {
            case AUDIO_TYPE.BGM:
                {
                    return sourceBgm;
                }
            case AUDIO_TYPE.SE:
                {
                    return sourceSe;
                }
            case AUDIO_TYPE.VOICE:
                {
                    return sourceVoice;
                }
        }

        return null;
    }

    protected override void Awake()
    {
        base.Awake();

        // The serialized voice source becomes channel 0, and maxVoiceChannel - 1 clones are added,
        // so with the default of 6 there are 6 channels in total.
        this.voiceList.Add(this.sourceVoice);

        for (int i = 0; i < this.maxVoiceChannel - 1; ++i)
        {
            GameObject obj = Syrobex.ObjectManager.Instantiate(sourceVoice.gameObject, transform);
            obj.name = sourceVoice.gameObject.name + (i + 1);
            // Each clone must carry an AppCriAtomSourse component, because PlayVoice only plays on
            // sources of that type.
            this.voiceList.Add(obj.GetComponent<AppCriAtomSourse>());
        }

        // Pushing in reverse leaves channel 0 on top of the stack, so the first voice played takes
        // channel 0, then channel 1, and so on.
        for (int i = this.voiceList.Count - 1; i >= 0; --i)
        {
            this.voiceStack.Push(this.voiceList[i]);
        }

        // The suffix is added only after cloning, so the clones are named from the plain name plus
        // 1 to 5 and do not also carry the 0.
        this.sourceVoice.gameObject.name += "0";    //最初はプレハブクローンしないのでここで付ける
    }

    /// <summary>
    /// ボリューム初期化
    /// </summary>
    public void InitVolume()
    {
        // Call this after the options cache is loaded; each setter writes both volumeBase and the
        // live volume.
        SetBgmVolume(Cache.kvsOption.bgmVolume);
        SetSeVolume(Cache.kvsOption.seVolume);
        SetVoiceVolume(Cache.kvsOption.voiceVolume);
    }

    public void SetBgmVolume(float val)
    {
        sourceBgm.volumeBase = val;
        sourceBgm.volume = val;
    }

    public void SetSeVolume(float val)
    {
        sourceSe.volumeBase = val;
        sourceSe.volume = val;
        // The loop SE source shares the SE volume setting.
        sourceLoopSe.volumeBase = val;
        sourceLoopSe.volume = val;
    }

    public void SetVoiceVolume(float val)
    {
        // Relies on Awake having filled voiceList with exactly maxVoiceChannel entries.
        for (int i = 0; i < this.maxVoiceChannel; ++i)
        {
            this.voiceList[i].volumeBase = val;
            this.voiceList[i].volume = val;
        }
    }

    /// <summary>
    /// SE_DATAの値をもとに再生する
    /// </summary>
    /// <param name="seId"> SE_DATA.cs内の定数フィールドの値 </param>
    public void PlaySe(int seId, Cache.CACHE_TYPE cacheType = Cache.CACHE_TYPE.PANEL, bool forceStop = true)
    {
        AppDebug.Log("PlaySe" + seId, "Develop");
        // For example, seId 7 in sheet 2 gives sheet "se_002" and cue "se_0007". Nothing plays
        // unless sourceSe is an AppCriAtomSourse.
        int sheetId = DEFINE_FILE.GetSeSheetId(seId);
        var sheetName = string.Format("se_{0:D3}", sheetId);
        var cueName = GetCueName("se_{0:D4}", seId);

        AppCriAtomSourse source = this.sourceSe as AppCriAtomSourse;
        if (source != null)
        {
            source.Play(sheetName, cueName); 
        }
    }

    public void PlaySe(string cueName, Cache.CACHE_TYPE cacheType = Cache.CACHE_TYPE.PANEL, bool forceStop = true)
    {
        // The cue name is used as given; only the sheet is looked up from it.
        int sheetId = DEFINE_FILE.GetSeSheetId(cueName);
        var sheetName = string.Format("se_{0:D3}", sheetId);

        AppCriAtomSourse source = this.sourceSe as AppCriAtomSourse;
        if (source != null)
        {
            source.Play(sheetName, cueName);
        }
    }

    /// <summary>
    /// SE_DATAの値をもとにループ再生する　※ループ再生できるのは一回のみ
    /// </summary>
    /// <param name="seId"> SE_DATA.cs内の定数フィールドの値 </param>
    public void PlayLoopSe(int seId)
    {
        // Builds names the same way as PlaySe, but plays them on the loop SE source.
        int sheetId = DEFINE_FILE.GetSeSheetId(seId);
        var sheetName = string.Format("se_{0:D3}", sheetId);
        var cueName = GetCueName("se_{0:D4}", seId);

        AppCriAtomSourse source = this.sourceLoopSe as AppCriAtomSourse;
        if (source != null)
        {
            source.Play(sheetName, cueName);
        }
    }

    private void PlayLoopSe(string cueName)
    {
        sourceSe.Play(cueName);
    }

    /// <summary>
    /// ループSE停止
    /// </summary>
    public void StopLoopSe(bool isFade = false)
    {
        AppAudioSourceBase useSource = sourceSe;
        useSource = sourceLoopSe;

        if (isFade)
        {
            // The fade brings the source to 0, so once it stops the SE volume is reapplied from
            // the options; otherwise the next loop SE would start silent.
            useSource.FadeOut(0.5f, 0, () =>
            {
                useSource.Stop();
                //SE全体ボリュームを戻す
                SetSeVolume(Cache.kvsOption.seVolume);
            });
        }
        else
        {
            useSource.Stop();
        }
    }

    public void StopSe()
    {
        sourceSe.Stop();
    }

    public bool isPlayingNormalBgm
    {
        get
        {
            // True only while the current BGM was started through the ID overload, because the
            // string overload and StopBgm reset the ID to 0.
            return playedBgmId > 0;
        }
    }
    public int playedBgmId { private set; get; }

    /// <summary>
    /// BGM_DATAの値をもとに再生する
    /// </summary>
    /// <param name="bgmId">BGM_DATA.cs内の定数フィールドの値 </param>
    public void PlayBgm(int bgmId, System.Action callback = null, Cache.CACHE_TYPE cacheType = Cache.CACHE_TYPE.SCENE)
    {
        AppDebug.Log("PlayBgm:" + bgmId, "Develop");
        // 99999 returns without changing playback, and 0 stops the BGM.
        if (bgmId == 99999)
        {
            return;
        }
        else if (bgmId == 0)
        {
            StopBgm();
        }
        else if (playedBgmId != bgmId)
        {
            var cueName = string.Format("bgm_{0:D4}", bgmId);
            this.PlayBgm(cueName, callback,cacheType);
            // This must come after the call, because the string overload resets playedBgmId to 0.
            playedBgmId = bgmId;
        }
    }

    public void PlayBgm(string cueName, System.Action callback = null, Cache.CACHE_TYPE cacheType = Cache.CACHE_TYPE.SCENE, bool resetVolume = false)
    {
        AppDebug.Log("PlayBgm:" + cueName, "Develop");
        playedBgmId = 0;
        if(resetVolume)
        {
            sourceBgm.ResetVolume();
        }
        sourceBgm.Play(cueName, callback, cacheType);
    }

    public void StopBgm()
    {
        playedBgmId = 0;
        sourceBgm.Stop();
        AppDebug.Log("StopBgm", "Develop");
    }

    public void FadeInBgm(float fadeTime = 0.5f, System.Action actionEndFade=null)
    {
        sourceBgm.FadeIn(fadeTime, actionEndFade);
    }
    public void FadeOutBgm(float fadeTime = 0.5f, float to=0, System.Action actionEndFade = null)
    {
        sourceBgm.FadeOut(fadeTime,to, actionEndFade);
    }

    public void GetVoiceClip(string cueName, System.Action<AudioClip> callback)
    {
        AppDebug.Log("GetVoiceClip:" + cueName, "Develop");
        // If cueName is null or empty, nothing loads and the callback is never called.
        if (!string.IsNullOrEmpty(cueName))
        {
            AppUtility.Load(cueName,
            (AudioClip _clip) =>
            {
                AppDebug.Log("LoadVoice:"+cueName+_clip, "Develop");
                if(callback!=null)
                { 
                    callback(_clip);
                }
            }, Cache.CACHE_TYPE.PANEL);
        }
    }

    void PlayVoice(string sheetName, string cueName, System.Action finish = null, System.Action<AppAudioSourceBase> getPlaySource = null)
    {
        AppDebug.Log("PlayVoice:" + cueName, "Develop");
        if (!string.IsNullOrEmpty(cueName))
        {
            this.voiceFinishAction = finish;

            // A free channel is taken first; a busy one is stolen only when the stack is empty.
            AppAudioSourceBase source = this.voiceStack.Count > 0 ? this.voiceStack.Pop() : null;

            //喋ってるチャンネルは後から切って流す
            if (null == source && this.playVoiceList.Count > 0)
            {
                // Index 0 is the channel that started earliest, because new playbacks are appended
                // at the end.
                source = this.playVoiceList[0];
                source.Stop();
                this.playVoiceList.RemoveAt(0);
            }

            if (null != source)
            {
                if (null != getPlaySource)
                {
                    // Gives the caller the chosen channel before it starts, for example so it can
                    // stop that channel later through StopVoice(source).
                    getPlaySource.Invoke(source);
                }

                AppCriAtomSourse tmpSource = source as AppCriAtomSourse;
                if (tmpSource != null)
                {
                    tmpSource.Play(sheetName,cueName,finish);
                    this.playVoiceList.Add(source);
                }
            }
        }
        else
        {
            // An empty cue still calls finish at once, so callers waiting for the voice to end can
            // carry on.
            if (null != finish)
            {
                finish();
            }
        }
    }

    void FinishVoice(AppAudioSourceBase source)
    {
        // Returns the channel to the pool first, then runs the shared finish action stored by the
        // latest PlayVoice.
        StopVoice(source);
        if (null != this.voiceFinishAction)
        {
            this.voiceFinishAction();
        }
    }

    public void StopVoice(AppAudioSourceBase source)
    {
        // The Contains checks stop a channel from being pushed twice or left in the play list when
        // it is stopped again.
        if (!this.voiceStack.Contains(source))
        {
            this.voiceStack.Push(source);
        }

        if (this.playVoiceList.Contains(source))
        {
            this.playVoiceList.Remove(source);
        }

        if (null != source)
        {
            source.Stop();
        }
    }

    public void StopVoice()
    {
        // Rebuilds both pools from scratch. Here the push order leaves the last channel on top,
        // which is the reverse of the order Awake sets up.
        this.voiceStack.Clear();
        this.playVoiceList.Clear();

        for (int i = 0; i < this.maxVoiceChannel; ++i)
        {
            this.voiceList[i].Stop();
            this.voiceStack.Push(this.voiceList[i]);
        }
    }

    string GetAudioName(string fileNameFormat, int soundId)
    {
        return string.Format(fileNameFormat, soundId);
    }

    string GetCueName(string fileNameFormat, int soundId)
    {
        return string.Format(fileNameFormat, soundId);
    }

    public static void PlayVoice(MstCharaData charaData, int voiceResourceId, System.Action callback = null, System.Action<AppAudioSourceBase> getPlaySource = null)
    {
        if (null != Instance && null != charaData)
        {
            var voiceResource = Cache.mst.GetVoiceResource(voiceResourceId,charaData);
            // The master voice resource gives both the sheet name and the cue name for this
            // character.
            Instance.PlayVoice(voiceResource.GetVoiceSheetName(charaData,voiceResource.resourceId), voiceResource.GetVoiceFileName(charaData,voiceResource.resourceId), callback, getPlaySource);
        }
    }


    public static void PlayVoice(MstCharaData charaData, MstVoiceData voiceData, System.Action callback = null)
    {
        if (null != Instance && null != charaData && null != voiceData)
        {
            Instance.PlayVoice(voiceData.GetVoiceSheetName(charaData, voiceData.resourceId), voiceData.GetVoiceFileName(charaData, voiceData.resourceId), callback, null);
        }
    }

    public static void PlayRandomVoiceByType(MstCharaData charaData, int voiceType, System.Action callback = null, int costumeId = 0, int gameTime = 0)
    {
        if (null == charaData)
        {
            return;
        }

        // If no voice of this type exists for the character, costume and time, the callback runs
        // immediately so the caller is not left waiting.
        var voiceData = SystemUtility.GetRandomValueFromArray(Cache.mst.GetVoiceListByType(charaData.charaId, voiceType, costumeId, gameTime));

        if (null != voiceData)
        {
           PlayVoice(charaData, voiceData, callback);
        }
        else
        {
            if (null != callback)
            {
                callback();
            }
        }
    }

    public static void GetVoiceAudioClip(MstCharaData charaData, int voiceResourceId, System.Action<AudioClip> callback)
    {
        if (null != Instance && null != charaData)
        {
            var voiceResource = Cache.mst.GetVoiceResource(voiceResourceId, charaData);
            // The voice file is prepared for this character before its file name is read and the
            // clip is loaded.
            voiceResource.InitVoiceFile(charaData, voiceResourceId);
            Instance.GetVoiceClip(voiceResource.GetVoiceFileName(charaData, voiceResourceId), callback);
            
        }
    }

    public static void PlaySE(int seId, Cache.CACHE_TYPE cacheType = Cache.CACHE_TYPE.PANEL)
    {
        if (null != Instance)
        {
            Instance.PlaySe(seId, cacheType);
        }
    }

    public static void PlaySE(string fileName, Cache.CACHE_TYPE cacheType = Cache.CACHE_TYPE.PANEL)
    {
        if (null != Instance)
        {
            Instance.PlaySe(fileName, cacheType);
        }
    }

    public static void PlaySEMultiple(int seId, Cache.CACHE_TYPE cacheType = Cache.CACHE_TYPE.PANEL)
    {
        if (null != Instance)
        {
            // The Multiple variants pass forceStop as false.
            Instance.PlaySe(seId, cacheType, false);
        }
    }

    public static void PlaySEMultiple(string fileName, Cache.CACHE_TYPE cacheType = Cache.CACHE_TYPE.PANEL)
    {
        if (null != Instance)
        {
            Instance.PlaySe(fileName, cacheType, false);
        }
    }


    public static void PlayLoopSE(int seId)
    {
        if (null != Instance)
        {
            Instance.PlayLoopSe(seId);
        }
    }

    public static void StopLoopSE(bool isFade=false)
    {
        if (null != Instance)
        {
            Instance.StopLoopSe(isFade);
        }
    }
}

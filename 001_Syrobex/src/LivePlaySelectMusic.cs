/*
 * Plays short preview tracks for the selected song through the shared BGM source. A change fades
 * the current BGM out, and the fade callback then starts the new file and fades it in. isActive
 * and reserveMusicFileName carry the request across that asynchronous gap. StopMusic or
 * destruction clears isActive, so a pending callback starts nothing.
 */
using UnityEngine;

/// <summary>
/// Musicの再生、停止を行うクラス
/// このオブジェクトが非表示になると再生は強制的にストップする
/// </summary>
public class LivePlaySelectMusic : MonoBehaviour
{

    public bool isActive { get; private set; }

    /// <summary>
    /// 現在再生中の曲
    /// </summary>
    public MstLiveMusicData playingMusic { get; private set; }

    private string reserveMusicFileName = string.Empty;

    public void InitSelectMusic()
    {
        // Volume is restored to the BGM option only while a preview is active.
        if (isActive)
        {
            AppAudioSourceBase Source = ContentsBehaviour<AppAudioManager>.Instance.GetSource(AppAudioManager.AUDIO_TYPE.BGM);
            if (null != Source)
            {
                Source.volume = Cache.kvsOption.bgmVolume;
            }
        }
    }

    public void ChangeBGM(MstLiveMusicData mstMusicData)
    {

        // null か Mp3FileNameが無い場合
        if (mstMusicData == null || string.IsNullOrEmpty(mstMusicData.shortMp3FileName))
        {
            StopMusic();
        }
        else if (playingMusic != mstMusicData || ContentsBehaviour<AppAudioManager>.Instance.playedBgmId > 0)
        {
            isActive = true;
            playingMusic = mstMusicData;
            reserveMusicFileName = mstMusicData.shortMp3FileName;
            // Fades to 0 over 0.5 seconds; the new file starts in EndFadeOutBgm.
            ContentsBehaviour<AppAudioManager>.Instance.FadeOutBgm(0.5f, 0f, EndFadeOutBgm);
        }
    }

    private void EndFadeOutBgm()
    {
        PlayNewMusic();
    }

    private void PlayNewMusic()
    {
        if (isActive == false)
        {
            return;
        }
        // An inactive object does not start the reserved track, though isActive stays set.
        if (gameObject.activeInHierarchy == false)
        {
            return;
        }

        if (ContentsBehaviour<AppAudioManager>.Instance == null)
        {
            return;
        }

        AppAudioSourceBase bgm = ContentsBehaviour<AppAudioManager>.Instance.GetSource(AppAudioManager.AUDIO_TYPE.BGM);
        if (bgm == null)
        {
            return;
        }

        AppDebug.Log("========PlayNewMusic=========", "Develop");

        ContentsBehaviour<AppAudioManager>.Instance.PlayBgm(reserveMusicFileName, null,Cache.CACHE_TYPE.SCENE, false);
        ContentsBehaviour<AppAudioManager>.Instance.FadeInBgm(0.5f, null);
    }

    /// <summary>
    /// Musicの再生を止める
    /// </summary>
    public void StopMusic()
    {
        AppDebug.Log("===========StopMusic============", "Develop");
        isActive = false;
        playingMusic = null;
        if (ContentsBehaviour<AppAudioManager>.Instance == null)
        {
            return;
        }
        ContentsBehaviour<AppAudioManager>.Instance.InitVolume();
        ContentsBehaviour<AppAudioManager>.Instance.StopBgm();
    }


    /// <summary>
    /// Musicの再生を徐々に停止する
    /// </summary>
    public void FadeOutMusic(float fadeTime = 0.5f, System.Action endFade = null)
    {
        // Clears playingMusic but not isActive, so a following ChangeBGM with the same song starts
        // it again.
        this.playingMusic = null;
        ContentsBehaviour<AppAudioManager>.Instance.FadeOutBgm(fadeTime, 0f, endFade);
    }

    private void OnDestroy()
    {
        AppDebug.Log("===========Destroy.MusicController============", "Develop");
        playingMusic = null;
        isActive = false;
    }
}

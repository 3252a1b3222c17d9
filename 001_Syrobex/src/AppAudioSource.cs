/*
 * Wraps a Unity AudioSource and plays clips by file path. A clip is taken from the preload cache
 * first, then loaded from Resources, and added to the cache when found. If neither has it, an
 * AudioAccess request is queued through AccessMonoManager, and playback starts from its completion
 * callback. A play-reservation flag lets Stop cancel a load that is still pending. For non-looping
 * clips, a coroutine waits for playback to end and then runs the end callback.
 */
using System.IO;
using System.Collections;
using UnityEngine;

public class AppAudioSource : AppAudioSourceBase
{
    private enum PLAY_TYPE
    {
        PLAY,
        PLAY_ONESHOT,
    }

    public AudioSource source;

    [SerializeField] bool isStreaming;

    /// <summary>
    /// Set while an asynchronous load for Play is pending, and cleared by Stop so that a late load
    /// result does not start playing.
    /// </summary>
    bool isPlayReservation = false;
    string filePath = string.Empty;
    Cache.CACHE_TYPE cacheType = Cache.CACHE_TYPE.PANEL;

    public override float volume
    {
        get
        {
            return source.volume;
        }
        set
        {
            source.volume = value;
        }
    }

    public override bool isPlaying
    {
        get
        {
            return source.isPlaying;
        }
    }

    public override float time
    {
        get
        {
            return source.time;
        }
        set
        {
            Debug.LogError("TODO");
        }
    }

    public override void Stop()
    {
        base.Stop();

        Reset();
        source.Stop();
        source.clip = null;
        if (cacheType == Cache.CACHE_TYPE.ONCE)
        {
            // Clips cached as ONCE are not needed again, so memory is collected as soon as the
            // source stops.
            ContentsBehaviour<AppManager>.Instance.MemoryGCCollect(true);   //音が消えるのがわかっているのでアンロードする
        }
        isPlayReservation = false;
    }

    /// <summary>
    /// Clip取得
    /// </summary>
    private AudioClip GetClip(string _filePath, Cache.CACHE_TYPE _cacheType)
    {
        // Stores the path and cache type, which Play logs and Stop checks later.
        this.filePath = _filePath;
        this.cacheType = _cacheType;

        AudioClip clip = Cache.GetPreLoadAudioClip(this.filePath);
        //プレロードしたデータがあればそれを使う
        if (null != clip)
        {
            return clip;
        }

        string file = DEFINE_FILE.RESOURCE_DIRS[DEFINE_FILE.RESOURCE_TYPE.AUDIO_CLIP] + filePath;

        //拡張子をapp内で保持して付け替えるようにした
        string ext = System.IO.Path.GetExtension(filePath);
        if (!string.IsNullOrEmpty(ext))
        {
            // Resources.Load takes paths without an extension, so "bgm/a.ogg" becomes "bgm/a".
            file = file.Replace(ext, string.Empty);
        }
        clip = Resources.Load(file) as AudioClip;

        if (null != clip)
        {
            Cache.AddPreLoadAudioClip(this.filePath, clip, this.cacheType);
        }

        return clip;
    }

    public override void PlayOneShot(string filePath, Cache.CACHE_TYPE cacheType = Cache.CACHE_TYPE.PANEL, bool forceStop = true)
    {
        if (string.IsNullOrEmpty( filePath ) )
        {
            return;
        }

        // When the volume is zero or below, the clip is not loaded or played at all.
        if (volume <= 0)
        {
            return;
        }

        var clip = this.GetClip(filePath, cacheType);
        if (null == clip)
        {
            // The current sound is cut only when the clip must be loaded asynchronously; a cached
            // clip overlaps through PlayOneShot.
            if (forceStop)
            {
                this.source.Stop();
            }

            AudioAccess access = new AudioAccess(filePath, (AudioAccess aac, AudioClip loadedClip) =>
            { 
                this.PlayOneShot(loadedClip);
            },null,this.isStreaming);
            access.cacheType = cacheType;
            ContentsBehaviour<AccessMonoManager>.Instance.AccessSet(access);
        }
        else
        {
            this.PlayOneShot(clip);
        }
    }

    public void PlayOneShot(AudioClip clip)
    {
        source.PlayOneShot(clip);
    }

    public override void Play(string filePath, System.Action callback = null, Cache.CACHE_TYPE cacheType = Cache.CACHE_TYPE.PANEL)
    {
        if (string.IsNullOrEmpty(filePath))
        {
            return;
        }

        AudioClip clip = this.GetClip(filePath, cacheType);
        if (null == clip)
        {
            this.isPlayReservation = true;
            AudioAccess access = new AudioAccess(filePath, (AudioAccess aac, AudioClip loadedClip) =>
            {
                // If Stop ran while the clip was loading, the flag is false and the loaded clip is
                // dropped.
                if (this.isPlayReservation)  //Stopが呼ばれたらキャンセル
                {
                    Play(loadedClip, callback);
                }

                this.isPlayReservation = false;
            },
            (Access ac) =>
            {
                // A failed load goes through Stop, which also clears the reservation.
                Stop();
            }, this.isStreaming);
            access.cacheType = cacheType;
            ContentsBehaviour<AccessMonoManager>.Instance.AccessSet(access);
        }
        else
        {
            Play(clip, callback);
        }
    }

    public void Play(AudioClip clip, System.Action callback = null)
    {
        AppDebug.Log("Play " + this.filePath, "Develop");
        this.source.Stop();

        this.source.clip = clip;
        this.source.Play();

        //Loopは終わらないので待つコールバックは呼ばない
        if (!this.source.loop)
        {
            // The callback passed in takes no arguments, so it is wrapped to fit the coroutine's
            // end action.
            StartCoroutine(this.WaitPlayAudioRemove(clip, (source) =>
            {
                if (null != callback)
                {
                    callback();
                }
            }, false));
        }
    }

    /// <summary>
    /// 再生
    /// </summary>
    public void PlayClip(AudioClip clip, System.Action<AppAudioSource> endAction = null, bool isAutoRemove = false)
    {
        source.Stop();

        source.clip = clip;
        source.Play();

        //Loopは終わらないので待つコールバックは呼ばない
        if (!source.loop)
        {
            // The coroutine is started only when there is an end action to run or a clip to
            // unload.
            if (endAction != null || isAutoRemove)
            {
                StartCoroutine(WaitPlayAudioRemove(clip, endAction, isAutoRemove));
            }
        }
    }

    /// <summary>
    /// 再生終了待ち
    /// </summary>
    IEnumerator WaitPlayAudioRemove(AudioClip clip, System.Action<AppAudioSource> endAction, bool isAutoRemove)
    {
        // Checks once per frame; Stop or the clip ending both end the wait.
        while (source.isPlaying)
        {
            yield return null;
        }

        if (isAutoRemove && null != clip)
        {
            // Frees the clip's sample data after playback, but only when auto-remove was
            // requested.
            clip.UnloadAudioData();
        }

        if (null != endAction)
        {
            endAction(this);
        }
    }
}

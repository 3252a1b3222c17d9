/*
 * Plays CRI cues through a CriAtomSource behind the AppAudioSourceBase interface. Before each play
 * it has AppCriAtom load the ACB file named after the cue sheet into this component's bind group.
 * With isResetBind set, it also releases the sheet it loaded last time. With isSingle set, it
 * stops whatever was playing. Volume and the playing state map straight to the CriAtomSource. An
 * optional callback runs from a coroutine once playback leaves the preparing and playing states.
 * RePlays restarts remembered looping cues on every instance in the scene.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using System;

public class AppCriAtomSourse : AppAudioSourceBase
{
    public bool isSingle;

    [SerializeField, DisplayName("bindのリセット")]
    bool isResetBind;

    public CriAtomSource source;

    [SerializeField, DisplayName("acbファイルの対象フォルダ")]
    string criFileFolder = string.Empty;

    [SerializeField, DisplayName("Bind設定")]
    AppCriAtom.BIND_TYPE bindType = AppCriAtom.BIND_TYPE.TEMP;

    /// <summary>
    /// Holds the full ACB path ("folder/sheet.acb") rather than the sheet name, because that is the
    /// key AppCriAtom stored when the file was added.
    /// </summary>
    string preSheetName = string.Empty;

    /// <summary>
    /// The cue last started by Play; RePlay uses it, and Stop clears it.
    /// </summary>
    public string currentName { get; protected set; }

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

    /// <summary>
    /// Uses the CriAtomSource assigned in the inspector, else one on the same object, else adds a
    /// new one.
    /// </summary>
    void Awake()
    {
        if (source == null)
        {
            source = GetComponent<CriAtomSource>();
        }

        if (source == null)
        {
            source = gameObject.AddComponent<CriAtomSource>();
        }
    }

    public override bool isPlaying
    {
        get
        {
            if (source.status.Equals(CriAtomSource.Status.Playing))
            {
                return true;
            }

            // Prep counts as playing, so a cue that is still being prepared is not mistaken for a
            // finished one.
            if (source.status.Equals(CriAtomSource.Status.Prep))
            {
                return true;
            }
            return false;
        }
    }

    public bool isEnd
    {
        get
        {
            return source.status.Equals(CriAtomSource.Status.PlayEnd);
        }
    }

    public override void Stop()
    {
        base.Stop();
        AppDebug.Log("stop:" + this.gameObject.name);

        source.Stop();

        // Clearing cueName lets the looping check in Play start the same cue again after a stop.
        source.cueName = string.Empty;
        currentName = string.Empty;

        Reset();
    }

    public static void RePlays()
    {
        var atomSourses = FindObjectsOfType<AppCriAtomSourse>();
        foreach (var atomSourse in atomSourses)
        {
            atomSourse.RePlay();
        }
    }

    /// <summary>
    /// Restarts only a remembered looping cue that is not currently Playing; one-shot cues are
    /// never restarted.
    /// </summary>
    public void RePlay()
    {
        if (!string.IsNullOrEmpty(currentName))
        {
            if (source.status == CriAtomSource.Status.Playing)
            {
                return;
            }

            if (!source.loop)
            {
                return;
            }

            source.cueName = currentName;
            source.Play();
        }
    }

    public override void PlayOneShot(string cueName, Cache.CACHE_TYPE cacheType = Cache.CACHE_TYPE.PANEL, bool forceStop = true)
    {
        // The sheet name is the cue name, so a one-shot expects an ACB named after its cue.
        string sheetName = cueName;
        if (forceStop)
        {
            source.Stop();
        }

        Play(sheetName, cueName);
    }

    public override void Play(string cueName, Action callback, Cache.CACHE_TYPE cacheType = Cache.CACHE_TYPE.PANEL)
    {
        this.Play(cueName, cueName, callback);
    }

    public void Play(string sheetName, string cueName, Action callback = null)
    {
        // A looping source already set to this cue is left running, so asking again for the same
        // BGM does not restart it.
        if (source.loop)
        {
            if (cueName.Equals(source.cueName))
            {
                return;
            }
        }

        if (isSingle)
        {
            source.Stop();
        }

        if (isResetBind)
        {
            // On the first call preSheetName is empty, and AppCriAtom returns without doing
            // anything because that name is not listed.
            ContentsBehaviour<AppCriAtom>.Instance.RemoveAcbFile(preSheetName, this.bindType);
        }

        // For example, criFileFolder "Sound/BGM" and sheet "title" give "Sound/BGM/title.acb",
        // which AppCriAtom loads as the cue sheet "title" to match cueSheet below.
        string fileName = Path.Combine(criFileFolder, sheetName + ".acb");
        ContentsBehaviour<AppCriAtom>.Instance.AddAcbFile(fileName, this.bindType);

        source.cueSheet = sheetName;
        source.cueName = cueName;
        source.Play();
        // currentName and preSheetName are updated only after Play is called, so the next call
        // releases this sheet.
        currentName = cueName;
        preSheetName = fileName;

        if (callback != null)
        {
            StartCoroutine(CheckPlayEnd(cueName, callback));
        }
    }

    /// <summary>
    /// First waits out Prep, then waits while isPlaying is true. The callback runs for any status
    /// after that, including Error. getPlaySource runs only when the status is not Error.
    /// </summary>
    IEnumerator CheckPlayEnd(string cueName, Action callback, Action<AppAudioSourceBase> getPlaySource = null)
    {
        while (source.status.Equals(CriAtomSource.Status.Prep))
        {
            yield return null;
        }

        while (isPlaying)
        {
            yield return null;
        }

        if (callback != null)
        {
            callback.Invoke();
        }

        if (!source.status.Equals(CriAtomSource.Status.Error) && getPlaySource != null)
        {
            getPlaySource(this);
        }
    }

    /// <summary>
    /// Pauses or resumes the source together with the application.
    /// </summary>
    protected void OnApplicationPause(bool pause)
    {
        source.Pause(pause);
    }
}

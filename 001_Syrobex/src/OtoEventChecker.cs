/*
 * Lays out a marker for each tap and tap-jump note of an event sequence on per-line parents inside
 * an NGUI scroll panel, then plays the music while sliding the panel so the markers pass in time
 * with the audio clock. InitEventChecker must run first: it records the panel's base position and
 * clip once, resets rotation and speed, and builds the markers through MakeEventCheckItems.
 * PlayMusic creates a fresh audio player on each start. SkipBgm restarts playback and seeks to the
 * sample that matches the current scroll position, and Update turns the running clock back into a
 * panel offset. OnPushEnd releases the audio, destroys the markers and hides the object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class OtoEventChecker : OtoBehavior
{
    public UIPanel scrollerRoot;
    /// <summary>
    /// Base position, clip region and clip offset of scrollerRoot. They are captured on the first
    /// InitEventChecker call only and restored whenever playback or the marker layout resets to the
    /// top.
    /// </summary>
    Vector3 scrollerBasePosition;
    Vector4 scrollerBaseClipping;
    Vector2 scrollerBaseOffset;
    bool isAwaked;

    public OtoEventCheckMarker prfbMarker;
    public Transform[] trnLineParents;
    public Transform[] trnTempoLines;

    /// <summary>
    /// Scales both the tempo lines and the beat spacing: one beat spans cellHeight * cellHeightRate
    /// local units of panel travel.
    /// </summary>
    public float cellHeightRate = 1f;

    public string strFormatLblSppeed = "速度x{0}";
    /// <summary>
    /// Pitch factors cycled by OnPushSpeedChange; the selected one is also shown through
    /// strFormatLblSppeed.
    /// </summary>
    public float[] speedList = new float[]{1f,1.5f, 2f};

	public ListDisplayChecker displayChecker;
    public UILabel lblSpeed;
	int nowSpeedIdx;
    OtoEventData.EventSequence musicSequence;

	OtoEventList eventList;
	/// <summary>
	/// Maps each note event to its marker so that a tap-jump marker can find the marker of the note
	/// it jumps from.
	/// </summary>
	Dictionary<OtoNoteEvent, OtoEventCheckMarker> eventCheckerList;

    float cellHeight = 46.75f;
    bool isRotated = false;
    public TweenRotation tweenRotate;

    public void InitEventChecker(
        OtoEventData.EventSequence musicSequence, 
        OtoStageConf conf,
        AudioClip audiolcip
        )
    {
        isPlayed = false;
        isPlaying = false;
        // Snaps the rotation back to zero and plays the tween in the unrotated direction, so a
        // re-initialised checker starts upright.
        tweenRotate.transform.localEulerAngles = Vector3.zero;
        isRotated = false;
        tweenRotate.Play(isRotated);
        // Later calls keep the first captured values, so a panel left scrolled by an earlier
        // session still returns to its original place.
        if( !isAwaked ) {
            if( scrollerRoot != null ) {
                scrollerBasePosition = scrollerRoot.transform.localPosition;
                scrollerBaseOffset = scrollerRoot.clipOffset;
                scrollerBaseClipping = scrollerRoot.baseClipRegion;
            }
            isAwaked = true;
        }

        this.musicClip = audiolcip;
        this.musicSequence = musicSequence;
        
        nowSpeedIdx = 0;
        SetSpeed();
        MakeEventCheckItems( this.musicSequence, conf );
    }

    

    /// <summary>
    /// Rebuilds every marker from scratch. The panel is returned to its base state and any
    /// SpringPanel is destroyed first, so a running spring animation cannot pull the panel away
    /// again.
    /// </summary>
    void MakeEventCheckItems(OtoEventData.EventSequence musicSequence, OtoStageConf conf)
    {
        if( scrollerRoot != null ) {
            scrollerRoot.transform.localPosition = scrollerBasePosition;
            scrollerRoot.baseClipRegion = scrollerBaseClipping;
            scrollerRoot.clipOffset = scrollerBaseOffset;

            SpringPanel panelSpring = scrollerRoot.GetComponent<SpringPanel>();
            if( panelSpring != null ) {
                Destroy(panelSpring);
            }
        }

        

        eventList = new OtoEventList(48000, 1);
        eventList.ReadEventSequence( musicSequence, conf);

        eventCheckerList = new Dictionary<OtoNoteEvent, OtoEventCheckMarker>();

        foreach( var tempoLine in trnTempoLines ) {
            Vector3 localScale = tempoLine.localScale;
            localScale.y = cellHeightRate;
            tempoLine.localScale = localScale;
        }

        // Only tap and tap-jump notes get a marker; other event and note types are skipped.
        foreach ( OtoEvent ev in eventList.getEvents) {
            var noteEv = ev as OtoNoteEvent;
            if (noteEv != null)
            {
                if( (noteEv is OtoTapNoteEvent) || (noteEv is OtoTapJumpNoteEvent) ){
                    
                    // lineNumber indexes trnLineParents directly, so a line outside the array
                    // throws IndexOutOfRangeException.
                    var checker = InstantiateObjects( prfbMarker.gameObject, trnLineParents[noteEv.lineNumber] ).GetComponent<OtoEventCheckMarker>();
                    checker.gameObject.SetActive(true);
                    checker.InitCheckMarker(
                        noteEv, 
                        eventList.Tempo(noteEv.Spans.From), 
                        cellHeight * cellHeightRate, 
                        CheckMovedMarker 
                    );
                    if( displayChecker != null ) {
                        displayChecker.AddTarget( checker.transform );
                    }

                    // Dictionary.Add throws on a duplicate note event.
                    eventCheckerList.Add( noteEv, checker );
                    // The origin marker must already be in the dictionary. That holds only when
                    // the origin note comes earlier in getEvents and is itself a tap or tap-jump
                    // note; otherwise the lookup throws KeyNotFoundException.
                    if( noteEv is OtoTapJumpNoteEvent ) {
                        OtoTapJumpNoteEvent jumpNoteEv = (OtoTapJumpNoteEvent)noteEv;
                        OtoNoteEvent fromEv = jumpNoteEv.jumpFromEvent;
                        checker.SetJumpEvent( eventCheckerList[fromEv] );
                    }
                }
            }
        }
    }

    void CheckMovedMarker(OtoEventCheckMarker checkMarker)
    {

    }

    public void OnPushRotate()
    {
        if( tweenRotate == null ) { return; }
        isRotated = !isRotated;
        tweenRotate.Play(isRotated);
    }

    public void OnPushEnd()
    {
        if( audioPlayer != null ) {
            audioPlayer.DeleteBgm();
        }
        if( eventCheckerList != null ) {
            foreach( var vals in eventCheckerList ) {
                if( vals.Value != null ) {
                    Destroy( vals.Value.gameObject );
                }
            }
            
            eventCheckerList.Clear();
        }


        gameObject.SetActive(false);
    }

    /// <summary>
    /// Negative indexes are raised to 0 before the step, and SetSpeed wraps the result, so with
    /// three speeds the index runs 0, 1, 2, 0.
    /// </summary>
    public void OnPushSpeedChange()
    {
        if( nowSpeedIdx <= 0 ) { nowSpeedIdx = 0; }
        nowSpeedIdx++;
        SetSpeed();
    }

    void SetSpeed()
    {
        if( nowSpeedIdx >= speedList.Length ) {
            nowSpeedIdx = 0;
        }
        if( lblSpeed != null ) {
            lblSpeed.text = string.Format( strFormatLblSppeed, speedList[nowSpeedIdx] );
        }
        if ( audioPlayer != null ) {
            if ( 0 <= nowSpeedIdx && nowSpeedIdx < speedList.Length) {
                audioPlayer.SetPitch(speedList[nowSpeedIdx]);
            }
        }
    }

    /// <summary>
    /// Latest audio clock value from UpdateBgmClock. PlayMusic sets it to 0, and SkipBgm waits for
    /// it to become positive.
    /// </summary>
    int now = 0;
    /// <summary>
    /// isPlaying is true while Update follows the clock, and isPlayed becomes true once any
    /// playback has started. isSkip is set while SkipBgm restarts and seeks; during that time
    /// Update leaves the panel alone.
    /// </summary>
    bool isPlaying = false;
    bool isPlayed = false;
    bool isSkip = false;

    /// <summary>
    /// Disables dragging so the user cannot fight the automatic scroll, deletes any earlier track
    /// and starts a new player from sample 0. The temporary stage conf only supplies the sheet name
    /// for musicClip and is destroyed right after.
    /// </summary>
    void PlayMusic(bool isResetPos)
    {
        if( scrollerRoot != null ) {
            if( isResetPos ) {
                scrollerRoot.transform.localPosition = scrollerBasePosition;
                scrollerRoot.baseClipRegion = scrollerBaseClipping;
                scrollerRoot.clipOffset = scrollerBaseOffset;
            }

            SpringPanel panelSpring = scrollerRoot.GetComponent<SpringPanel>();
            if( panelSpring != null ) {
                Destroy(panelSpring);
            }

            UIScrollView scrollView = scrollerRoot.GetComponent<UIScrollView>();
            scrollView.enabled = false;
        }

        if( isPlayed ) {
            audioPlayer.DeleteBgm();
        }

        audioPlayer = new OtoAudioPlayer();
        OtoStageConf conf = ScriptableObject.CreateInstance<OtoStageConf>();
        conf.BgmClip = musicClip;
        audioPlayer.InitMusicPlayer(
            conf.criBgmSheetName,
            eventList.InitialTempo,
            800
        );
        Destroy(conf);
        audioPlayer.StartBgm(0, 0);
        isPlaying = true;
        isPlayed = true;
        now = 0;

		// Reapplies the selected speed as pitch to the newly created player.
		SetSpeed();
    }


    AudioClip musicClip;
    OtoAudioPlayer audioPlayer;
    /// <summary>
    /// Before the first playback, a press starts from the current scroll position. During playback
    /// it pauses and hands the panel back to dragging. While paused it resumes from wherever the
    /// panel now sits.
    /// </summary>
    public void OnPushAutoScroll()
    {
        if(!isPlayed) {
            StartCoroutine( SkipBgm( posToSampleRate ) );
        }
        else {
            if( isPlaying ) {
                isPlaying = false;
                audioPlayer.Pause();

                UIScrollView scrollView = scrollerRoot.GetComponent<UIScrollView>();
                Vector2 clipOffset = scrollerRoot.clipOffset;
                // Update moves only the panel's position, so the clip offset is set to the negated
                // y to line the clip up with it before dragging is re-enabled.
                clipOffset.y = -scrollerRoot.transform.localPosition.y;
                scrollerRoot.clipOffset = clipOffset;
                scrollView.enabled = true;
            }
            else {
                // posToSampleRate is evaluated here, before the coroutine starts, so the resume
                // point is the scroll position at the moment of the press.
                StartCoroutine( SkipBgm( posToSampleRate ) );
                UIScrollView scrollView = scrollerRoot.GetComponent<UIScrollView>();
                scrollView.enabled = false;
                SpringPanel panelSpring = scrollerRoot.GetComponent<SpringPanel>();
                if( panelSpring != null ) {
                    Destroy(panelSpring);
                }
            }
        }
    }


    public void OnPushPlayFromFirst()
    {
        isSkip = false;
        PlayMusic(true);
    }

    /// <summary>
    /// Restarts playback without moving the panel and waits until the clock has passed 0, so the
    /// player is running. It then seeks to targetTime and keeps isSkip set for one more frame after
    /// the seek.
    /// </summary>
    IEnumerator SkipBgm(int targetTime) {
        Debug.Log("SkipBgm:" + targetTime);
        isSkip = true;
        PlayMusic( false );
        yield return null;
        while( now <= 0 ) { yield return null; }
        audioPlayer.SkipBgm( targetTime );
        yield return null;
        isSkip = false;
    }

    /// <summary>
    /// Inverse of the mapping in Update, using the first tempo. With cellHeight 46.75,
    /// cellHeightRate 1 and 24000 samples per beat, a panel 93.5 units below its base gives 2
    /// beats, or 48000 samples. The cast truncates, and a panel above its base gives a negative
    /// value.
    /// </summary>
    int posToSampleRate
    {
        get
        {
            float diffY = scrollerBasePosition.y - scrollerRoot.transform.localPosition.y;
            return (int)( diffY * eventList.Tempo(0).SamplesPerBeat / 
                ( cellHeight * cellHeightRate ) );
        }
    }

    /// <summary>
    /// The whole clock value is divided by the samples per beat of the tempo at now, not summed
    /// segment by segment. With 24000 samples per beat, now = 24000 puts the panel 46.75 units
    /// below its base.
    /// </summary>
    void Update()
    {
		if( isPlaying ) {
            now = audioPlayer.UpdateBgmClock();

            if( isSkip == false ) {
                
                double move3 = now * cellHeight * cellHeightRate / eventList.Tempo(now).SamplesPerBeat;
                float yPos = scrollerBasePosition.y - (float)move3;
                // The panel only ever moves down here; a computed position above the current one
                // is ignored.
                if( yPos <= scrollerRoot.transform.localPosition.y ) {
					Vector3 locPos = scrollerRoot.transform.localPosition;
					locPos.y = yPos;
					scrollerRoot.transform.localPosition = locPos;
                }
            }
        }
    }
}

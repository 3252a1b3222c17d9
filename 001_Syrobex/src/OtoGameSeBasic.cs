/*
 * Plays gameplay sound effects and character voices through Unity AudioSources: one per SE type
 * that has a clip, a looping source for the long-press sound, and one for voices. SE clips come
 * from the stage configuration and play as one-shots at half the requested volume. Voices are
 * chained by a timer: playing a clip records its length, and UpdateGameSe, called each frame,
 * waits that long before starting the next queued clip.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using System.Linq;		// これ追加しないと Where とかが使えないよ

public class OtoGameSeBasic : OtoGameSe
{
	/// <summary>
	/// Holds sources only for types whose clip was non-null at construction; PlaySe uses it to
	/// decide whether a type can sound.
	/// </summary>
	private Dictionary<SE_TYPE, AudioSource> audioSourceItems;
	private Dictionary<SE_TYPE, AudioClip> audioClipItems;
	private AudioSource audioSourceLongHolding;
	
	private const float SE_VOLUME_RATE = 0.5f; // 音量バランス調整（暫定）

    private struct VoiceSet
    {
        public AudioClip clip;
        public Action action;
    }

    public OtoGameSeBasic(OtoStageConf conf)
        : base(conf)
    {
        InitVoice(conf);

        this.audioSourceItems = new Dictionary<SE_TYPE, AudioSource>();
        this.audioClipItems = new Dictionary<SE_TYPE, AudioClip>();

		
		AppDebug.Log(conf.bgmMixerGroup + ":" + conf.seMixerGroup + ":" + conf.voiceMixerGroup, AppDebug.TraceLv.Develop);
		
		this.audioClipItems.Add( SE_TYPE.GREAT,			conf.SeTapGreat );
		this.audioClipItems.Add( SE_TYPE.GOOD,			conf.SeTapGood );
		this.audioClipItems.Add( SE_TYPE.BAD,			conf.SeTapBad );
		this.audioClipItems.Add( SE_TYPE.MISS,			conf.SeMissed );
		this.audioClipItems.Add( SE_TYPE.SKILL_FIRE,	conf.SeSkillFire );
		this.audioClipItems.Add( SE_TYPE.TAP,			conf.SeTap );
		this.audioClipItems.Add( SE_TYPE.MARKER_POMP,	conf.SeMarkerPomp );
		this.audioClipItems.Add( SE_TYPE.MARKER_ITEM,	conf.SeMarkerItem );

		// 存在するクリップだけ AudioSource を作成しておく
		foreach( SE_TYPE type in System.Enum.GetValues(typeof(SE_TYPE)) )
		{
			// Types missing from audioClipItems, such as the enemy attack, item and fever types,
			// or types with a null clip get no source and are ignored by PlaySe.
			if( this.audioClipItems.ContainsKey(type) && this.audioClipItems[type] != null )
			{
				this.audioSourceItems.Add( type, MakeAudioSource( type.ToString(), false, conf.seMixerGroup ) );
			}
		}
		
		this.audioSourceLongHolding = MakeAudioSource("Looping", true, conf.seMixerGroup );
		this.audioSourceLongHolding.clip = conf.SeLongMarkerHolding;
	}

	/// <summary>
	/// Each call creates a new GameObject named "Se.Source." plus the given name. playOnAwake is
	/// off, so nothing sounds until Play or PlayOneShot.
	/// </summary>
	protected AudioSource MakeAudioSource(string sourceName, bool isLoog = false, AudioMixerGroup mixcerGroup = null )
	{
		GameObject obj = new GameObject("Se.Source." + sourceName);
		var source = obj.AddComponent<AudioSource>();
		source.loop = isLoog; // AndroidはLoop使えなさそう
		source.playOnAwake = false;
		source.outputAudioMixerGroup = mixcerGroup;
		return source;
	}

	/**
	 * SE出力オブジェクトを削除する
	 */
	override public void DeleteSe()
	{
		// audioClipItemsをクリアする前にResourceChangeStageで_sourceList_seに放り込まないとリソース負荷が重くなる
		if( this.audioClipItems != null )
		{
			// Only the clip table is released here; the AudioSource objects and the voice queue
			// are left as they are.
			this.audioClipItems.Clear();
			this.audioClipItems = null;
		}
	}

	override protected void PlayLongMarker(float volume)
	{
		this.audioSourceLongHolding.Play();
		this.audioSourceLongHolding.volume = volume * SE_VOLUME_RATE;
	}

	override protected void StopLongMarker()
	{
		this.audioSourceLongHolding.Pause();
		this.audioSourceLongHolding.volume = 0;
	}

	override public void PlaySe( SE_TYPE seType, float volume )
	{
		if( this.audioSourceItems.ContainsKey(seType) ){
			// Worked example: PlayTapSe with MISS at 1.0 passes 0.5 here, and the source plays at
			// 0.25. PlayOneShot lets repeats of the same SE overlap.
			this.audioSourceItems[seType].volume = volume * SE_VOLUME_RATE;
			this.audioSourceItems[seType].PlayOneShot( this.audioClipItems[seType] );
		}
	}

    private void InitVoice( OtoStageConf conf)
    {
        this.waitTime = 0;
        this.isVoicePlaying = false;
        this.audioSourceCharaVoice = MakeAudioSource( "Voice", false, conf.voiceMixerGroup );
        // Voice volume is the user's option value halved. PlayVoice reads it again before each
        // clip, so an option change takes effect on the next voice.
        this.audioSourceCharaVoice.volume = Cache.kvsOption.musicVoiceVolume * VOICE_VOLUME_RATE;
    }

	private Queue<VoiceSet> playVoiceQueue = new Queue<VoiceSet>();

    private bool isVoicePlaying;
    private float nowTime;
    private float waitTime;

	private AudioSource audioSourceCharaVoice;
	private const float VOICE_VOLUME_RATE = 0.5f; // 音量バランス調整（暫定）

	public override void UpdateGameSe()
	{	
        // While a voice chain is active, nowTime accumulates frame time. Once it passes waitTime,
        // the next queued clip starts, or the chain ends if the queue is empty.
        if (this.isVoicePlaying)
        {
            this.nowTime += Time.deltaTime;
            if (this.nowTime > this.waitTime)
            {
                this.nowTime = 0;
                if (this.playVoiceQueue.Count > 0)
                {
                    PlayVoice(this.playVoiceQueue.Dequeue());
                }
                else
                {
                    this.isVoicePlaying = false;
                }
            }
        }
	}

    public override void PlayVoice(OtoChar chara, VOICE_TYPE voiceType)
    {
    }

    // 単純にキューに積む場合
    private void AddVoiceQueue(AudioClip clip)
    {
        // An idle player starts the clip at once; otherwise the clip waits in playVoiceQueue until
        // UpdateGameSe reaches the end of the current one.
        if (!this.isVoicePlaying)
        {
            PlayVoice(clip);
        }
        else
        {
            VoiceSet set;
            set = new VoiceSet();
            set.clip = clip;

            this.playVoiceQueue.Enqueue(set);
        }
    }

    private void PlayVoice(VoiceSet voiceSet)
    {
        PlayVoice(voiceSet.clip);
    }

    private void PlayVoice(AudioClip clip)
    {

        // A null clip plays nothing and sets waitTime to 0, so an active chain moves on at the
        // next update. A real clip sets the wait to its length in seconds.
        if (clip != null)
        {
            audioSourceCharaVoice.volume = Cache.kvsOption.musicVoiceVolume * VOICE_VOLUME_RATE;
            audioSourceCharaVoice.PlayOneShot(clip);
        }

        if (clip != null)
        {
            this.isVoicePlaying = true;
            this.waitTime = clip.length;
        }
        else
        {
            this.waitTime = 0;
        }
    }

	/**
	 * フレームワークのみ使います、マスターに存在しない場合は。容量削減しないといけないのでonly1からこっちに移行してください
	 */ 
	private void PlayFrameWorkVoice(OtoChar chara, VOICE_TYPE voiceType)
	{
		// The card must exist in master data. Each game-end rank maps to a fixed conversation id
		// passed to AppAudioManager; other voice types leave it at 0 and play nothing.
		if (Cache.mst.card.ContainsKey(chara.cardId))
		{
			MstCardData mstCardData = Cache.mst.card[chara.cardId];
			int soundId = 0;
			switch (voiceType) 
			{
			case VOICE_TYPE.GAME_END_S: soundId = 2114; break;
			case VOICE_TYPE.GAME_END_A: soundId = 2113; break;
			case VOICE_TYPE.GAME_END_B: soundId = 2112; break;
			case VOICE_TYPE.GAME_END_C: soundId = 2111; break;
		}

		if(soundId > 0)
			{
				// 有利不利の有無に関わらず「会話IDで直接指定」してボイスを再生する
				AppAudioManager.PlayRandomVoiceByType(mstCardData.charaData, soundId, null, mstCardData.costumeId, 0);
			}
		}
	}
}

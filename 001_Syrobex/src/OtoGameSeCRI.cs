/*
 * Plays gameplay sound effects and character voices through CRI Atom cue sheets. Setup loads the
 * live SE sheet into one source per SE type plus a looping long-press source. It then gathers each
 * player character's skill voices and the optional friendship voice, binding the voice cue sheets
 * whose files exist locally. Voices go through one CriAtomSource: AddVoiceQueue starts or queues a
 * voice, and UpdateGameSe, called each frame, starts the next when the source reports it finished
 * or failed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Collections;
using UnityEngine;
using System.Linq;		// これ追加しないと Where とかが使えないよ
using UnityEngine.Audio;

public class OtoGameSeCRI : OtoGameSe
{
	private CriAtom criAtom;
	/// <summary>
	/// Used as the SE cue sheet when the configuration gives no criSeSheetName.
	/// </summary>
	private string sheetName = "LiveMusic";
	/// <summary>
	/// Records every cue sheet this player added, SE and voice alike, so DeleteSe can remove them.
	/// </summary>
	protected List<string> addedCueSheetNameList = new List<string>();
	protected CriAtomSource longSource;

	protected CriAtomSource voiceSource;

	private AudioSource audioSourceCharaVoice;

	/// <summary>
	/// Sheet and cue names are resolved from master data when the set is built in InitVoice, not
	/// when it plays.
	/// </summary>
	protected struct VoiceSet
	{
		public MstCharaData charaData;
		public int resourceId;
		public string sheetName;
		public string cueName;
		public Action action;

		public VoiceSet(MstCharaData _chara,int _resource, Action _action = null)
		{
			charaData	= _chara;
			resourceId	= _resource;
			action		= _action;

			MstVoiceResourceData voiceResource = Cache.mst.GetVoiceResource(resourceId,charaData);

			sheetName	= voiceResource.GetVoiceSheetName(charaData,voiceResource.resourceId);
			cueName		= voiceResource.GetVoiceFileName(charaData,voiceResource.resourceId);
		}
	}

	private Queue<VoiceSet> playVoiceQueue = new Queue<VoiceSet>();

	/// <summary>
	/// isVoicePlaying is true while a chain of voices is running or queued. nowVoicePlaying is true
	/// from a Play call until UpdateGameSe sees that playback end.
	/// </summary>
	protected bool isVoicePlaying;
	protected bool nowVoicePlaying;

	/// <summary>
	/// Keyed by card id. Each list holds that card's candidate voices, and AddVoiceQueue picks one
	/// per skill.
	/// </summary>
	private Dictionary<int, List<VoiceSet>> normalVoiceList;
	private Dictionary<int, List<VoiceSet>> leaderVoiceList;
	private List<VoiceSet> friendVoiceList;

	protected Dictionary<SE_TYPE, CriAtomSource> tapSourceData;
	protected Dictionary<SE_TYPE, string> seFileList;

	/// <summary>
	/// Sets up the tap SEs for the given sheet only; no voice source or voice lists are created.
	/// </summary>
	public OtoGameSeCRI(string seSheetName)
	{
		this.sheetName = seSheetName;
		this.InitTapSe(seSheetName);
	}

    public OtoGameSeCRI(OtoStageConf conf)
        : base(conf)
    {
		// カードの音声用のSEを使いたい場合。InitTapゲーム終了時等に切り替えるとマジック
		// ワンなどの過去バージョンの曲が再生時にエラーになる。教会は新旧共用で音いらないという仕様を回避

		if (!String.IsNullOrEmpty(conf.criSeSheetName)) {
			this.sheetName = conf.criSeSheetName;
		}

		// InitTapSe must come before InitVoice, because it resets addedCueSheetNameList and
		// InitVoice appends voice sheets to it.
		InitTapSe (this.sheetName);

        InitVoice(conf);
    }

	public virtual void InitTapSe(string sheetName)
	{

		this.seFileList = new Dictionary<SE_TYPE, string>(){
			{SE_TYPE.GREAT,		DEFINE_FILE.MUSIC.SE_PATHS[DEFINE_FILE.MUSIC.SE_TYPE.TAP_PERFECT]},
			{SE_TYPE.GOOD,		DEFINE_FILE.MUSIC.SE_PATHS[DEFINE_FILE.MUSIC.SE_TYPE.TAP_GOOD]},
			{SE_TYPE.BAD,		DEFINE_FILE.MUSIC.SE_PATHS[DEFINE_FILE.MUSIC.SE_TYPE.TAP_BAD]},
			{SE_TYPE.MISS,		DEFINE_FILE.MUSIC.SE_PATHS[DEFINE_FILE.MUSIC.SE_TYPE.TAP_MISS]},
			{SE_TYPE.SKILL_FIRE,DEFINE_FILE.MUSIC.SE_PATHS[DEFINE_FILE.MUSIC.SE_TYPE.SKILL]},
			{SE_TYPE.TAP,		DEFINE_FILE.MUSIC.SE_PATHS[DEFINE_FILE.MUSIC.SE_TYPE.ONLY_TAP]},
			{SE_TYPE.MARKER_POMP,DEFINE_FILE.MUSIC.SE_PATHS[DEFINE_FILE.MUSIC.SE_TYPE.MARKER_POMP]},
			{SE_TYPE.MARKER_ITEM,DEFINE_FILE.MUSIC.SE_PATHS[DEFINE_FILE.MUSIC.SE_TYPE.MARKER_ITEM]},
		};

		string fileName = DEFINE_FILE.GetTempPathCriAcb(string.Format(DEFINE_FILE.FORMAT.CRI_LIVE_SE_ACB_PATH, sheetName));

		// Starting a new list here means a later call drops earlier records, so sheets added
		// before it would not be removed by DeleteSe.
		addedCueSheetNameList = new List<string>();
		CriAtom.AddCueSheet(sheetName, fileName, string.Empty);
		addedCueSheetNameList.Add(sheetName);

		this.tapSourceData = new Dictionary<SE_TYPE, CriAtomSource>();

		foreach(KeyValuePair<SE_TYPE, string> pair in seFileList)
		{
			GameObject obj = new GameObject( pair.Value );
			var source = obj.AddComponent<CriAtomSource>();
			source.playOnStart = false;
			source.cueSheet = sheetName;
			// The cue name is the file name without its extension, e.g. a path ending in
			// tap_good.wav gives the cue tap_good.
			var name = Path.GetFileNameWithoutExtension(pair.Value);
			source.cueName = name;
			source.loop = false;
			source.androidUseLowLatencyVoicePool = true; // (OpenSLのSE使用時)

			this.tapSourceData.Add(pair.Key, source );
		}

		{
			// The loop shares the SE sheet and uses the fixed cue SE_Long_Loop. With loop set, one
			// Play keeps it sounding until StopLongMarker.
			GameObject obj = new GameObject( "longSe" );
			this.longSource = obj.AddComponent<CriAtomSource>();
			longSource.loop = true;
			longSource.playOnStart = false;
			longSource.cueSheet = sheetName;
			longSource.androidUseLowLatencyVoicePool = true; // (OpenSLのSE使用時)
			longSource.cueName = "SE_Long_Loop";
		}
	}

	public override void DeleteSe()
	{
		// Destroys the source objects before removing the sheets they refer to; voice sheets in
		// the list are removed too.
		foreach(var source in this.tapSourceData.Values)
		{
			UnityEngine.Object.Destroy (source.gameObject);
		}
		this.tapSourceData.Clear();
		UnityEngine.Object.Destroy (this.longSource.gameObject);
		foreach (string cueSheetName in addedCueSheetNameList) {
			CriAtom.RemoveCueSheet( cueSheetName );
		}
	}

	override protected void PlayLongMarker(float volume)
	{
		// Volume is set before Play so the new playback starts at it. Unlike the Unity players, no
		// halving is applied.
		this.longSource.volume = volume;
		this.longSource.Play();
	}

	override protected void StopLongMarker()
	{
		this.longSource.Stop();
	}

	public override void PlaySe( SE_TYPE seType, float volume )
	{
		if( this.tapSourceData.ContainsKey(seType) ){
			this.tapSourceData[seType].volume = volume;
			this.tapSourceData[seType].Play();
		}
	}
	
	
	// Playerが決まってからまとめて登録する
	// ソースを分けるのは、音ループしてしまうので
	public void InitVoice(OtoStageConf conf)
	{
		// Friendship voices are bound first. Then each non-null player character with master data
		// adds its normal and leader skill voices to per-card lists.
		GameObject obj = new GameObject("voice");
		this.voiceSource = obj.AddComponent<CriAtomSource>();
		this.voiceSource.loop = false;
		this.voiceSource.playOnStart = false;

		this.BindFriendShipVoice(conf);

		this.isVoicePlaying = false;
		this.nowVoicePlaying = false;
		
		// 通常スキルボイス
		this.normalVoiceList = new Dictionary<int, List<VoiceSet>>();
		// リーダースキルボイス
		this.leaderVoiceList = new Dictionary<int, List<VoiceSet>>();

		// ボイスの格納場所
		Dictionary<int, List<MstVoiceData>> charaVoiceList = new Dictionary<int, List<MstVoiceData>>();
		
		foreach(var chara in conf.CharPlayer)
		{
			if(chara != null)
			{
				var charaData = Cache.mst.GetCharaData(chara.charaId);
				if(charaData != null)
				{
					// ボイスをセット
					if( chara.normalSkillVoices.Count > 0 )
					{
						if(!this.normalVoiceList.ContainsKey(chara.cardId))
						{
							this.normalVoiceList.Add(chara.cardId, new List<VoiceSet>());
						}

						foreach(var voice in chara.normalSkillVoices)
						{
							this.normalVoiceList[chara.cardId].Add( new VoiceSet(Cache.mst.GetCharaData(chara.charaId),voice.resourceId) );
						}
					}

					// 使用したリソースの格納
					if(chara.leaderSkillVoices.Count > 0)
					{
						if(!this.leaderVoiceList.ContainsKey(chara.cardId))
						{
							this.leaderVoiceList.Add(chara.cardId, new List<VoiceSet>());
						}

						foreach(var voice in chara.leaderSkillVoices)
						{
							this.leaderVoiceList[chara.cardId].Add( new VoiceSet(Cache.mst.GetCharaData(chara.charaId),voice.resourceId) );
						}
					}

					// charaVoiceList groups the resource ids by character so the binding pass
					// below covers every voice used. Repeated sheets are skipped in BindVoiceData.
					if(!charaVoiceList.ContainsKey(charaData.charaId))
					{
						charaVoiceList.Add(charaData.charaId,chara.normalSkillVoices);
					}
					else
					{
						charaVoiceList[charaData.charaId].AddRange(chara.normalSkillVoices);
					}
					if(chara.leaderSkillVoices.Count > 0)
					{
						charaVoiceList[charaData.charaId].AddRange(chara.leaderSkillVoices);
					}
				}
			}
		}

		// 使用するデータが分かったのでcueを追加
		foreach(var data in charaVoiceList)
		{
			var charaData = Cache.mst.GetCharaData(data.Key);
			foreach(var voice in data.Value)
			{
				this.BindVoiceData(charaData, voice.resourceId);
			}
		}
	}

	/**
	 * 親愛度ボイスをバインドする
	 */
	private void BindFriendShipVoice( OtoStageConf conf )
	{
		// With no friendship voice, friendVoiceList stays null, which PlayFriendShipVoice treats
		// as nothing to play; otherwise it starts with two entries.
		if( conf.friendShipVoice == null ) return;
		
		this.friendVoiceList = new List<VoiceSet>();
		this.friendVoiceList.Add( new VoiceSet( conf.friendShipVoice.charaData1, conf.friendShipVoice.resource_id_1 ) );
		this.friendVoiceList.Add( new VoiceSet( conf.friendShipVoice.charaData2, conf.friendShipVoice.resource_id_2 ) );
		this.BindVoiceData(conf.friendShipVoice.charaData1, conf.friendShipVoice.resource_id_1);
		this.BindVoiceData(conf.friendShipVoice.charaData2, conf.friendShipVoice.resource_id_2);
	}

	/**
	 * AcbをCriPlayerにバインドする
	 */
	private void BindVoiceData(MstCharaData mstCharaData, int resourceId)
	{
		// Example: resource prefix abc and file set id 7 give the sheet abc_voice_007 and the path
		// cri/acb/voice/abc_voice_007.acb, which is hashed into a file name under the temp path.
		string cueSheetName = string.Format("{0}_voice_{1:D3}", mstCharaData.resourcePrefix, MstVoiceBaseData.GetFileSetId(resourceId));
		string path = "cri/acb/" + string.Format("voice/{0}_voice_{1:D3}.acb", mstCharaData.resourcePrefix, MstVoiceBaseData.GetFileSetId(resourceId));
		string fileName = System.IO.Path.Combine(DEFINE_FILE.TEMP_PATH, FileManager.HashFilename(path,false,true));

		AppDebug.Log("cue:" + cueSheetName + ":\t" + path + ":\t" + fileName, AppDebug.TraceLv.Develop);

		// 既にあるものは追加しない
		if (System.IO.File.Exists(fileName))
		{
			// A sheet is added only when its file is present and no sheet of that name is
			// registered yet; a missing file leaves the voice unbound.
			var has = CriAtom.GetCueSheet(cueSheetName);
			if( has == null )
			{
				CriAtom.AddCueSheet( cueSheetName, fileName, string.Empty );
				addedCueSheetNameList.Add(cueSheetName);
			}
		}
	}
	
	override public void UpdateGameSe()
	{	
		// Polls the voice source: on PlayEnd or Error, the next queued voice starts, or the chain
		// ends when the queue is empty.
		if( this.isVoicePlaying && this.nowVoicePlaying )
		{
			if(voiceSource.status == CriAtomSource.Status.PlayEnd || voiceSource.status == CriAtomSource.Status.Error)
			{
				this.nowVoicePlaying = false;
				if(this.playVoiceQueue.Count > 0)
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
	
	// Rush2以降に使用
	 public override void PlayVoice(OtoChar chara, VOICE_TYPE voiceType)
	 {
		 // A leader skill queues the card's leader voice and then the friendship voices. Game-end
		 // types bypass the queue and go to PlayFrameWorkVoice.
		 switch (voiceType) 
		 {
		 case VOICE_TYPE.NORMAL_SKILL: 
			 if(this.normalVoiceList.ContainsKey(chara.cardId))
			 {
				 AddVoiceQueue(this.normalVoiceList[chara.cardId]);
			 }
			 break; 
		 case VOICE_TYPE.LEADER_SKILL:
			 if(this.leaderVoiceList.ContainsKey(chara.cardId))
			 {
				 AddVoiceQueue(this.leaderVoiceList[chara.cardId]);
			 }
			 this.PlayFriendShipVoice();
			 break; 
		 case VOICE_TYPE.GAME_END_S:
		 case VOICE_TYPE.GAME_END_A: 
		 case VOICE_TYPE.GAME_END_B: 
		 case VOICE_TYPE.GAME_END_C: 
			 PlayFrameWorkVoice(chara, voiceType);
			 break;
		 }
	 }

	 // 親愛度ボイスを入れる(呼ばれない事を前提に可読性で)
	 private void PlayFriendShipVoice()
	 {
		 // The two friendship voices are queued one after the other and the list is then cleared,
		 // so they play on the first leader skill only.
		 if( this.friendVoiceList == null || this.friendVoiceList.Count == 0 ) return;

		 // 親愛度ボイスが２回に渡って再生される
		 List<VoiceSet> soundSet = new List<VoiceSet>();
		 soundSet.Add( this.friendVoiceList[0] );
		 AddVoiceQueue(soundSet);

		 soundSet = new List<VoiceSet>();
		 soundSet.Add( this.friendVoiceList[1] );
		 AddVoiceQueue(soundSet);

		 this.friendVoiceList.Clear();
	 }
	
	/**
	 * ボイスキューに挿し込む
	 */
	private void AddVoiceQueue(List<VoiceSet> voiceList)
	{
		// A single candidate is used directly, several give a random pick, and an empty list
		// returns without playing.
		VoiceSet set;
		if(voiceList.Count == 1)
		{
			set = voiceList[0];
		}
		else if (voiceList.Count > 1)
		{
			set = SystemUtility.GetRandomValueFromArray(voiceList);
		}
		else
		{
			return;
		}

		if(!this.isVoicePlaying)
		{
			PlayVoice(set);
		}
		else
		{
			this.playVoiceQueue.Enqueue(set);
		}
	}
	
	// 再生処理
	protected virtual void PlayVoice(VoiceSet voiceSet)
	{
		// Both flags are set before Play so the next UpdateGameSe waits for this voice. Volume is
		// the option value without a rate.
		this.nowVoicePlaying = true;
		this.isVoicePlaying = true;
		this.voiceSource.volume = Cache.kvsOption.musicVoiceVolume;
		this.voiceSource.cueSheet = voiceSet.sheetName;
		this.voiceSource.cueName = voiceSet.cueName;
		this.voiceSource.Play();
	}
	
	/**
	 * フレームワークのみ使います、マスターに存在しない場合は。容量削減しないといけないのでonly1からこっちに移行してください
	 */ 
	private void PlayFrameWorkVoice(OtoChar chara, VOICE_TYPE voiceType)
	{
		// Plays through AppAudioManager rather than voiceSource, so it neither waits for nor holds
		// up the voice queue. Each game-end rank maps to a fixed conversation id, and the card
		// must exist in master data.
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

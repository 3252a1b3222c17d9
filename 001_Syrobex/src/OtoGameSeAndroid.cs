/*
 * Plays gameplay sound effects on Android through native OpenSL calls in AndroidBinding, keyed by
 * each SE type's enum name, while the looping long-press sound stays on a Unity AudioSource. The
 * constructor first runs the Unity-based setup it inherits, then registers eight SE files
 * natively. Play requests for types not in that table are dropped.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using System.Linq;		// これ追加しないと Where とかが使えないよ


public class OtoGameSeAndroid : OtoGameSeBasic
{
	private Dictionary<SE_TYPE, string> seFileList;
	private Dictionary<SE_TYPE, string> seKeyList = new Dictionary<SE_TYPE, string>();
	
	private UnityEngine.AudioSource audioSourceLongHolding;
	private const float SE_VOLUME_RATE = 0.5f; // 音量バランス調整（暫定）
	
    public OtoGameSeAndroid(OtoStageConf conf)
        : base(conf)
	{
		// SEの定義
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
		
		// 初期化
		AppDebug.Log("_initializeAndroidSe", AppDebug.TraceLv.Develop);
		// The native pool is sized to the eight entries of seFileList before any file is loaded
		// into it.
		AndroidBinding.InitAndroidSe(this.seFileList.Count);
		
		// SEのキャッシュ
		string tempSETempPath = DEFINE_FILE.TEMP_PATH + DEFINE_FILE.RESOURCE_DIRS[DEFINE_FILE.RESOURCE_TYPE.MUSIC_SE] + "temp/";
		this.seKeyList = new Dictionary<SE_TYPE, string>();
		
		// Each key is the SE type's name, e.g. SE_TYPE.GOOD gives "GOOD", and the same string is
		// later passed to PlayOpenSLSe, so loading and playing agree.
		foreach(KeyValuePair<SE_TYPE, string> pair in this.seFileList)
		{
			// seKeyListに、SE_TYPEから一意に定まるキーを追加しておく
			this.seKeyList.Add(pair.Key, pair.Key.ToString());
			
			AppDebug.Log("Key:" + this.seKeyList[pair.Key] + ", value:" + this.seFileList[pair.Key], AppDebug.TraceLv.Develop);

			// ファイルをロード
			AndroidBinding.LoadOpenSLSe(this.seKeyList[pair.Key], tempSETempPath + this.seFileList[pair.Key]);
		}
		AppDebug.Log("_initializeAndroidSe.End", AppDebug.TraceLv.Develop);

        // This is a separate loop source from the inherited private one. PlayLongMarker halves its
        // volume through SE_VOLUME_RATE, e.g. 0.6 plays at 0.3.
        this.audioSourceLongHolding = MakeAudioSource("Looping", true, conf.seMixerGroup);
		this.audioSourceLongHolding.clip = conf.SeLongMarkerHolding;
	}

	/**
	 * SE出力オブジェクトを削除する
	 */
	override public void DeleteSe()
	{
		// すべてのOpenSLのSEを開放する
		AndroidBinding.DeleteAndroidSe();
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

    /**
	 * SEを鳴らす
	 * @param seName SEの名前
	 */
	override public void PlaySe( SE_TYPE seName, float volume )
	{
		if(this.seKeyList.ContainsKey(seName)){
			// Volume is passed to the native call as given, without SE_VOLUME_RATE.
			AndroidBinding.PlayOpenSLSe(this.seKeyList[seName], volume);
		}
	}
}

/*
 * Debug screen that lets the user pick a MIDI file and converts each of its tracks into a JSON
 * string. The user can then upload those strings for a selected music entry, or preview one track
 * as an event sequence. Start waits for the user database, then restores the last path from
 * PlayerPrefs through GetMidiPath, which also rebuilds the difficulty labels. Upload and event
 * check both run the conversion again and report problems or results in a DebugModal. The shared
 * jsonList field is overwritten by every conversion.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LitJson;

public class DebugToolUploader : DebugToolController
{
	//	ボタン迷子防止
    public DebugToolTransitionButtons backButton = null;

    //	midi Path
	string midiPath;
	/// <summary>
	/// PlayerPrefs key that keeps the chosen MIDI path between sessions; Init reads it back at
	/// startup.
	/// </summary>
	const string key_midiPath = "DebugKey_midiPath";

	public DebugToolCallFileButton testButtonMidi = null; //	はしご元の D&D ボタン
	public DebugTestPlayDispMusicMast musicSelectList = null;
	public UILabel musicText = null;

	public DebugTestMusicAccess musicAccess = null;
	public GameObject modalObj = null;
	public OtoScaleTo modal = null;
	public DebugModal errorModal = null;

	public OtoDifficultSet difficultSet = null;
	List<MstLiveData> selectLiveDataList = null;

	#region Init

	protected override void Start()
	{
		base.Start();
		StartCoroutine(_Start());
	}

	IEnumerator _Start()
	{
		// Polls once per frame, and Init runs only after UserSqlite reports that it has a
		// database.
		while( !UserSqlite.instance.isHaveDb ){ yield return null; }
		Init();
		yield return null;
	}

	void Init()
	{
		//	Midi Path
		GetMidiPath(PlayerPrefs.GetString(key_midiPath));
	}

	#endregion

	#region Public Method

	//	Midi登録
	public void OnClickMidi()
	{
		// The back button is disabled while the dialog is open, and GetMidiPath enables it again
		// when the dialog returns.
		Debug.Log("OnClickMidi");
		//	迷子ボタン無効化
		if(backButton != null){ backButton.isActive = false; }
		//	.mid pattern
		CallDialog(testButtonMidi._filePattern, GetMidiPath);
	}

	/// <summary>
	/// Runs both at startup with the saved path and as the dialog callback. An empty path keeps the
	/// previous midiPath but still reconverts it. On a first launch with nothing saved, the
	/// conversion returns null and the labels are left untouched.
	/// </summary>
	void GetMidiPath(string filePath)
	{
		//	迷子ボタン有効化
		if(backButton != null){ backButton.isActive = true; }

		if (!string.IsNullOrEmpty(filePath))
		{
			//	パスを保存・表示
			midiPath = filePath;
			testButtonMidi.textFilePath.text = filePath;
			PlayerPrefs.SetString(key_midiPath, midiPath);
			PlayerPrefs.Save();
		}

		//	midi Jsonに変換
		string error = string.Empty;
		// The conversion error is discarded here; only a non-null result changes the labels.
		jsonList = loadMusicalScoreFromPath(midiPath, ref error);

		//	難易度ラベル作成
		if(jsonList != null)
		{
			// One label per converted track, so a four-track file gives four difficulty labels.
			difficultSet.MakeLabelItem(jsonList.Count);
		}
	}

	public void DisplayMusicList()
	{
		musicSelectList.gameObject.SetActive(true);
		musicSelectList.DisplayMusicList(GetStageGroupMst);
	}

	void GetStageGroupMst(MstLiveMusicData music)
	{
		musicSelectList.gameObject.SetActive(false);
		// When no conversion has succeeded yet, eight labels are built as the fallback.
		musicText.text = music.musicName;

		//	難易度ラベル作成
		difficultSet.MakeLabelItem(jsonList != null ? jsonList.Count : 8);
	}

	//	アップロード
	public void OnPushUpload()
	{
		//	検査
		string error = string.Empty;
		// Both checks are collected into one message, so a missing path and a missing song are
		// reported together.
		if(string.IsNullOrEmpty(midiPath) || musicSelectList.selectedStage == null)
		{
			Transform transRoot = UnityEngine.Object.FindObjectOfType<UIAnchor>().transform;
			GameObject obj = InstantiateObjects(errorModal.gameObject, transRoot);

			error = string.Empty;
			if(string.IsNullOrEmpty(midiPath))
			{
				error += "midiのパスが指定されていません\n\n";
			}
			if(musicSelectList.selectedStage == null)
			{
				error += "楽曲が選択されていません。";
			}
			obj.GetComponent<DebugModal>().InitModal("Error", error, EndModal);
			return;
		}
		//	モーダル
		modalObj.SetActive(true);
		// The modal is shown before the conversion, which runs synchronously. If the conversion
		// fails, the error modal's EndModal callback hides it again.
		modal.SetScaleTo(1f);
		//	アップロード
		jsonList = loadMusicalScoreFromPath(midiPath, ref error);
		// Success is judged only by an empty error string, not by whether jsonList is null.
		if(error.Length == 0)
		{
			musicAccess.UploadMusicScore(musicSelectList.selectedStage, jsonList, EndUpload);
		}
		else
		{
			Transform transRoot = UnityEngine.Object.FindObjectOfType<UIAnchor>().transform;
			GameObject obj = InstantiateObjects(errorModal.gameObject, transRoot);
			obj.GetComponent<DebugModal>().InitModal("Error", error, EndModal);
		}
	}

	//	イベントを確認する
	public OtoEventChecker eventChecker;
	public OtoStageConf stageConf;
	public void OnPushCheckEvent()
	{
		//	検査
		string error = string.Empty;
		jsonList = loadMusicalScoreFromPath(midiPath, ref error);
		if(error.Length == 0)
		{
			//	譜面（EventSequence)を作成
			int difficult = difficultSet.difficult - 1;
			// difficultSet.difficult is treated as 1-based: difficulty 1 selects jsonList[0].
			OtoEventData.EventSequence es = OtoJsonContainer.ExtractEventSequenceFromMiniJson( jsonList[difficult] );
			eventChecker.InitEventChecker( es, stageConf, null );
			eventChecker.gameObject.SetActive( true );
		}
		else
		{
			Transform transRoot = UnityEngine.Object.FindObjectOfType<UIAnchor>().transform;
			GameObject obj = InstantiateObjects(errorModal.gameObject, transRoot);
			obj.GetComponent<DebugModal>().InitModal("Error", error, EndModal);
		}
	}

	void EndModal()
	{
		modalObj.SetActive(false);
	}

	/// <summary>
	/// Completion callback from UploadMusicScore; it hides the waiting modal and reports the
	/// result.
	/// </summary>
	void EndUpload(bool isEnd, string error)
	{
		modalObj.SetActive(false);
		//	メッセージ
		string message = string.Empty;
		if(isEnd)
		{
			message = "Upload Successed! \n\n";
			MstLiveMusicData stage = musicSelectList.selectedStage;
			for(int i = 0; i < jsonList.Count; i++)
			{
				// Lists the expected file name for each track; musicId 12 with track index 0 gives
				// plt_music_json_0012_01.json.
				string jsonName = string.Format("plt_music_json_{0:D4}_{1:D2}.json", stage.musicId, i+1);
				message += "\n"+ jsonName;
			}
		}
		else
		{
			message = "Upload Failed!\n\n" + error;
		}
		Transform transRoot = UnityEngine.Object.FindObjectOfType<UIAnchor>().transform;
		GameObject obj = InstantiateObjects(errorModal.gameObject, transRoot);
		obj.GetComponent<DebugModal>().InitModal("Upload", message, CloseModal);
	}

	void CloseModal()
	{
	}

	//	終了
	public void OnPushClose()
	{
		Application.Quit();
	}

	#endregion

	#region Private Method
	#region from OtoMusicData

	//	midiをjsonに変換。OtoMusicLoaderを簡略化。errorも返す

	List<string> jsonList;

	protected List<string> loadMusicalScoreFromPath(string _midiPath, ref string error )
	{
		// With no path, the method returns null and sets a message instead of attempting a load.
		if (string.IsNullOrEmpty(_midiPath)) { error = "midiのパスが指定されていません"; return null; }
		string url = "file://" + _midiPath;
		// Backslashes become forward slashes so the file URL is well formed, for example for a
		// Windows network path.
		url = url.Replace( '\\', '/' );//Windows OS ネットワークパスの場合、 バックスラッシュをスラッシュに置き換える。

		Debug.Log( "file -> " + url );
		// EscapeUriString escapes characters such as spaces before the path is used as a URL.
		WWW www = new WWW( Uri.EscapeUriString(url) );


		//--- WWW ダウンロード終了待ち
		float timeOut = Time.realtimeSinceStartup;
		const float limit = 3.0f; // ３秒後に強制終了
		// Spins on the calling thread until the load finishes or three seconds of real time pass.
		// After a timeout, execution continues with whatever state www has.
		while( !www.isDone )
		{
			if( (timeOut + limit) < Time.realtimeSinceStartup )
			{
				Debug.Log( "MusicalScore load timeout" );
				break;
			}
		}

		//--- エラー
		if( !string.IsNullOrEmpty( www.error ) )
		{
			error = www.error;
			return null;
		}

		// The converter may also write into error by reference; the JSON list is built anyway, and
		// callers treat a non-empty error as failure.
		List<OtoMidiConverter.EventTrack> tracks = OtoMidiConverter.SmfToEventTracks( www.bytes, ref error );
		List<OtoEventData.EventSequence>  sequenceList = new List<OtoEventData.EventSequence>( tracks.Select( track => track.Sequence ) );

		// The field is reassigned as well as returned, so the caller's assignment refers to the
		// same list.
		jsonList = new List<string>( );
		for(int i = 0; i < sequenceList.Count; i++)
		{
			jsonList.Add( JsonMapper.ToJson(sequenceList[i]) );
		}

		Debug.Log("jsonList:" + sequenceList.Count);
		Debug.Log("error:" + error);
		return jsonList;
	}

	#endregion
	#endregion
}

/*
 * Plays numbered voice clips stored in asset bundles, and steps through the id range from the UI.
 * PlayVoice maps an id to a bundle file name. If that bundle is not in loadedAssetBundleData, a
 * coroutine loads it from StreamingAssets, stores it and calls PlayVoice again, which then finds
 * it. Once the source stops playing, the clip's audio data is unloaded. Next and Back move the
 * current id and wrap it at either end, and ResetAudioClips unloads every cached bundle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AssetBundleAudioPlayer : MonoBehaviour {
	[SerializeField]
	private AudioSource mAudioSource;

	[SerializeField]
	private Text text;

	[SerializeField]
	private Toggle deleteClip;

	private float pushedTime;

	[SerializeField]
	float doubleClipTime = 0.2f;

	private string formatAssetBundleFileName = "six_kakeru_voice_{0:D2}";
	private string formatVoiceName = "six_kakeru_{0:D4}";

	int nowVoiceId = 1;

	int maxVoiceId = 404;

	/// <summary>
	/// Cache of bundles keyed by file name, emptied by ResetAudioClips.
	/// </summary>
	private Dictionary<string,AssetBundle> loadedAssetBundleData = new Dictionary<string, AssetBundle>();

	private string GetAssetBundleFileName(int voiceId) {
		int fileId = 0;
		// Ids up to 100 use file 1, 101 to 150 use file 2, 151 to 200 use file 3, and the rest use
		// file 4. The number is zero-padded to two digits, so id 120 gives a name ending in 02.
		if (voiceId <= 100) {
			fileId = 1;
		} else if (voiceId <= 150) {
			fileId = 2;
		} else if (voiceId <= 200) {
			fileId = 3;
		} else {
			fileId = 4;
		}
		return string.Format(formatAssetBundleFileName, fileId);
	}

	void Awake() {
		CheckVoiceId();
	}

	void CheckVoiceId() {
		// Wraps to the other end instead of clamping: an id past maxVoiceId becomes 1, and an id
		// below 1 becomes maxVoiceId.
		if (nowVoiceId > maxVoiceId){
			nowVoiceId = 1;
		}else if(nowVoiceId < 1){
			nowVoiceId = maxVoiceId;
		}
		text.SetLabel("voiceId = " + nowVoiceId);
	}

	public void PlayVoice(int voiceId) {
		var assetBundleFileName = GetAssetBundleFileName(voiceId);

		if(loadedAssetBundleData.ContainsKey(assetBundleFileName)){
			string voiceName = string.Format(formatVoiceName,voiceId);

			var audioClip = loadedAssetBundleData[assetBundleFileName].LoadAsset<AudioClip>(voiceName);
			if(audioClip != null){
				mAudioSource.clip = audioClip;

				mAudioSource.Play();

				StartCoroutine(WaitAudioDestroy(mAudioSource,audioClip));
			}
		} else {
			StartCoroutine(LoadAssetBundle(assetBundleFileName,voiceId));
		}
	}
	/// <summary>
	/// Waits on the source rather than the clip, so a newer clip started on the same source extends
	/// the wait.
	/// </summary>
	IEnumerator WaitAudioDestroy(AudioSource source,AudioClip clip) {
		while(source.isPlaying){
			yield return null;
		}
		clip.UnloadAudioData();
	}

	IEnumerator LoadAssetBundle(string fileName, int voiceId) {
		// The path always points at the Android subfolder.
		string loaclDirectory  = Application.streamingAssetsPath + "/Android/";

		string localUrl = loaclDirectory + fileName;

		AppDebug.Log("Load:" + fileName, "Develop");
		AppDebug.Log("url:" + localUrl, "Develop");

		WWW www = new WWW( localUrl );
		// ダウンロード待ち
		yield return www;
		AppDebug.Log("load.End", "Develop");
		if( string.IsNullOrEmpty(www.error) ) {
			// アセットバンドル取得
			AssetBundle assetBundle = www.assetBundle;

			// The loaded entry is kept when the same bundle finishes loading twice.
			if(loadedAssetBundleData.ContainsKey(fileName)){
				if(loadedAssetBundleData[fileName] == null){
					loadedAssetBundleData[fileName] = assetBundle;
				}
			}else{
				loadedAssetBundleData.Add(fileName,assetBundle);
			}
			// Playback is retried now that the bundle is cached; on a load error nothing plays.
			PlayVoice(voiceId);
		}else{
			AppDebug.Log(www.error, "Develop");
		}
		www.Dispose();
		www = null;

		Resources.UnloadUnusedAssets();
	}

	public void PlayVoice(){
		PlayVoice(nowVoiceId);
	}

	public void Next() {
		nowVoiceId++;
		// Example: starting at id 5, two presses 0.1 s apart give 6, then 7 + 10 = 17.
		if(Time.realtimeSinceStartup - pushedTime <= doubleClipTime) {
			nowVoiceId += 10;
		}
		pushedTime = Time.realtimeSinceStartup;
		CheckVoiceId();
	}

	public void Back() {
		nowVoiceId--;
		if(Time.realtimeSinceStartup - pushedTime <= doubleClipTime) {
			nowVoiceId -= 10;
		}
		pushedTime = Time.realtimeSinceStartup;
		CheckVoiceId();
	}

	public void ResetAudioClips(){
		foreach(var bundle in loadedAssetBundleData.Values){
			if(bundle != null){
				// Unload(true) also frees the assets already loaded from each bundle, including
				// clips that are playing.
				bundle.Unload(true);
			}
		}
		loadedAssetBundleData.Clear();

		Resources.UnloadUnusedAssets();
	}
}

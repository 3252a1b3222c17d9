/*
 * Drives the in-game option panel: volume sliders with preview buttons, a note-speed slider,
 * SD-character and fever-direction button pairs, a reset button and a timing-tuning dialog. Each
 * handler writes to one of two places, chosen by isCancelMode: straight to Cache.kvsOption, or to
 * the LiveOptionValues snapshot, which reaches the store only when RegistOptions runs.
 * SetLiveOption(true) must run before any cancel-mode handler, because it creates that snapshot.
 * Volumes are stored as slider value over maxValue, and note speed as that kind of fraction times
 * 1.1. Preview playback reads its volume from the same place the handlers write.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// オプション
/// </summary>
public class RungameOptionView : PrefabBehaviour {

	#region Inspector Serialize Fields

	[Header("音量系")]
	[SerializeField]
	[DisplayName("music 音量値")]
	UnityEngine.UI.Text txtMusicVol;
	[SerializeField]
	[DisplayName("music 音量slider")]
	UnityEngine.UI.Slider musicVolSlider;
	[SerializeField]
	[DisplayName("music 再生ボタン")]
	ButtonComponent btnPlayMusic;
	[SerializeField]
	[DisplayName("tap 音量値")]
	UnityEngine.UI.Text txtTapVol;
	[SerializeField]
	[DisplayName("tap 音量slider")]
	UnityEngine.UI.Slider TapVolSlider;
	[SerializeField]
	[DisplayName("tap 再生ボタン")]
	ButtonComponent btnPlayTap;
	[SerializeField][DisplayName("ボイス")]
	Contents voiceContents;

	#endregion Inspector Serialize Fields

	#region String Values

	private const string LOWEST_SPEC = "Lowest";    // 最低画質時のトグル押下
	private const string LOW_SPEC = "Low";          // 低画質時のトグル押下
	private const string HIGH_SPEC = "High";        // 高画質時のトグル押下

	#endregion String Values

	#region Inspector Serialize Fields

	[Header("設定系")]
	[SerializeField][DisplayName("notes speed slider")]
	UnityEngine.UI.Slider notesSpeedSlider;
	[SerializeField][DisplayName("notes speed num")]
	UnityEngine.UI.Text txtNotesSpeed;
	[SerializeField][DisplayName("notes speed 刻み幅")]
	float notesSpeedStride = 0.5f;

	[Header("演出系")]
	[SerializeField][DisplayName("演出 group")]
	ToggleGroup specGroup;

	[SerializeField][DisplayName("デフォルトに戻すボタン")]
	ButtonComponent btnReset;

	#endregion Inspector Serialize Fields


	#region Inspector Serialize Fields

	[Header("パフォーマンス系")]
	[SerializeField][DisplayName("通常SDボタン")]
	ButtonComponent btnHighSD;
	[SerializeField][DisplayName("軽量SDボタン")]
	ButtonComponent btnLowSD;
	[SerializeField][DisplayName("フィーバー演出ON")]
	ButtonComponent btnFeverDirectionOn;
	[SerializeField][DisplayName("フィーバー演出OFF")]
	ButtonComponent btnFeverDirectionOff;

	[SerializeField]
	LivePlaySelectMusic playBgm;

	#endregion Inspector Serialize Fields

	private int? recordType = null;

	private AudioClip tapAudio;

	//==========================================================
	// ★ライブ用
	private OtoGameSeCRI liveTapSe;

	/// <summary>
	/// Set by the modal controller. It makes the timing button hide every open modal before it
	/// opens the tuning dialog.
	/// </summary>
	[HideInInspector]
	public bool isInModal = false;

	//----------------------------------------------------------
	// オプションの値を現状の値をセットして取っておくか
	private bool isCancelMode = false;

	/// <summary>
	/// Snapshot of the six stored options, used in cancel mode. The constructor copies them in from
	/// Cache.kvsOption and RegistValues copies them back, so edits stay local until committed.
	/// </summary>
	public class LiveOptionValues {
		public float musicVolume;
		public float musicSeVolume;
		public float musicVoiceVolume;
		public float markerSpeed;
		public bool isLowSDMode;
		public bool isFeverDirection;

		public LiveOptionValues () {
			LoadValues();
		}

		public void LoadValues() {
			musicVolume = Cache.kvsOption.atractionBgmVolume;
			musicSeVolume = Cache.kvsOption.atractionSeVolume;
			musicVoiceVolume = Cache.kvsOption.atractionVoiceVolume;
			markerSpeed = Cache.kvsOption.atractionNoteSpeed;
			isLowSDMode = Cache.kvsOption.isAtractionSDCharaLiteModeOn;
			isFeverDirection = Cache.kvsOption.isAtractionFeverDirectionOn;
		}

		public void RegistValues() {
			Cache.kvsOption.atractionBgmVolume = musicVolume;
			Cache.kvsOption.atractionSeVolume = musicSeVolume;
			Cache.kvsOption.atractionVoiceVolume = musicVoiceVolume;
			Cache.kvsOption.atractionNoteSpeed = markerSpeed;
			Cache.kvsOption.isAtractionSDCharaLiteModeOn = isLowSDMode;
			Cache.kvsOption.isAtractionFeverDirectionOn = isFeverDirection;
		}
	}

	/// <summary>
	/// Null until SetLiveOption(true) runs. Every cancel-mode branch dereferences it, and so does
	/// RegistOptions in either mode.
	/// </summary>
	private LiveOptionValues liveOptionValues = null;

	/// <summary>
	/// Panel names passed to the tuning dialog in LoadTuningDialog; empty until SetCalivrationInfo
	/// runs.
	/// </summary>
	string calivPanelName = string.Empty;
	string calivBackPanelName = string.Empty;

	private Dictionary<string, Toggle> dicToggleSpec = new Dictionary<string, Toggle>();

	//----------------------------------------------------------

	#region Uniy Live Cycle's Methods

	void Awake() {
		// オプション⇒リセットボタン
		btnReset.SetBtnInit(ResetOptions);
		// オプション⇒音量系
		btnPlayMusic.SetBtnInit(OnBtnPlayMusic);
		btnPlayTap.SetBtnInit(OnBtnPlayTap);
		// オプション⇒パフォーマンス系
		btnHighSD.SetBtnInit(OnBtnNormalSDMode);
		btnLowSD.SetBtnInit(OnBtnLowSDMode);
		btnFeverDirectionOn.SetBtnInit(OnBtnFeverDirectionOn);
		btnFeverDirectionOff.SetBtnInit(OnBtnFeverDirectionOff);
		// オプション⇒ボイス
		if (voiceContents != null) {
			// The voice section is optional in the prefab, so its button is wired only when the
			// section is present.
			voiceContents.Init(OnBtnPlayVoice);
		}
	}

	#endregion Uniy Live Cycle's Methods

	#region Initialize Methods

	public void InitLiveOptionView() {
	}

	/// <summary>
	/// Redraws the controls from Cache.kvsOption. Passing true also turns cancel mode on and takes
	/// a fresh snapshot. Passing false leaves the mode unchanged, so once cancel mode is on it
	/// stays on for this object.
	/// </summary>
	public void SetLiveOption(bool isCancelMode=false) {
		if (isCancelMode) {
			this.isCancelMode = isCancelMode;
			liveOptionValues = new LiveOptionValues();
		}

		if (musicVolSlider != null) {
			// Example: a stored 0.5 with maxValue 10 puts the slider at 5, and the label reads 5.
			musicVolSlider.SetValue(Cache.kvsOption.atractionBgmVolume * musicVolSlider.maxValue);
			txtMusicVol.SetLabel(musicVolSlider.value.ToString());
		}
		if (TapVolSlider != null) {
			TapVolSlider.SetValue(Cache.kvsOption.atractionSeVolume * TapVolSlider.maxValue);
			txtTapVol.SetLabel(TapVolSlider.value.ToString());
		}
		if (voiceContents != null) {
			voiceContents.SetValue(Cache.kvsOption.atractionVoiceVolume);
		}
		if (notesSpeedSlider != null) {
			// Inverse of OnNotesSpeedChanged. Example with maxValue 11: a stored 0.55 gives 1 +
			// 0.55 × 10 / 1.1 = 6, and the label shows 6 × 0.5 = 3.
			notesSpeedSlider.SetValue(1 + (Cache.kvsOption.atractionNoteSpeed * (notesSpeedSlider.maxValue-1) / 1.1f));
			var speed = notesSpeedSlider.value * notesSpeedStride;
			txtNotesSpeed.SetLabel(speed.ToString());
		}

		// In cancel mode the button pairs read the snapshot, which was just loaded from the cache,
		// so they agree with the sliders.
		SetFeverDirectionToggle();
		SetLowSDModeToggle();
	}

	public void SetCalivrationInfo(string currentPanelName, string backPanelName) {
		calivPanelName = currentPanelName;
		calivBackPanelName = backPanelName;
	} 

	#endregion

	#region Methods

	/// <summary>
	/// スキル演出のオプションのトグルボタン
	/// </summary>
	private void SetSkillEffectToggle() {
	}

	//一応書きキリ
	public void UnSetLiveOption() {
		// Stops the preview, reinitialises the AppAudioManager volumes and starts BGM 1, cached
		// for the scene.
		StopMusic();
		ContentsBehaviour<AppAudioManager>.Instance.InitVolume();
		ContentsBehaviour<AppAudioManager>.Instance.PlayBgm(1, null, Cache.CACHE_TYPE.SCENE);
	}

	//ここからオプションのイベントトリガー
	public void OnMusicVolChanged() {
		txtMusicVol.SetLabel(musicVolSlider.value.ToString());
		// The stored value is the slider fraction: position 8 of maxValue 10 stores 0.8.
		if (isCancelMode) {
			liveOptionValues.musicVolume = musicVolSlider.value / musicVolSlider.maxValue;
		} else {
			Cache.kvsOption.atractionBgmVolume = musicVolSlider.value / musicVolSlider.maxValue;
		}
		// The volume is applied at once only while the preview music plays, and it is read from
		// the place just written.
		if (playBgm != null && playBgm.isActive) {
			float vol = isCancelMode ? liveOptionValues.musicVolume : Cache.kvsOption.atractionBgmVolume;
			ContentsBehaviour<AppAudioManager>.Instance.SetBgmVolume(vol);
		}
	}

	/// <summary>
	/// Uses the same fraction as the music slider. The new volume takes effect only when a tap or
	/// long-note preview next sets it.
	/// </summary>
	public void OnTapVolChanged() {
		txtTapVol.SetLabel(TapVolSlider.value.ToString());
		if (isCancelMode) {
			liveOptionValues.musicSeVolume = TapVolSlider.value / TapVolSlider.maxValue;
		} else {
			Cache.kvsOption.atractionSeVolume = TapVolSlider.value / TapVolSlider.maxValue;
		}
	}

	public void OnVoiceVolChanged() {
		// Contents refreshes the label, and GetValue turns the slider position into the fraction
		// that is stored.
		voiceContents.OnChange();
		if (isCancelMode) {
			liveOptionValues.musicVoiceVolume = voiceContents.GetValue();
		} else {
			Cache.kvsOption.atractionVoiceVolume = voiceContents.GetValue();
		}
	}

	public void OnNotesSpeedChanged() {
		float text = notesSpeedSlider.value * notesSpeedStride;
		txtNotesSpeed.SetLabel(text.ToString());
		// Turns the slider position back into note speed. With maxValue 11, position 6 gives (6 -
		// 1) / 10 = 0.5, times 1.1 = 0.55, which matches SetLiveOption.
		float noteSpeedParam = (notesSpeedSlider.value - 1) / (notesSpeedSlider.maxValue-1);
		if (isCancelMode) {
			liveOptionValues.markerSpeed = noteSpeedParam * 1.1f;
		} else {
			Cache.kvsOption.atractionNoteSpeed = noteSpeedParam * 1.1f;
		}
	}

	public void OnSpecChange() {
	}

	//通常SD
	public void OnBtnNormalSDMode() {
		if (isCancelMode) {
			liveOptionValues.isLowSDMode = false;
		} else {
			Cache.kvsOption.isAtractionSDCharaLiteModeOn = false;
		}

		// The buttons are redrawn from the place just written, so they show the new choice.
		SetLowSDModeToggle();
	}
	//軽量SD
	public void OnBtnLowSDMode() {
		if (isCancelMode) {
			liveOptionValues.isLowSDMode = true;
		} else {
			Cache.kvsOption.isAtractionSDCharaLiteModeOn = true;
		}

		SetLowSDModeToggle();
	}

	//通常SDと軽量SDを切り替え
	private void SetLowSDModeToggle() {
		// Both buttons come from one flag, so when both exist exactly one of them shows as set.
		bool isLowSDMode = isCancelMode ? liveOptionValues.isLowSDMode : Cache.kvsOption.isAtractionSDCharaLiteModeOn;
		// 高画質SD
		if (btnHighSD != null) {
			btnHighSD.State = (! isLowSDMode);
		}
		// 低画質SD
		if (btnLowSD != null) {
			btnLowSD.State = isLowSDMode;
		}
	}

	/// <summary>
	/// The fever pair uses the same write-then-redraw steps as the SD pair.
	/// </summary>
	private void OnBtnFeverDirectionOn() {
		if (isCancelMode) {
			liveOptionValues.isFeverDirection = true;
		} else {
			Cache.kvsOption.isAtractionFeverDirectionOn = true;
		}
		SetFeverDirectionToggle();
	}

	private void OnBtnFeverDirectionOff() {
		if (isCancelMode) {
			liveOptionValues.isFeverDirection = false;
		} else {
			Cache.kvsOption.isAtractionFeverDirectionOn = false;
		}
		SetFeverDirectionToggle();
	}

	private void SetFeverDirectionToggle() {
		bool isFeverDirection = isCancelMode ? liveOptionValues.isFeverDirection : Cache.kvsOption.isAtractionFeverDirectionOn;
		// フィーバー演出ON
		if (btnFeverDirectionOn != null) {
			btnFeverDirectionOn.State = isFeverDirection;
		}
		// フィーバー演出OFF
		if (btnFeverDirectionOff != null) {
			btnFeverDirectionOff.State = (! isFeverDirection);
		}
	}

	//高画質解像度
	public void OnBtnHighResolution() {

	}

	//中画質解像度
	public void OnBtnMidResolution() {

	}

	//軽量解像度
	public void OnBtnLowResolution() {

	}

	private void SetResolutionModeToggle() {

	}

	//タイミングの調整
	private void OnBtnChangeTiming() {
		AppDebug.Log("OnBtnChangeTiming", "Develop");

		// Inside a modal, all modals are hidden first and the dialog opens from the hide callback,
		// so it opens only after they are gone.
		if (isInModal) {
			ContentsBehaviour<ModalMonoManager>.Instance.HideModalAll(LoadTuningDialog);
		} else {
			LoadTuningDialog();
		}
	}

	//タイミングの調整(subroutine)
	void LoadTuningDialog() {
		// Opens the tuning prefab as a modal. The panel names reach it only when the opened modal
		// is an OtoTimingCheckModal.
		ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Live/TuningModal"), true,
			(modal) => {
				var manager = modal as OtoTimingCheckModal;
				if (manager != null) {
					manager.InitModal(null, "Main", calivPanelName, calivBackPanelName);
				}
			}
		);
	}

	//音楽再生
	private void OnBtnPlayMusic() {
		AppDebug.Log("OnBtnPlayMusic", "Develop");
		if (playBgm != null) {
			// Stops the current BGM and sets the preview volume, then plays the first music entry
			// with a non-empty name. If no entry qualifies, nothing plays.
			ContentsBehaviour<AppAudioManager>.Instance.StopBgm();
			float vol = isCancelMode ? liveOptionValues.musicVolume : Cache.kvsOption.atractionBgmVolume;
			ContentsBehaviour<AppAudioManager>.Instance.SetBgmVolume(vol);
			foreach (var music in Cache.mst.music) {
				if (music.Value.musicName != string.Empty) {
					playBgm.ChangeBGM(music.Value);
					break;
				}
			}
		}
	}

	// 判定音再生
	private void OnBtnPlayTap() {
		AppDebug.Log("OnBtnPlayTap", "Develop");
		// The volume is set before the sound plays, so in cancel mode the preview uses the
		// uncommitted snapshot value.
		float vol = isCancelMode ? liveOptionValues.musicSeVolume : Cache.kvsOption.atractionSeVolume;
		ContentsBehaviour<AppAudioManager>.Instance.SetSeVolume(vol);
		ContentsBehaviour<AppAudioManager>.Instance.PlaySe(15, Cache.CACHE_TYPE.PANEL, true);
	}

	// SE再生
	private void OnBtnPlaySe() {
		AppDebug.Log("OnBtnPlaySe", "Develop");
		float vol = isCancelMode ? liveOptionValues.musicSeVolume : Cache.kvsOption.atractionSeVolume;
		ContentsBehaviour<AppAudioManager>.Instance.SetSeVolume(vol);
		ContentsBehaviour<AppAudioManager>.Instance.PlaySe(1, Cache.CACHE_TYPE.PANEL, true);
	}

	// ボイス再生
	private bool voicePlaying = false;
	private void OnBtnPlayVoice() {
		AppDebug.Log("OnBtnPlayVoice", "Develop");
		// This flag blocks overlapping voice previews. It is cleared only when the playback
		// callback runs.
		if (! voicePlaying) {
			voicePlaying = true;
			ContentsBehaviour<AppAudioManager>.Instance.StopVoice();
			AppAudioManager.PlayRandomVoiceByType(Cache.user.param.welcomeChara, 5201,
				() => {
					voicePlaying = false;
				}, 0, 0
			);
		}
	}

	//スキルエフェクトのオン/オフ 
	public void OnBtnSkillEffectOn() {
	}

	public void OnBtnSkillEffectOff() {
	}

	private void OnBtnTestTapSe() {
		PlayLiveSe(OtoGameSe.SE_TYPE.GREAT);
	}

	//ノーツセ〜が鳴るかのオン/オフ 
	public void OnNotesSeChange() {

	}

	//---------------------------------------
	//音合わせテストでライブ演奏
	//MEMO : 本当はOptionViewのPrefabではなくて全然違うPrefabであるべき！！
	private void PlayLiveSe(OtoGameSe.SE_TYPE tapType=OtoGameSe.SE_TYPE.GREAT) {
		InitOtoGameSe(); // 最初に呼ばれた時
		float vol = isCancelMode ? liveOptionValues.musicSeVolume : Cache.kvsOption.atractionSeVolume;
		liveTapSe.PlaySe(tapType, vol);
	}

	private bool isPlayingLongSe = false;
	private void PlayLongNoteSe() {
		// StartCoroutine runs the body up to its first yield straight away, so the flag is already
		// set when this call returns and a second call is ignored.
		if (!isPlayingLongSe) {
			StartCoroutine(IEPlayLongNoteSe());
		}
	}

	private IEnumerator IEPlayLongNoteSe() {
		isPlayingLongSe = true;
		InitOtoGameSe(); // 最初に呼ばれた時
		float volume = isCancelMode ? liveOptionValues.musicSeVolume : Cache.kvsOption.atractionSeVolume;
		liveTapSe.PlayLongMarkerSound(true,volume);
		// The long sound lasts one second and is then stopped with the same volume.
		yield return new WaitForSeconds(1f);
		liveTapSe.PlayLongMarkerSound(false,volume);
		isPlayingLongSe = false;
	}

	private void InitOtoGameSe() {
	}

	//オプションのリセット()
	public void ResetOptions() {
		// The stored options are reset first. The snapshot, if one exists, then reloads from them,
		// and the controls redraw from the stored values.
		Cache.kvsOption.ResetAtraction();
		if (liveOptionValues != null) {
			liveOptionValues.LoadValues();
		}
		SetLiveOption();
	}

	//タイミングリセット
	public void ResetTimingValue() {
	}

	public void RegistOptions() {
		// Needs the snapshot created by SetLiveOption(true); copies it into Cache.kvsOption.
		liveOptionValues.RegistValues();
	}

	/// <summary>
	/// Returns true only when preview music was playing and has now been stopped. The modal passes
	/// this result to its close callback.
	/// </summary>
	public bool StopMusic() {
		if (playBgm != null && playBgm.isActive) {
			playBgm.StopMusic();
			return true;
		} else {
			return false;
		}
	}

	#endregion Methods

	void OnDisable() {
		// Disabling stops the long-note coroutine, so the long sound is stopped and the flag reset here.
		if (isPlayingLongSe) {
			// The tap player may not exist, hence the check. The flag is reset either way, so the
			// next long-note preview can start.
			if (liveTapSe != null) {
				float volume = isCancelMode ? liveOptionValues.musicSeVolume : Cache.kvsOption.atractionSeVolume;
				liveTapSe.PlayLongMarkerSound(false, volume);
			}
			isPlayingLongSe = false;
		}
	}

	protected override void OnDestroy() {
		// Coroutines are stopped before the tap player is released, so the long-note preview
		// cannot reach it afterwards.
		StopAllCoroutines();
		if (liveTapSe != null) {
			liveTapSe.DeleteSe();
			liveTapSe = null;
		}
		base.OnDestroy();
	}

	[Serializable]
	public class Contents {
		public UnityEngine.UI.Text text;
		public UnityEngine.UI.Slider slider;
		public ButtonComponent button;

		public void Init(Action action) {
			button.SetBtnInit(action);
		}

		public void SetValue(float value) {
			// Example: a value of 0.3 with maxValue 10 sets both the slider and the label to 3.
			var v = value * slider.maxValue;
			text.SetLabel(v.ToString());
			slider.SetValue(v);
		}

		public void OnChange() {
			text.SetLabel(slider.value.ToString());
		}

		public float GetValue() {
			// Inverse of SetValue: position 3 of maxValue 10 returns 0.3.
			return slider.value / slider.maxValue;
		}
	}
}

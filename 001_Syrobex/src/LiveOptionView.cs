/*
 * A Unity options panel for live play. It covers music, tap and voice volume, note speed, spec
 * level, SD mode, pet display, resolution, skill effects, the note SE type and jump-note SE, plus
 * preview playback of each sound. Awake wires the buttons, InitLiveOptionView builds the toggle
 * lookups, and SetLiveOption pushes stored values into the widgets, in that order. Handlers write
 * either straight to Cache.kvsOption or, in cancel mode, to a LiveOptionValues snapshot that only
 * reaches the cache through RegistOptions. Live SE previews go through one OtoGameSeCRI instance,
 * which is rebuilt only when the selected SE type changes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Action = System.Action;

/// <summary>
/// Most setting handlers follow one pattern: write to liveOptionValues when isCancelMode is set,
/// otherwise to Cache.kvsOption, then call a Set...Toggle method. That method rereads the same
/// store and sets the paired buttons to opposite states.
/// </summary>
public class LiveOptionView : PrefabBehaviour
{
	//----------------------------------
	// 音量系
	[Header("音量系")]
	[SerializeField]
	[DisplayName("music 音量値")]
	Text txtMusicVol;
	[SerializeField]
	[DisplayName("music 音量slider")]
	Slider musicVolSlider;
	[SerializeField]
	[DisplayName("music 再生ボタン")]
	ButtonComponent btnPlayMusic;

	[SerializeField]
	[DisplayName("tap 音量値")]
	Text txtTapVol;
	[SerializeField]
	[DisplayName("tap 音量slider")]
	Slider TapVolSlider;
	[SerializeField]
	[DisplayName("tap 再生ボタン")]
	ButtonComponent btnPlayTap;

	[SerializeField]
	[DisplayName("ボイス")]
	Contents voiceContents;

	/// <summary>
	/// Awake shows only the first Cache.mst.liveSeCount of these buttons and hides the rest.
	/// </summary>
	[Header("SE選択")]
	[SerializeField]
	private ButtonComponent[] btnSeList;
	[SerializeField]
	[DisplayName("SE選択root")]
	GameObject gmoSeListRoot;
	[SerializeField]
	[DisplayName("SE選択->再生ボタン")]
	private ButtonComponent btnPlayLiveSe;
	[SerializeField]
	[DisplayName("跳ねノーツ再生ボタン")]
	private ButtonComponent btnPlayJumpSe;
	[SerializeField]
	[DisplayName("跳ねノーツ非再生ボタン")]
	private ButtonComponent btnNotPlayJumpSe;
	[SerializeField]
	[DisplayName("試奏ボタン")]
	private ButtonComponent btnPlayLiveSeTest;
	[SerializeField]
	[DisplayName("音ゲーSE：PERFECT")]
	private ButtonComponent btnPlayLiveSePerfect;
	[SerializeField]
	[DisplayName("音ゲーSE：Good")]
	private ButtonComponent btnPlayLiveSeGood;
	[SerializeField]
	[DisplayName("音ゲーSE：Long")]
	private ButtonComponent btnPlayLiveSeLong;

	//----------------------------------
	// 設定系
	[Header("設定系")]
	[SerializeField]
	[DisplayName("notes speed slider")]
	Slider notesSpeedSlider;
	[SerializeField]
	[DisplayName("notes speed num")]
	Text txtNotesSpeed;
	/// <summary>
	/// Multiplier from the slider's raw value to the displayed speed. With 0.5 and a slider value
	/// of 4, the label reads 2.
	/// </summary>
	[SerializeField]
	[DisplayName("notes speed 刻み幅")]
	float notesSpeedStride = 0.5f;
	[SerializeField]
	[DisplayName("タイミング調整スライダー")]
	OtoTimingSlider timingSlider;
	[SerializeField]
	[DisplayName("タイミング調節ボタン")]
	ButtonComponent btnChangeTiming;

	//----------------------------------
	// 演出系
	[Header("演出系")]
	[SerializeField]
	[DisplayName("演出 group")]
	ToggleGroup specGroup;

	[SerializeField]
	[DisplayName("スキル演出On")]
	ButtonComponent skillEffectOn;
	[SerializeField]
	[DisplayName("スキル演出Of")]
	ButtonComponent skillEffectOff;

	[SerializeField]
	[DisplayName("デフォルトに戻すボタン")]
	ButtonComponent btnReset;

	//----------------------------------
	// パフォーマンス系
	[Header("パフォーマンス系")]
	[SerializeField]
	[DisplayName("通常SDボタン")]
	ButtonComponent btnHighSD;
	[SerializeField]
	[DisplayName("軽量SDボタン")]
	ButtonComponent btnLowSD;
	[SerializeField]
	[DisplayName("おとも表示ボタン")]
	ButtonComponent btnDispSDPet;
	[SerializeField]
	[DisplayName("おとも非表示ボタン")]
	ButtonComponent btnNoSDPet;
	[SerializeField]
	[DisplayName("軽量ボタン")]
	ButtonComponent btnLowestSpec;
	[SerializeField]
	[DisplayName("標準ボタン")]
	ButtonComponent btnLoweSpec;
	[SerializeField]
	[DisplayName("高演出ボタン")]
	ButtonComponent btnHighSpec;
	[SerializeField]
	[DisplayName("低解像度ボタン")]
	ButtonComponent btnLowResulution;
	[SerializeField]
	[DisplayName("中解像度ボタン")]
	ButtonComponent btnMidResolution;
	[SerializeField]
	[DisplayName("高解像度ボタン")]
	ButtonComponent btnHighResolution;

	[SerializeField]
	[DisplayName("ライブノーツSE group")]
	ToggleGroup notesSeGroup;

	[SerializeField]
	private LivePlaySelectMusic playBgm;

	/// <summary>
	/// These must equal the names of the Toggle objects under specGroup, because SetLiveOption
	/// indexes dicToggleSpec with them and a missing key throws.
	/// </summary>
	private const string LOWEST_SPEC = "Lowest";
	private const string LOW_SPEC = "Low";
	private const string HIGH_SPEC = "High";

	// キャリブレーション関連
	private string calivPanelName = string.Empty;
	/// <summary>
	/// Both calibration names stay empty until SetCalivrationInfo runs, and are passed unchanged to
	/// the tuning modal in LoadTuningDialog.
	/// </summary>
	private string calivBackPanelName = string.Empty;

	/// <summary>
	/// Blocks a second voice preview until the completion callback of the current one clears it.
	/// </summary>
	bool voicePlaying = false;

	/// <summary>
	/// Keyed by toggle GameObject name, so two toggles with the same name make InitLiveOptionView
	/// throw.
	/// </summary>
	Dictionary<string, Toggle> dicToggleSpec = new Dictionary<string, Toggle>();
	/// <summary>
	/// Keyed by the toggle name parsed as an int, which is compared with notesSeType.
	/// </summary>
	Dictionary<int, Toggle> dicToggleNotesSe = new Dictionary<int, Toggle>();
	/// <summary>
	/// SE type that liveTapSe was last built for; null until the first preview.
	/// </summary>
	int? recordType;
	AudioClip tapAudio;
	OtoGameSeCRI liveTapSe;

	[HideInInspector]
	public bool isInModal = false;

	/// <summary>
	/// Set only by SetLiveOption(true) and never reset to false, so later calls with false keep
	/// cancel mode.
	/// </summary>
	bool isCancelMode = false;

	/// <summary>
	/// Created only in cancel mode; it stays null otherwise, so any code that reads it must first
	/// check isCancelMode.
	/// </summary>
	LiveOptionValues liveOptionValues;

	/// <summary>
	/// Prevents overlapping long-note previews; set and cleared by IEPlayLongNoteSe and cleared by
	/// OnDisable.
	/// </summary>
	bool isPlayingLongSe = false;

	/// <summary>
	/// Wires button callbacks only; no stored values are read here except the SE count, so
	/// SetLiveOption is still needed to show settings.
	/// </summary>
	void Awake()
	{
		btnReset.SetBtnInit(ResetOptions);

		// tap音選択
		btnPlayMusic.SetBtnInit(OnBtnPlayMusic);
		btnPlayTap.SetBtnInit(OnBtnPlayTap);

		// 演出系
		skillEffectOn.SetBtnInit(OnBtnSkillEffectOn);
		skillEffectOff.SetBtnInit(OnBtnSkillEffectOff);

		// 調整ボタン
		btnChangeTiming.SetBtnInit(OnBtnChangeTiming);

		// シルエットモード
		btnHighSD.SetBtnInit(OnBtnNormalSDMode);
		btnLowSD.SetBtnInit(OnBtnLowSDMode);
		btnDispSDPet.SetBtnInit(OnBtnDispPetMode);
		btnNoSDPet.SetBtnInit(OnNoPetMode);
		btnLowestSpec.SetBtnInit(() => { });
		btnLoweSpec.SetBtnInit(() => { });
		btnHighSpec.SetBtnInit(() => { });

		// 解像度
		btnLowResulution.SetBtnInit(OnBtnLowResolution);
		btnMidResolution.SetBtnInit(OnBtnMidResolution);
		btnHighResolution.SetBtnInit(OnBtnHighResolution);

		btnPlayLiveSe.SetBtnInit(OnBtnTestTapSe);

		// SE:種類
		int seCount = Cache.mst.liveSeCount;
		// The SE chooser is shown only when there is more than one type. With seCount 3 and five
		// buttons, indices 0–2 are activated and get OnNotesSeChange, and 3–4 are hidden.
		gmoSeListRoot.SafeActive(seCount > 1);

		for( int i = 0; i < btnSeList.Length; ++i ) {
			var btn = btnSeList [i];

			if (i + 1 <= seCount) {
				btn.SafeActive (true);
				btn.SetBtnInit (OnNotesSeChange);

			} else {
				btn.SafeActive (false);
			}
		}

		btnPlayJumpSe.SetBtnInit(OnBtnPlayJumpNote);
		btnNotPlayJumpSe.SetBtnInit(OnBtnNotPlayJumpNote);

		// The "PERFECT" preview plays the GREAT SE type.
		btnPlayLiveSePerfect.SetBtnInit (() => {
			PlayLiveSe (OtoGameSe.SE_TYPE.GREAT);
		});
		btnPlayLiveSeGood.SetBtnInit (() => {
			PlayLiveSe (OtoGameSe.SE_TYPE.GOOD);
		});
		btnPlayLiveSeLong.SetBtnInit (() => {
			PlayLongNoteSe ();
		});

		// The voice row is optional; every voice handler except OnVoiceVolChanged checks for null.
		if (voiceContents != null) {
			voiceContents.Init (OnBtnPlayVoice);
		}
	}

	// 設定初期化
	public void InitLiveOptionView()
	{
		// Uses Add without clearing dicToggleSpec first, so this must run once per instance,
		// before SetLiveOption.
		Toggle[] toggles = specGroup.GetComponentsInChildren<Toggle>();

		foreach (Toggle tog in toggles)
		{
			dicToggleSpec.Add(tog.name, tog);
		}

		if (notesSeGroup != null) {
			dicToggleNotesSe.Clear();

			Toggle[] toggles2 = notesSeGroup.GetComponentsInChildren<Toggle> ();

			foreach (Toggle tog in toggles2) {
				// Every toggle name in the notes SE group must parse as an integer, or int.Parse
				// throws.
				dicToggleNotesSe.Add (int.Parse (tog.name), tog);
			}
		}
	}

	/// <summary>
	/// Passing true starts cancel mode and snapshots the current cache into liveOptionValues.
	/// Widgets are then filled from Cache.kvsOption, which matches the new snapshot at that moment.
	/// </summary>
	public void SetLiveOption(bool isCancelMode = false)
	{
		if (isCancelMode) {
			this.isCancelMode = isCancelMode;
			liveOptionValues = new LiveOptionValues ();
		}

		// 音量系

		// music vol
		if (musicVolSlider != null) {
			// Volumes are stored as fractions of 0–1. With maxValue 10 and a stored 0.7, the
			// slider is set to 7 and the label shows 7.
			musicVolSlider.SetValue (Cache.kvsOption.musicVolume * musicVolSlider.maxValue);
			txtMusicVol.SetLabel (musicVolSlider.value.ToString ());
		}

		// tap vol
		if (TapVolSlider != null) {
			TapVolSlider.SetValue (Cache.kvsOption.musicSeVolume * TapVolSlider.maxValue);
			txtTapVol.SetLabel (TapVolSlider.value.ToString ());
		}

		// voice vol
		if (voiceContents != null) {
			voiceContents.SetValue (Cache.kvsOption.musicVoiceVolume);
		}

		// notes speed
		if (notesSpeedSlider != null) {
			// Maps a stored markerSpeed of 0–2 onto slider values 1 to maxValue. With maxValue 7
			// and markerSpeed 1, the slider gets 1 + 1*6/2 = 4 and the label shows 4 * stride.
			notesSpeedSlider.SetValue (1.0f + Cache.kvsOption.markerSpeed *
				(notesSpeedSlider.maxValue - 1.0f) / 2.0f);
			float value = notesSpeedSlider.value * notesSpeedStride;
			txtNotesSpeed.SetLabel (value.ToString ());

		}

		// 演出オン
		if (Cache.kvsOption.isLowestSpeckMode) {
			// Lowest wins over Low if both flags are set; with neither set, the High toggle is
			// turned on.
			dicToggleSpec [LOWEST_SPEC].isOn = true;
		} else if( Cache.kvsOption.isLowSpeckMode )
		{
			dicToggleSpec[LOW_SPEC].isOn = true;
		}
		else
		{
			dicToggleSpec[HIGH_SPEC].isOn = true;
		}


		// An SE type with no matching toggle is skipped, leaving the group's current selection.
		if (dicToggleNotesSe.ContainsKey (Cache.kvsOption.notesSeType)) {
			dicToggleNotesSe [Cache.kvsOption.notesSeType].isOn = true;
		}

		string path = DEFINE_FILE.MUSIC.SE_PATHS[DEFINE_FILE.MUSIC.SE_TYPE.ONLY_TAP];

		// Queues an asynchronous load of the tap SE; tapAudio is assigned only when the access's
		// success callback runs.
		AudioAccess audioAccess = new AudioAccess( path , (_acc, _clip) => {
			tapAudio = _clip;
		}, (_access) => {}, false, DEFINE_FILE.RESOURCE_TYPE.MUSIC_SE);

		ContentsBehaviour<AccessMonoManager>.Instance.AccessSet(audioAccess, Access.LOADER_TYPE.DownloadMusic);

		if (timingSlider != null) {
			timingSlider.InitValue ();
		}

		// These redraw the button pairs from the active store, which is the snapshot in cancel
		// mode.
		SetLowSDModeToggle();
		SetResolutionModeToggle();
		SetDispPetToggle();
		SetSkillEffectToggle();
		SetPlayJumpSeToggle();
	}

	// キャリブレーションの情報セット
	public void SetCalivrationInfo( string currentPanelName, string backPanelName )
	{
		calivPanelName = currentPanelName;
		calivBackPanelName = backPanelName;
	}

	// スキル演出設定
	private void SetSkillEffectToggle()
	{
		// Reads liveOptionValues in cancel mode, so it relies on SetLiveOption(true) having
		// created it first.
		bool isEffectOn = isCancelMode ? liveOptionValues.isSkillEffectOn : Cache.kvsOption.isSkillEffectOn;

		if (skillEffectOn != null)
		{
			skillEffectOn.State = isEffectOn;
		}

		if (skillEffectOff != null)
		{
			skillEffectOff.State = (! isEffectOn);
		}
	}

	// BGM、タップ音、ボイス音停止
	public void UnSetLiveOption()
	{
		// Stops the preview song, then restores the audio manager's volumes and BGM.
		StopMusic ();
		// Cache戻し
		ContentsBehaviour<AppAudioManager>.Instance.InitVolume();
		ContentsBehaviour<AppAudioManager>.Instance.PlayBgm(1, null, Cache.CACHE_TYPE.SCENE);
	}

	/// ----------------------------------------------------------------------
	// 音量系ハンドラ
	public void OnMusicVolChanged()
	{
		txtMusicVol.SetLabel( musicVolSlider.value.ToString() );

		// Stores the slider position as a fraction, the inverse of SetLiveOption: slider 7 of max
		// 10 gives 0.7.
		if (isCancelMode)
			liveOptionValues.musicVolume = musicVolSlider.value / musicVolSlider.maxValue;
		else
			Cache.kvsOption.musicVolume = musicVolSlider.value / musicVolSlider.maxValue;

		// The new volume is applied live only while the preview song is active.
		if (null != playBgm && playBgm.isActive) {
			float value = isCancelMode ? liveOptionValues.musicVolume : Cache.kvsOption.musicVolume;
			ContentsBehaviour<AppAudioManager>.Instance.SetBgmVolume(value);
		}

	}

	public void OnTapVolChanged()
	{
		txtTapVol.SetLabel( TapVolSlider.value.ToString() );

		if (isCancelMode)
			liveOptionValues.musicSeVolume = TapVolSlider.value / TapVolSlider.maxValue;
		else 
			Cache.kvsOption.musicSeVolume = TapVolSlider.value / TapVolSlider.maxValue;
	}

	public void OnVoiceVolChanged()
	{
		voiceContents.OnChange ();

		if (isCancelMode)
			liveOptionValues.musicVoiceVolume = voiceContents.GetValue ();
		else 
			Cache.kvsOption.musicVoiceVolume = voiceContents.GetValue ();
	}

	/// ----------------------------------------------------------------------
	public void OnNotesSpeedChanged()
	{
		float value = notesSpeedSlider.value * notesSpeedStride;

		txtNotesSpeed.SetLabel( value.ToString() );

		// 1.0 ~ 3.0 を 0 ~ 1.0 に
		float rate = ( notesSpeedSlider.value - 1.0f ) / ( notesSpeedSlider.maxValue - 1.0f );

		// Inverse of the mapping in SetLiveOption. With maxValue 7 and slider 4, rate is
		// (4-1)/(7-1) = 0.5 and the stored speed is 1.0.
		if (isCancelMode)
			liveOptionValues.markerSpeed = rate * 2.0f;
		else 
			Cache.kvsOption.markerSpeed = rate * 2.0f;
	}

	/// ----------------------------------------------------------------------
	public void OnSpecChange()
	{
		// With no active toggle nothing is written, so the stored spec flags are left as they
		// were.
		Toggle activeTog = specGroup.ActiveToggles().FirstOrDefault();

		if (null != activeTog)
		{

			if (activeTog.name == LOWEST_SPEC)
			{
				if (isCancelMode) {
					liveOptionValues.isLowestSpeckMode = true;
					liveOptionValues.isLowSpeckMode = false;
				} else {
					Cache.kvsOption.isLowestSpeckMode = true;
					Cache.kvsOption.isLowSpeckMode = false;
				}
			}
			else if (activeTog.name == LOW_SPEC)
			{
				// 軽測定
				if (isCancelMode) {
					liveOptionValues.isLowestSpeckMode = false;
					liveOptionValues.isLowSpeckMode = true;
				} else {
					Cache.kvsOption.isLowestSpeckMode = false;
					Cache.kvsOption.isLowSpeckMode = true;
				}
			}
			else
			{
				// Any toggle name other than Lowest or Low clears both flags, which SetLiveOption
				// reads back as the High spec.
				if (isCancelMode) {
					liveOptionValues.isLowestSpeckMode = false;
					liveOptionValues.isLowSpeckMode = false;
				} else {
					Cache.kvsOption.isLowestSpeckMode = false;
					Cache.kvsOption.isLowSpeckMode = false;
				}
			}
		}
	}

	/// ----------------------------------------------------------------------
	// sd
	public void OnBtnNormalSDMode()
	{
		if (isCancelMode) {
			liveOptionValues.isLowSDMode = false;
		} else {
			Cache.kvsOption.isLowSDMode = false;
		}

		SetLowSDModeToggle();
	}

	public void OnBtnLowSDMode()
	{
		if (isCancelMode) {
			liveOptionValues.isLowSDMode = true;
		} else {
			Cache.kvsOption.isLowSDMode = true;
		}

		SetLowSDModeToggle();
	}

	private void SetLowSDModeToggle()
	{
		bool isLowSDMode = isCancelMode ? liveOptionValues.isLowSDMode : Cache.kvsOption.isLowSDMode;

		if (btnHighSD != null)
		{
			btnHighSD.State = ! isLowSDMode;
		}

		if (btnLowSD != null)
		{
			btnLowSD.State = isLowSDMode;
		}
	}

	public void OnBtnDispPetMode()
	{
		if (isCancelMode) {
			liveOptionValues.isDispPet = true;
		} else {
			Cache.kvsOption.isDispPet = true;
		}

		SetDispPetToggle();
	}

	public void OnNoPetMode()
	{
		if (isCancelMode) {
			liveOptionValues.isDispPet = false;
		} else {
			Cache.kvsOption.isDispPet = false;
		}

		SetDispPetToggle();
	}

	private void SetDispPetToggle()
	{
		bool isDispPet = isCancelMode ? liveOptionValues.isDispPet : Cache.kvsOption.isDispPet;

		if (btnDispSDPet != null)
		{
			btnDispSDPet.State = isDispPet;
		}

		if (btnNoSDPet != null)
		{
			btnNoSDPet.State = ! isDispPet;
		}
	}

	// 解像度の設定
	public void OnBtnHighResolution()
	{
		if (isCancelMode) {
			// Resolution codes are 0 for high, 1 for mid and 2 for low; SetResolutionModeToggle
			// matches the buttons against these same numbers.
			liveOptionValues.resolutionValue = 0;
		} else {
			Cache.kvsOption.resolutionValue = 0;
		}
		SetResolutionModeToggle();
	}
	public void OnBtnMidResolution()
	{
		if (isCancelMode) {
			liveOptionValues.resolutionValue = 1;
		} else {
			Cache.kvsOption.resolutionValue = 1;
		}
		SetResolutionModeToggle();
	}
	public void OnBtnLowResolution()
	{
		if (isCancelMode) {
			liveOptionValues.resolutionValue = 2;
		} else {
			Cache.kvsOption.resolutionValue = 2;
		}
		SetResolutionModeToggle();
	}
	private void SetResolutionModeToggle()
	{
		int resolution = isCancelMode ? liveOptionValues.resolutionValue : Cache.kvsOption.resolutionValue;

		if (btnHighResolution != null)
		{
			btnHighResolution.State = ( resolution ==  0);
		}

		if (btnMidResolution != null)
		{
			btnMidResolution.State = ( resolution ==  1);
		}

		if (btnLowResulution != null)
		{
			btnLowResulution.State = ( resolution ==  2);
		}
	}

	// タイミング調整開始ボタン 
	private void OnBtnChangeTiming()
	{
		AppDebug.Log("OnBtnChangeTiming", "Develop");

		// When the panel sits inside a modal, all modals are hidden first and the tuning dialog
		// opens from the hide callback.
		if (isInModal)
		{
			// モーダルは開かないことが前提
			ContentsBehaviour<ModalMonoManager>.Instance.HideModalAll(LoadTuningDialog);
		}
		else
		{
			LoadTuningDialog();
		}
	}

	// おとタイミング調整ダイアログロード
	private void LoadTuningDialog()
	{
		// ダイアログ開く
		ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Live/TuningModal"),
			true, (ModalController modal) =>
		{
			// The cast yields null if the loaded prefab is not an OtoTimingCheckModal, and then no
			// init is done.
			OtoTimingCheckModal tuningDialog = modal as OtoTimingCheckModal;

			if (tuningDialog != null)
			{
				tuningDialog.InitModal(null, "Main", this.calivPanelName, this.calivBackPanelName );
			}

		});
	}

	// 楽曲再生テスト
	private void OnBtnPlayMusic()
	{
		AppDebug.Log("OnBtnPlayMusic", "Develop");

		if (null != playBgm)
		{
			// 前回再生していたBGMを止める
			ContentsBehaviour<AppAudioManager>.Instance.StopBgm();

			float musicVol = isCancelMode ? liveOptionValues.musicVolume : Cache.kvsOption.musicVolume;
			ContentsBehaviour<AppAudioManager>.Instance.SetBgmVolume(musicVol);

			foreach (var itemMusic in Cache.mst.music)
			{
				// Plays the first master music entry the enumeration yields that has a non-empty
				// name; with none, nothing plays after the BGM is stopped.
				if (itemMusic.Value.musicName != string.Empty)
				{
					playBgm.ChangeBGM(itemMusic.Value);
					break;
				}
			}
		}
	}

	// tap再生テスト
	private void OnBtnPlayTap()
	{
		AppDebug.Log("OnBtnPlayTap", "Develop");

		float tapVol = isCancelMode ? liveOptionValues.musicSeVolume : Cache.kvsOption.musicSeVolume;
		ContentsBehaviour<AppAudioManager>.Instance.SetSeVolume( tapVol );
		ContentsBehaviour<AppAudioManager>.Instance.PlaySe( 15, Cache.CACHE_TYPE.PANEL, true);
	}

	// se再生テスト
	private void OnBtnPlaySe()
	{
		AppDebug.Log("OnBtnPlaySe", "Develop");

		float seVol = isCancelMode ? liveOptionValues.musicSeVolume : Cache.kvsOption.musicSeVolume;
		// 再生
		ContentsBehaviour<AppAudioManager>.Instance.SetSeVolume(seVol);
		ContentsBehaviour<AppAudioManager>.Instance.PlaySe(1, Cache.CACHE_TYPE.PANEL, true);
	}

	// ボイス再生テスト
	private void OnBtnPlayVoice()
	{
		AppDebug.Log("OnBtnPlayVoice", "Develop");

		// Only one voice preview runs at a time; the flag is cleared by the completion callback
		// passed to PlayRandomVoiceByType.
		if (! voicePlaying)
		{
			voicePlaying = true;
			// ボイスを止める
			ContentsBehaviour<AppAudioManager>.Instance.StopVoice();
			// ボイスを鳴らす
			AppAudioManager.PlayRandomVoiceByType(Cache.user.param.welcomeChara, AppDefine.VOICE_TYPE.CHARA_GET_NEW, () =>
				{
					voicePlaying = false;		
				}, 0, 0);
		}
	}

	// スキル演出ON
	public void OnBtnSkillEffectOn()
	{
		if (isCancelMode) {
			liveOptionValues.isSkillEffectOn = true;
		} else {
			Cache.kvsOption.isSkillEffectOn = true;
		}
		SetSkillEffectToggle();
	}

	// スキル演出OFF
	public void OnBtnSkillEffectOff()
	{
		if (isCancelMode) {
			liveOptionValues.isSkillEffectOn = false;
		} else {
			Cache.kvsOption.isSkillEffectOn = false;
		}
		SetSkillEffectToggle();
	}

	// tapSE試奏
	private void OnBtnTestTapSe()
	{
		PlayLiveSe ();
	}

	// notesSEのラジオボタン切り替え
	public void OnNotesSeChange()
	{
		// Saves the newly chosen type, then previews it; PlayLiveSe rebuilds the SE instance
		// because the type changed.
		Toggle activeTog = notesSeGroup.ActiveToggles().FirstOrDefault();
		if (null != activeTog)
		{
			int seType = int.Parse (activeTog.name);
			if (isCancelMode) {
				liveOptionValues.notesSeType = seType;
			} else {
				Cache.kvsOption.notesSeType = seType;
			}
		}

		PlayLiveSe ();
	}

	private void PlayLiveSe( OtoGameSe.SE_TYPE tapType = OtoGameSe.SE_TYPE.GREAT ) {
		InitOtoGameSe ();

		// The preview uses the tap volume from the active store, so unsaved slider changes in
		// cancel mode are heard.
		float seVol = isCancelMode ? liveOptionValues.musicSeVolume : Cache.kvsOption.musicSeVolume;
		liveTapSe.PlaySe( tapType, seVol );
	}

	private const int PlayLongNoteSeInterval = 1;

	private void PlayLongNoteSe() {
		// Presses during a running long preview are ignored.
		if (! isPlayingLongSe) {
			StartCoroutine (IEPlayLongNoteSe());
		}
	}

	private IEnumerator IEPlayLongNoteSe()
	{
		// The flag is set before loading the SE, so a second press in the same frame cannot start
		// another coroutine.
		this.isPlayingLongSe = true;

		InitOtoGameSe ();

		// long音
		float volume = isCancelMode ? liveOptionValues.musicSeVolume : Cache.kvsOption.musicSeVolume;
		liveTapSe.PlayLongMarkerSound( true, volume );

		// The long-note sound plays for PlayLongNoteSeInterval seconds before the stop call.
		yield return new WaitForSeconds( PlayLongNoteSeInterval );

		// 音止める
		liveTapSe.PlayLongMarkerSound(false, volume);

		this.isPlayingLongSe = false;
	}

	// LiveTimingSE初期化
	private void InitOtoGameSe() {
		
		int curType = isCancelMode ? liveOptionValues.notesSeType : Cache.kvsOption.notesSeType;

		// A type change, or no type yet, discards the old instance so it is rebuilt below for the
		// current type.
		if (recordType != curType || recordType == null) {
			// 既にインスタンス存在すればアンロードする
			if (liveTapSe != null) {
				liveTapSe.DeleteSe ();
				liveTapSe = null;
			}
		}

		// With the same type as last time, the existing liveTapSe is kept and reused.
		recordType = curType;

		if (liveTapSe == null) {
			liveTapSe = new OtoGameSeCRI (DEFINE_FILE.MUSIC.GetLiveSeFileName (curType));
		}
	}

	// 跳ねノーツ音再生する
	public void OnBtnPlayJumpNote()
	{
		if (isCancelMode) {
			liveOptionValues.playJumpNotesSe = true;
		} else {
			Cache.kvsOption.playJumpNotesSe = true;
		}
		SetPlayJumpSeToggle();
	}

	// 跳ねノーツ音は再生しない
	public void OnBtnNotPlayJumpNote()
	{
		if (isCancelMode) {
			liveOptionValues.playJumpNotesSe = false;
		} else {
			Cache.kvsOption.playJumpNotesSe = false;
		}
		SetPlayJumpSeToggle();
	}

	private void SetPlayJumpSeToggle()
	{
		bool isPlay = isCancelMode ? liveOptionValues.playJumpNotesSe : Cache.kvsOption.playJumpNotesSe;

		if (btnPlayJumpSe != null)
		{
			btnPlayJumpSe.State = isPlay;
		}

		if (btnNotPlayJumpSe != null)
		{
			btnNotPlayJumpSe.State = ! isPlay;
		}
	}

	/// ----------------------------------------------------------------------
	public void ResetOptions()
	{
		// The reset goes to Cache.kvsOption directly even in cancel mode; the snapshot is then
		// reloaded so both stores hold the defaults.
		Cache.kvsOption.ResetLive ();
		MusicOptionData.ResetOptionData ();

		if (liveOptionValues != null) {
			// LiveOptionValuesの値をデフォルトに戻す
			liveOptionValues.LoadValues ();
		}

		// Redraws all widgets from the reset cache; because false does not clear isCancelMode, the
		// panel stays in its current mode.
		SetLiveOption (false);
	}

	public void ResetTimingValue()
	{
		if (timingSlider != null) {
			timingSlider.ResetValue ();
		}
	}

	public void RegistOptions()
	{
		// Commits the cancel-mode snapshot to the cache; liveOptionValues exists only after
		// SetLiveOption(true).
		liveOptionValues.RegistValues ();
	}

	public bool StopMusic()
	{
		// Returns whether a preview song was active and has been stopped, so callers can tell if
		// anything was playing.
		if (null != playBgm && playBgm.isActive)
		{
			playBgm.StopMusic();
			return true;
		}

		return false;
	}

	void OnDisable()
	{
		// 無効化で止まったlong音を止めてフラグを戻す
		if (isPlayingLongSe) {
			if (liveTapSe != null) {
				float volume = isCancelMode ? liveOptionValues.musicSeVolume : Cache.kvsOption.musicSeVolume;
				liveTapSe.PlayLongMarkerSound(false, volume);
			}
			// Clearing the flag here lets a later long-note preview start after the panel is shown
			// again.
			isPlayingLongSe = false;
		}
	}

	protected override void OnDestroy()
	{
		// Coroutines are stopped before the SE is deleted, so the long-note preview cannot touch
		// the released instance.
		StopAllCoroutines ();

		if (liveTapSe != null) {
			liveTapSe.DeleteSe ();
			liveTapSe = null;
		}

		base.OnDestroy();
	}

	/// --------------------------------------------------
	[System.Serializable]
	public class Contents
	{
		/// <summary>
		/// One voice row: a label, a slider, and a preview button; values cross this type as 0–1
		/// fractions.
		/// </summary>
		public Text text;
		public Slider slider;
		public ButtonComponent button;

		public void Init (Action action) {
			this.button.SetBtnInit (action);
		}

		/// <summary>
		/// Converts a 0–1 fraction into slider units and writes the same number to the label and
		/// the slider.
		/// </summary>
		public void SetValue( float value ) {
			float value2 = value * this.slider.maxValue;
			this.text.SetLabel (value2.ToString ());
			this.slider.SetValue (value2);
		}

		public void OnChange() {
			this.text.SetLabel (this.slider.value.ToString ());
		}

		/// <summary>
		/// Inverse of SetValue: slider 5 of max 10 returns 0.5.
		/// </summary>
		public float GetValue() {
			return this.slider.value / this.slider.maxValue;
		}
	}

	/// <summary>
	/// Snapshot of every live option, used in cancel mode so edits can be dropped or committed
	/// together.
	/// </summary>
	public class LiveOptionValues {
		public float musicVolume;
		public float musicSeVolume;
		public float musicVoiceVolume;
		public float markerSpeed;
		public bool isLowestSpeckMode;
		public bool isLowSpeckMode;
		public bool isSkillEffectOn;
		public bool isLowSDMode;
		public bool isDispPet;
		public int resolutionValue;
		public int notesSeType;
		public bool playJumpNotesSe;

		/// <summary>
		/// Starts as a copy of the current cache values.
		/// </summary>
		public LiveOptionValues() {
			LoadValues ();
		}

		public void LoadValues() {
			musicVolume = Cache.kvsOption.musicVolume;
			musicSeVolume = Cache.kvsOption.musicSeVolume;
			musicVoiceVolume = Cache.kvsOption.musicVoiceVolume;
			markerSpeed = Cache.kvsOption.markerSpeed;
			isLowestSpeckMode = Cache.kvsOption.isLowestSpeckMode;
			isLowSDMode = Cache.kvsOption.isLowSDMode;
			isDispPet = Cache.kvsOption.isDispPet;
			isLowSpeckMode = Cache.kvsOption.isLowSpeckMode;
			isSkillEffectOn = Cache.kvsOption.isSkillEffectOn;
			resolutionValue = Cache.kvsOption.resolutionValue;
			notesSeType = Cache.kvsOption.notesSeType;
			playJumpNotesSe = Cache.kvsOption.playJumpNotesSe;
		}

		/// <summary>
		/// Writes each field back to Cache.kvsOption, the inverse of LoadValues.
		/// </summary>
		public void RegistValues() {
			Cache.kvsOption.musicVolume = musicVolume;
			Cache.kvsOption.musicSeVolume = musicSeVolume;
			Cache.kvsOption.musicVoiceVolume = musicVoiceVolume;
			Cache.kvsOption.markerSpeed = markerSpeed;
			Cache.kvsOption.isLowestSpeckMode = isLowestSpeckMode;
			Cache.kvsOption.isLowSDMode = isLowSDMode;
			Cache.kvsOption.isDispPet = isDispPet;
			Cache.kvsOption.isLowSpeckMode = isLowSpeckMode;
			Cache.kvsOption.isSkillEffectOn = isSkillEffectOn;
			Cache.kvsOption.resolutionValue = resolutionValue;
			Cache.kvsOption.notesSeType = notesSeType;
			Cache.kvsOption.playJumpNotesSe = playJumpNotesSe;
		}
	}

}

/*
 * Acts as the scene's single Instance between the game loop and the stage visuals. Awake registers
 * the stage and reads the config. Initialize must run next: it sizes the touch arrays and sets up
 * the UI, background, characters, skill screen and banner. Most other methods pass one signal to
 * an optional component and skip it when that component is unset. Touches follow a per-frame
 * order: PreInputTargetMarker clears the lane flags, InputTargetMarker runs once per touch, and
 * LateInputTargetMarker pushes the flags to OtoInputPort and keeps them for the next frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// リズムゲームの舞台（シーンに1つ）。設定、画面表示、レーン、判定の的、背景、キャラクター、スキル画面をまとめ、
/// ゲームからの合図をそれぞれへ伝える。タッチはここでレーンの押下に直して OtoInputPort へ渡す。
/// </summary>
public class OtoStage : OtoBehavior
{
	/// <summary>
	/// Set in Awake and cleared only by ResetStage; a later stage's Awake replaces it.
	/// </summary>
	public static OtoStage Instance { get; private set; }

	public OtoStageUI UI;
	public OtoStageSet StageSet;
	public OtoStageBackGround backGround;
	public OtoCharaController charaController;
	public OtoSkillScreen skillScreen;

	/// <summary>判定の的（レーンごと）と、奥行きの基準にする的</summary>
	public OtoTargetMarker TargetMarker;
	public OtoTargetMarker[] TargetMarkerSub = new OtoTargetMarker[0];

	/// <summary>開始時のスキル（リーダースキル）の演出の長さ（秒）</summary>
	public float leaderSkillSeconds = 2.0f;

	public OtoStageConf Conf { get; private set; }

	public bool isPlayingLeaderSkill { get; private set; }

	public bool IsTuningMode
	{
		get { return Conf.isTuningMode; }
	}

	/// <summary>チューニング以外（ライブ・トレーニング）</summary>
	public bool IsLive
	{
		get { return Conf.StageType != OtoStageConf.STAGE_TYPE.TUNING; }
	}

	private RungameBanner _banner;
	private float _leaderSkillEndsAt;
	/// <summary>
	/// Lane press flags for this frame and the last one, one per TargetMarkerSub entry. They stay
	/// empty until Initialize.
	/// </summary>
	private bool[] _touched = new bool[0];
	private bool[] _prevTouched = new bool[0];

	/// <summary>
	/// 判定を演出の段階にする。MISS=1 … JUST_PERFECT=6、判定でないものは 0
	/// </summary>
	public static int Judge2Level(OtoJudge.QUALITY quality)
	{
		return Mathf.Max(0, (int)quality);
	}

	public static void ResetStage()
	{
		Instance = null;
	}

	protected override void Awake()
	{
		base.Awake();
		Instance = this;
		// OtoGameLauncher.Instance must already exist when this stage awakes.
		Conf = OtoGameLauncher.Instance.StageConf;
	}

	public void Initialize(int audioFrequency)
	{
		isPlayingLeaderSkill = false;
		// The flag arrays are sized to TargetMarkerSub, which is the array the touch methods
		// index.
		_touched = new bool[TargetMarkerSub.Length];
		_prevTouched = new bool[TargetMarkerSub.Length];
		OtoInputPort.Instance.InitLineTypes(Conf.TimeLineSub.Length);
		UI.InitUI(Conf);
		if (backGround != null)
		{
			backGround.InitGimic(Conf);
		}
		if (charaController != null)
		{
			charaController.InitializeCharaController(Conf);
		}
		if (skillScreen != null)
		{
			skillScreen.InitSkillScreen(Conf);
		}
		_banner = new RungameBanner();
		_banner.InitializeBannerObject(Conf, UI.transform);
	}

	public void Destroy()
	{
		if (charaController != null)
		{
			charaController.ResetCharaController();
		}
		_banner = null;
	}

	/// <summary>
	/// 拍の長さをアニメーションの速さに反映する
	/// </summary>
	public void InitAnimatorSpeed(OtoTempo tempo)
	{
		// Converts microseconds to seconds: 500000 µs is 0.5 s per beat at 120 BPM. Its inverse, 2
		// beats per second, sets the animation speeds.
		UI.intervalBeat = (float)(tempo.MicrosecPerBeat / 1000000.0);
		UI.invIntervalBeat = (float)tempo.InvSecondsPerBeat;
		if (charaController != null)
		{
			charaController.SetSpeed(UI.invIntervalBeat);
		}
		if (backGround != null)
		{
			backGround.SetSpeed(UI.invIntervalBeat);
		}
	}

	public void CharactorActivate(bool isActive)
	{
		if (charaController == null)
		{
			return;
		}
		if (isActive)
		{
			charaController.EnableCharacter();
		}
		else
		{
			charaController.DisableCharacter();
		}
	}

	public void StartCountDownGimic0()
	{
		if (charaController != null)
		{
			charaController.MusicStart();
		}
	}

	public void UpdateStage(int time, OtoGameContext c)
	{
		UI.UpdateCombo(c.ComboCount);
	}

	public void UpdateComboBonusEffect(int grade)
	{
		if (backGround != null)
		{
			backGround.UpdateComboBonusEffect(grade);
		}
	}

	public void ChangeAttribute(AppDefine.PARAM_ATTRIBUTE attribute)
	{
		if (backGround != null)
		{
			backGround.ChangeAttribute(attribute);
		}
	}

	public void UpdateSkillIcon(int time, List<EffectData> performingEffects)
	{
		if (charaController != null)
		{
			charaController.UpdateSkillIcons(time, performingEffects);
		}
	}

	public void SetSkillLabel(MstSkillData skill, Action<MstSkillData> addSkillAction)
	{
		if (skill != null && skillScreen != null)
		{
			skillScreen.EmitSkillFlash(skill, addSkillAction);
		}
	}

	/// <summary>
	/// 開始時のスキル。演出の間 isPlayingLeaderSkill になる
	/// </summary>
	public void SetStartSkillLabel(MstSkillData skill, Action<MstSkillData> addSkillAction)
	{
		isPlayingLeaderSkill = true;
		// UpdateSkillScreen clears isPlayingLeaderSkill once Time.time passes this point.
		_leaderSkillEndsAt = Time.time + leaderSkillSeconds;
		SetSkillLabel(skill, addSkillAction);
	}

	public void UpdateSkillScreen()
	{
		// Once false, it stays false until the next SetStartSkillLabel.
		isPlayingLeaderSkill = isPlayingLeaderSkill && Time.time < _leaderSkillEndsAt;
	}

	public void StartSkillMotion(MstSkillData skill)
	{
		if (charaController != null)
		{
			charaController.ActivateSkillEffect(skill.deckIndex);
		}
	}

	/// <summary>
	/// 判定幅スキルの段階を対象レーンの的に反映する
	/// </summary>
	public void EmitJudmentPowSkillEffect(int[] nowTargetSizeList, List<int> targetIndexs)
	{
		foreach (int idx in targetIndexs)
		{
			// Indexes outside either array, and unset lane markers, are skipped.
			if (idx < TargetMarkerSub.Length && idx < nowTargetSizeList.Length && TargetMarkerSub[idx] != null)
			{
				TargetMarkerSub[idx].SetJudgeLevel(nowTargetSizeList[idx], (float)Conf.GameParams.BiggerMarkerScaleRate, (float)Conf.GameParams.SmallMarkerScaleRate);
			}
		}
	}

	public void ActivateRewardBanner(OtoJudge.QUALITY quality, int line, Vector3 position, bool isSkillSupport)
	{
		if (_banner != null)
		{
			// line must be a valid index into StageSet.TimelineSub.
			_banner.BannerEmit(quality, StageSet.TimelineSub[line]);
		}
	}

	public void ActivateTargetMarkerPomp(int line)
	{
		if (charaController != null)
		{
			charaController.AcitivatePompEffect(line);
		}
	}

	public void ActivateTargetMarkerSyncroTap(int line)
	{
		if (charaController != null)
		{
			charaController.ActivateSyncroTap(line);
		}
	}

	public void GetItemEvent(int line, int count)
	{
		if (charaController != null)
		{
			charaController.ActivateGetItemEffect(line);
		}
	}

	public void GetEventItemEvent(int line, int count)
	{
		if (charaController != null)
		{
			charaController.ActivateGetEventItemEffect(line);
		}
	}

	public void EndGame(AppDefine.LIVE_RANK grade)
	{
		if (backGround != null)
		{
			backGround.EndGame();
		}
		if (charaController != null)
		{
			charaController.MusicEnd();
		}
	}

	public void ActivateFinishAnimation(AppDefine.LIVE_RANK grade)
	{
		if (charaController != null)
		{
			charaController.ActivateFinishAnimation(grade);
		}
	}

	/// <summary>
	/// このフレームのタッチの記録を始める
	/// </summary>
	public void PreInputTargetMarker()
	{
		for (int i = 0; i < _touched.Length; i++)
		{
			_touched[i] = false;
		}
	}

	/// <summary>
	/// タッチ（ワールド座標）を一番近い的のレーンの押下にする。押し始めでないタッチは、前のフレームから
	/// 押しているレーンだけを押し続ける（指を滑らせて別のレーンを押したことにはしない）。
	/// 的との距離が同じくらいなら、ノーツが的に近いレーン（mostEmergentyDistances が小さい方）を選ぶ。
	/// </summary>
	public void InputTargetMarker(Vector3 position, bool isBegan, Dictionary<int, float> mostEmergentyDistances)
	{
		int line = -1;
		float best = float.MaxValue;
		for (int i = 0; i < TargetMarkerSub.Length; i++)
		{
			// On a new touch every lane is a candidate; on a continuing touch only lanes pressed
			// last frame are. Unset markers are skipped.
			if (TargetMarkerSub[i] == null || !(isBegan || _prevTouched[i]))
			{
				continue;
			}
			Vector3 diff = TargetMarkerSub[i].transform.position - position;
			// Depth is dropped, so distance is measured in x and y only.
			diff.z = 0;
			float d = diff.magnitude;
			// A lane wins outright if it is more than 10% closer than the best so far. Within 10%,
			// the lane with the smaller mostEmergentyDistances entry wins. Example: with lane 0 at
			// 100, lane 1 at 105 is a tie and takes over only if its entry is smaller.
			bool closer = d < best * 0.9f;
			bool tie = !closer && d < best * 1.1f && line >= 0
				&& mostEmergentyDistances.ContainsKey(i) && mostEmergentyDistances.ContainsKey(line)
				&& mostEmergentyDistances[i] < mostEmergentyDistances[line];
			if (closer || tie)
			{
				line = i;
				// best keeps the smallest distance seen, even when a tie moves the choice to a
				// farther lane.
				best = Mathf.Min(best, d);
			}
		}
		if (line >= 0)
		{
			// Several touches can mark several lanes, and flags are only set here until the next
			// PreInputTargetMarker.
			_touched[line] = true;
			// 押し始めは叩く音を予約する（ノーツを取ればその判定の音になり、予約は OtoGame が取り消す）
			if (isBegan)
			{
				// OtoGameRunner.Instance.Game must be set whenever a touch begins on a lane.
				OtoGameRunner.Instance.Game.ReserveTapSound();
			}
		}
	}

	/// <summary>
	/// このフレームのレーンの押下を入力に反映する
	/// </summary>
	public void LateInputTargetMarker()
	{
		for (int i = 0; i < _touched.Length; i++)
		{
			OtoInputPort.Instance.SetTargetPush(_touched[i], i);
			// Copied after sending, so the next frame's continuing touches see this frame's lanes.
			_prevTouched[i] = _touched[i];
		}
	}
}

/*
 * Drives the rhythm-game HUD: counters, rank gauge, hit-score popup, countdown, autoplay icon,
 * timing readout and animator-driven effects. Every effect goes through _setTrigger, which fires
 * only when effectAnimator exists and is active in the hierarchy, so a request made while it is
 * hidden is dropped rather than queued. Effects that others wait on are timed by a coroutine
 * running for a fixed number of seconds, not by the animation itself. InitUI resets combo, score
 * and gauge before play; UpdateGradeGauge then feeds each new score to both the counter and the
 * gauge.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// リズムゲームの画面表示：スコア・コンボ・ランクゲージ、加点の表示、カウントダウン、演出の合図。
/// 演出はアニメーターのトリガーで出し、待つ必要のあるものは決めた秒数で終わったとみなす。
/// </summary>
public class OtoStageUI : OtoBehavior
{
	public Transform DispResultRoot;
	public Transform ModalRoot;
	public GameObject ObjScoreCounter;
	public GameObject ObjComboCounter;
	public Text AddScoreText;

	public OtoCounter4 scoreCounter;
	public OtoComboCounter comboCounter;
	public OtoScoreGaugeRoot gradeGauge;
	public OtoStartCountDown countDown;
	public GameObject autoplayIcon;
	public Text timingValueText;
	public Animator effectAnimator;

	/// <summary>開始の演出と最後のノーツの演出の長さ（秒）</summary>
	public float startEffectSeconds = 1.0f;
	public float lastEffectSeconds = 2.0f;

	/// <summary>1拍の秒数とその逆数</summary>
	public float intervalBeat { get; set; }
	public float invIntervalBeat { get; set; }

	/// <summary>最後のノーツの演出中</summary>
	public bool isLastEmitted { get; private set; }

	public void InitUI(OtoStageConf conf)
	{
		isLastEmitted = false;
		if (comboCounter != null)
		{
			comboCounter.InitComboCounter();
		}
		if (scoreCounter != null)
		{
			scoreCounter.Initialize();
			scoreCounter.Value = 0;
			scoreCounter.UpdateDigitsImmediately();
		}
		if (gradeGauge != null)
		{
			// Thresholds go in ascending rank order: B, A, S, SS, SSS.
			gradeGauge.InitScoreGauge(new int[] { conf.needScoreB, conf.needScoreA, conf.needScoreS, conf.needScoreSS, conf.needScoreSSS });
		}
	}

	public void UpdateCombo(int combo)
	{
		if (comboCounter != null)
		{
			comboCounter.UpdateCounter(combo);
		}
	}

	/// <summary>
	/// 加点を表示する。isInit なら消す。
	/// </summary>
	public void DisplayHitScore(bool isInFever, int score, bool isInit)
	{
		if (AddScoreText == null)
		{
			return;
		}
		// With isInit the text is cleared and fire is false, so no trigger plays.
		AddScoreText.text = isInit ? string.Empty : "+" + score;
		_setTrigger(isInFever ? "hitScoreFever" : "hitScore", !isInit);
	}

	public void UpdateGradeGauge(int score)
	{
		if (scoreCounter != null)
		{
			scoreCounter.Value = score;
		}
		if (gradeGauge != null)
		{
			gradeGauge.UpdateGauge(score);
		}
	}

	public void UpdateGradeAnimation()
	{
		if (gradeGauge != null)
		{
			gradeGauge.UpdateGradeAnimation();
		}
	}

	public void DisplayAutoplayIcon(bool isShow)
	{
		SetActive(autoplayIcon, isShow);
	}

	public void StartCountDown(OtoStageConf conf, Action callback)
	{
		countDown.SetCountDown(callback);
	}

	public void EmitGameCountDownEffect()
	{
		_setTrigger("countDown", true);
	}

	/// <summary>
	/// 開始の演出を出し、終わったら onEnd を呼ぶ
	/// </summary>
	public void EmitGameStartEffect(Action onEnd)
	{
		_setTrigger("gameStart", true);
		// onEnd runs after startEffectSeconds, whatever the real length of the clip is.
		StartCoroutine(_afterSeconds(startEffectSeconds, onEnd));
	}

	/// <summary>
	/// 最後のノーツの演出。終わるまで isLastEmitted
	/// </summary>
	public void EmitLastEffect(AppDefine.PARAM_ATTRIBUTE attribute)
	{
		isLastEmitted = true;
		// The trigger name is "last" followed by the enum member name.
		_setTrigger("last" + attribute, true);
		// A second call within lastEffectSeconds starts another timer, but the first timer still
		// clears the flag when it finishes.
		StartCoroutine(_afterSeconds(lastEffectSeconds, () => { isLastEmitted = false; }));
	}

	public void EmitJudgeChangeSkillEffect()
	{
		_setTrigger("judgeChangeSkill", true);
	}

	public void EmitScoreUpSkillEffect()
	{
		_setTrigger("scoreUpSkill", true);
	}

	public void HitScoreAddSkillEffect()
	{
		_setTrigger("hitScoreAddSkill", true);
	}

	public void HitScoreEndSkillEffect()
	{
		_setTrigger("hitScoreEndSkill", true);
	}

	public void FlashScoreSubLight(bool isInFever)
	{
		_setTrigger(isInFever ? "flashSubLightFever" : "flashSubLight", true);
	}

	public void SetFefverScoreSubLight(bool isInFever)
	{
		// Uses the same active check as _setTrigger, so a hidden animator keeps its previous fever
		// state.
		if (effectAnimator != null && effectAnimator.gameObject.activeInHierarchy)
		{
			effectAnimator.SetBool("isFever", isInFever);
		}
	}

	/// <summary>
	/// タイミング調整：ずれ（秒）を表示する
	/// </summary>
	public void SetTimingValue(float timing)
	{
		if (timingValueText != null)
		{
			// Shows a sign and three decimals: 0.012 shows "+0.012" and -0.034 shows "-0.034".
			timingValueText.text = timing.ToString("+0.000;-0.000;0.000");
		}
	}

	public void TuningTapButtonPushed()
	{
		_setTrigger("tuningTap", true);
	}

	private void _setTrigger(string trigger, bool fire)
	{
		if (fire && effectAnimator != null && effectAnimator.gameObject.activeInHierarchy)
		{
			effectAnimator.SetTrigger(trigger);
		}
	}

	private IEnumerator _afterSeconds(float seconds, Action action)
	{
		yield return new WaitForSeconds(seconds);
		// A null action just waits and does nothing.
		if (action != null)
		{
			action();
		}
	}
}

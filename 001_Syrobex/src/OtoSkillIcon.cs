/*
 * UpdateParamator gathers the remaining values reported during a frame, and UpdateDisplay then
 * shows or hides the icon and scales its gauge. Values reported after the display call wait until
 * the next one.
 */
using UnityEngine;

/// <summary>
/// 発動中のスキルのアイコン。残り（回数や秒）が 0 より大きい間だけ出し、残りの割合をゲージで見せる。
/// 同じフレームに何度か値が来たら大きい方を使う。
/// </summary>
public class OtoSkillIcon : OtoBehavior
{
	/// <summary>残りの割合で横に縮むゲージ</summary>
	public Transform restGauge;

	public bool isSkillActive { get; private set; }

	private int _time = int.MinValue;
	private float _rest;
	private float _finish;

	public void InitSkillIcon(EffectData effect)
	{
		_time = int.MinValue;
		_rest = 0f;
		_finish = effect.finishValue;
		isSkillActive = false;
		gameObject.SetActive(false);
	}

	public void UpdateParamator(int time, float restValue, float finishValue)
	{
		// A new time resets the running maximum; repeated calls with the same time keep the
		// largest rest.
		if (time != _time)
		{
			_time = time;
			_rest = restValue;
		}
		else if (restValue > _rest)
		{
			_rest = restValue;
		}
		// A finish value of 0 or less keeps the previous one, which keeps the gauge ratio's
		// divisor positive.
		if (finishValue > 0f)
		{
			_finish = finishValue;
		}
	}

	public void UpdateDisplay()
	{
		isSkillActive = _rest > 0f;
		gameObject.SetActive(isSkillActive);
		if (restGauge != null && _finish > 0f)
		{
			Vector3 scale = restGauge.localScale;
			// A rest of 3 out of a finish of 10 gives the gauge an x-scale of 0.3.
			scale.x = Mathf.Clamp01(_rest / _finish);
			restGauge.localScale = scale;
		}
	}
}

/*
 * Scales the marker relative to the scale captured in Awake, so repeated level changes never
 * compound.
 */
using UnityEngine;

/// <summary>
/// レーンの判定位置に置く的。半径はノーツの判定幅の元になり、判定幅スキルで大きさが変わる。
/// </summary>
public class OtoTargetMarker : OtoBehavior
{
	public float OuterRadius = 50;
	public float InnerRadius = 20;

	private Vector3 _baseScale = Vector3.one;

	protected override void Awake()
	{
		base.Awake();
		_baseScale = mTran.localScale;
	}

	/// <summary>
	/// 判定幅スキルの段階（1: 拡大, -1: 縮小, 0: 通常）に合わせて大きさを変える
	/// </summary>
	public void SetJudgeLevel(int level, float bigRate, float smallRate)
	{
		// Any positive level uses bigRate and any negative level uses smallRate; level 0 restores
		// the base scale.
		float rate = level > 0 ? bigRate : (level < 0 ? smallRate : 1f);
		mTran.localScale = _baseScale * rate;
	}
}

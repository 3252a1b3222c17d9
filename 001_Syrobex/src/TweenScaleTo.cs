using UnityEngine;

/// <summary>
/// 大きさを from から to へ変える遷移.
/// </summary>
public class TweenScaleTo : TransitionParamatorBase
{
	[SerializeField, DisplayName("開始の大きさ")]
	private Vector3 from = Vector3.one;

	[SerializeField, DisplayName("終了の大きさ")]
	private Vector3 to = Vector3.one;

	/// <summary>
	/// 始めから再生する.
	/// </summary>
	public void Play()
	{
		ChangeParamator(0f);
		SetTransition(null);
	}

	protected override void ChangeParamator(float rate)
	{
		transform.localScale = Vector3.Lerp(from, to, rate);
	}
}

/*
 * The base class supplies the rate; ChangeParamator lerps the alpha and looks up its target
 * components again on every call.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 透明度を from から to へ変える遷移. 同じオブジェクトの CanvasGroup、なければ Graphic の透明度を変える.
/// </summary>
public class TweenAlphaTo : TransitionParamatorBase
{
	[SerializeField, DisplayName("開始の透明度")]
	private float from = 1f;

	[SerializeField, DisplayName("終了の透明度")]
	private float to = 0f;

	/// <summary>
	/// 始めから再生する.
	/// </summary>
	public void Play()
	{
		// Applying rate 0 first shows the start alpha before the transition's first step. Example:
		// from 1 to 0 at rate 0.25 gives 0.75.
		ChangeParamator(0f);
		SetTransition(null);
	}

	protected override void ChangeParamator(float rate)
	{
		float alpha = Mathf.Lerp(from, to, rate);
		var group = GetComponent<CanvasGroup>();
		if (null != group)
		{
			group.alpha = alpha;
			return;
		}
		var graphic = GetComponent<Graphic>();
		if (null != graphic)
		{
			var color = graphic.color;
			color.a = alpha;
			graphic.color = color;
		}
	}
}

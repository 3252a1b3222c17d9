/*
 * Timing marker that ignores every judgement callback and only stretches its line item vertically
 * as the head comes closer. It clears itself once time passes its visible span.
 */
using UnityEngine;


public class OtoTimingLineMarker : OtoNoteMarker
{
	public Transform lineItem;
	public float maxScaleY = 5f;

	public override void OnHeadStruck (int time, OtoJudge.QUALITY quality , bool isSkillSupport = false)
	{

	}

	public override void OnPerforming (int time, OtoJudge.QUALITY quality , bool isSkillSupport = false)
	{
	 
	}

	public override void OnTailStruck (int time, OtoJudge.QUALITY quality,bool isSkillSupport = false , bool isFinalMarker = false)
	{
	
	}

	public override void OnMissed (int time, OtoJudge.QUALITY quality , bool isSkillSupport = false)
	{
	}
	
	public override void OnIgnored(int time, OtoJudge.QUALITY quality , bool isSkillSupport = false)
	{
	}

	public override void UpdateAppearance (int time)
	{
		base.UpdateAppearance ( time );
		// ラインの更新
		if (lineItem != null) {
			float dirDist = HeadDistance(time);
			// A head distance of 0.9 or more gives scale 0, and below that the scale grows
			// tenfold, so 0.5 gives 4. The result is capped at maxScaleY, which defaults to 5.
			float lineScale = (0.9f - dirDist) * 10f;
			if (lineScale < 0f) {
				lineScale = 0f;
			} 
			if (lineScale > maxScaleY) {
				lineScale = maxScaleY;
			}

			Vector3 tmpScale = lineItem.localScale;
			tmpScale.y = lineScale;

			lineItem.localScale = tmpScale;
		}

		// 不可視になるタイミングで早期破棄
		if (time > VisibleSpan.To) {
			DispApearMarker ();
		}
	}
}

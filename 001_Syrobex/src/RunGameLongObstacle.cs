/*
 * A held-note obstacle that draws a line from its head to a separate tail transform and changes
 * state only through the strike and miss callbacks. Any head strike, good or bad, moves it to
 * PERFORMING, where only the tail moves. GOOD, PERFECT or JUST_PERFECT on the tail gives
 * SUCCESSED, while the other listed tail qualities or OnMissed give FAILED. Both of those states
 * become DONE once HeadDistance falls below failDistance. OnInputJudge always answers
 * OUT_OF_RANGE, so input never judges this obstacle directly.
 */
using UnityEngine;

public class RunGameLongObstacle : ObstacleObjectBase {
	[SerializeField]
	SpriteRenderer mainImage;

	[SerializeField]
	LineRenderer lineRenderer;

	public RunGameSDChara.JUDGE_TARGET judgeTarget;

	public override void InitObject (Vector3 _startPos, Vector3 _endPos, int _onlineDuration, OtoNoteEvent _note, int objType)
	{
		base.InitObject (_startPos, _endPos, _onlineDuration, _note, objType);
		
		if( lineRenderer != null ) {
			// Kept hidden until an update has placed both ends, then switched back on below.
			lineRenderer.enabled = false;
		}
	}

	protected override void UpdatePosition (int now)
	{
		base.UpdatePosition (now);
		if (lineRenderer != null && tailObj != null) {
			if( !lineRenderer.enabled ) {
				lineRenderer.enabled = true;
			}
			// Index 0 is the head and index 1 the tail, both taken as world positions.
			lineRenderer.SetPosition(0,this.transform.position);
			lineRenderer.SetPosition(1,tailObj.position);
		}
	}
	
	public override void SetColor (Color col)
	{
		if (mainImage != null) {
			mainImage.color = col;
		}
	}
	
	protected override void UpdateInitializedState( int now ) {
		UpdatePosition (now);
	}

	protected override void UpdatePerformingState( int now ) {
		//ヘッド部は固定
		//Tailの位置を進める。
		if( tailObj != null ) {
			// UpdatePosition is not called in this state, so the head keeps its last position and
			// only the tail advances.
			tailObj.localPosition = TailPosition(now);
		}
		
		if (lineRenderer != null && tailObj != null) {
			if( !lineRenderer.enabled ) {
				lineRenderer.enabled = true;
			}
			lineRenderer.SetPosition(0,this.transform.position);
			lineRenderer.SetPosition(1,tailObj.position);
		}
	}
	
	protected override void UpdateSuccessedState( int now ) {
		//突き抜けたら消す
		if( HeadDistance(now) < failDistance ) {
			state = STATE.DONE;
		}
	}
	
	protected override void UpdateFailedState( int now ) {
		if( HeadDistance(now) < failDistance ) {
			state = STATE.DONE;
		}
	}

	public override void OnHeadStruck (OtoJudge.QUALITY quality, bool isSkillSupport=false, bool isFinalMarker=false)
	{
		// Both groups lead to PERFORMING, so a bad head hit still lets the note run; failure comes
		// only from the tail or OnMissed.
		switch (quality) {
		case OtoJudge.QUALITY.GREAT:
		case OtoJudge.QUALITY.GOOD:
		case OtoJudge.QUALITY.PERFECT:
		case OtoJudge.QUALITY.JUST_PERFECT:
			state = STATE.PERFORMING;
			break;
		case OtoJudge.QUALITY.OUT_OF_RANGE:
		case OtoJudge.QUALITY.MISS:
		case OtoJudge.QUALITY.BAD:
			state = STATE.PERFORMING;
			break;
		}
	}
	
	public override void OnTailStruck (OtoJudge.QUALITY quality, bool isSkillSupport=false, bool isFinalMarker=false)
	{
		switch (quality) {
		case OtoJudge.QUALITY.GOOD:
		case OtoJudge.QUALITY.PERFECT:
		case OtoJudge.QUALITY.JUST_PERFECT:
			state = STATE.SUCCESSED;
			break;
		case OtoJudge.QUALITY.OUT_OF_RANGE:
		case OtoJudge.QUALITY.MISS:
		case OtoJudge.QUALITY.BAD:
			OnMissed ();
			break;
		}
	}

	public override void OnMissed ()
	{
		state = STATE.FAILED;
	}

	public override OtoJudge.QUALITY OnInputJudge (RungameInputController.TYPE type, int now, bool forceTap = false)
	{
		return OtoJudge.QUALITY.OUT_OF_RANGE;
	}

	public override void SetActive (bool isActive) {
		base.SetActive (isActive);
	}
}

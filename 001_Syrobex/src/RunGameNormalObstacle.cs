/*
 * A single-hit obstacle whose result comes only from OnTailStruck or OnMissed. OnHeadStruck
 * ignores its input, and OnInputJudge always returns OUT_OF_RANGE. After a success or a failure it
 * keeps moving until TailDistance falls below failDistance, and then becomes DONE.
 */
using UnityEngine;

public class RunGameNormalObstacle : ObstacleObjectBase {
	[SerializeField]
	SpriteRenderer mainImage;
	[SerializeField]
	bool isHideImmidiate;
	
	public RunGameSDChara.JUDGE_TARGET judgeTarget;

	public override void InitObject (Vector3 _startPos, Vector3 _endPos, int _onlineDuration, OtoNoteEvent _note, int objType)
	{
		base.InitObject (_startPos, _endPos, _onlineDuration, _note, objType);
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

	/// <summary>
	/// Nothing in this class sets PERFORMING, so this body is empty.
	/// </summary>
	protected override void UpdatePerformingState( int now ) {
	
	}
	
	protected override void UpdateSuccessedState( int now ) {
		UpdatePosition (now);
		// Uses the tail distance, where the long obstacle uses the head distance.
		if( TailDistance(now) < failDistance ) {
			state = STATE.DONE;
		}
	}
	
	protected override void UpdateFailedState( int now ) {
		UpdatePosition (now);
		if( TailDistance(now) < failDistance ) {
			state = STATE.DONE;
		}
	}

	public override void OnHeadStruck (OtoJudge.QUALITY quality, bool isSkillSupport=false, bool isFinalMarker=false)
	{
	}
	
	public override void OnTailStruck (OtoJudge.QUALITY quality, bool isSkillSupport=false, bool isFinalMarker=false)
	{
		switch (quality) {
		case OtoJudge.QUALITY.GOOD:
		case OtoJudge.QUALITY.GREAT:
		case OtoJudge.QUALITY.PERFECT:
		case OtoJudge.QUALITY.JUST_PERFECT:
			state = STATE.SUCCESSED;
			// On success, this hides the object at once instead of letting it travel on visibly.
			if( isHideImmidiate ) {
				this.SetActive(false);
			}
			break;
		case OtoJudge.QUALITY.OUT_OF_RANGE:
		case OtoJudge.QUALITY.MISS:
		case OtoJudge.QUALITY.BAD:
			OnMissed ();
			break;
		}
	}

	public override void OnMissed () {
		state = STATE.FAILED;
	}

	public override OtoJudge.QUALITY OnInputJudge (RungameInputController.TYPE type, int now, bool forceTap = false){
		return OtoJudge.QUALITY.OUT_OF_RANGE;
	}
}

/*
 * Drives the runner character from jump and squat buttons and from 2D trigger hits with notes.
 * Button handlers set animator parameters and move into a *_START state. UpdateSDChara, called
 * from outside, promotes that state once the animator reaches the matching clip, then returns to
 * RUN after the set duration or when the clip ends. Pressing the other button during a start state
 * turns the action into a kick. Trigger entries compare each note's judgeTarget with the current
 * action and report a hit or a miss to the obstacle. Long-note heads start a holding state, which
 * a button release or leaving the HoldEnd collider ends.
 */
using UnityEngine;

/// <summary>
/// 走るゲームSDキャラクタークラス
/// </summary>
public class RunGameSDChara : MonoBehaviour {
	public enum JUDGE_TARGET {
		NONE,
		JUMP,
		SQUAT,
		KICK,
	}
	
	public enum STATE {
		RUN,			//!<走っている
		SQUAT_START,	//!<しゃがみボタンを直前に押した
		SQUAT,			//!<しゃがみ中
		JUMP_START,		//!<ジャンプボタンを直前に押した
		JUMP,			//!<ジャンプ中
		KICK_START,		//!<キックボタンを直前に押した
		KICK,			//!<キック中
		SQUAT_HOLDING,	//!<ロングアウトで下ボタンを押したまま
		JUMP_HOLDING,	//!<ロングアウトで上ボタンを押したまま
	}

	[SerializeField]
	SDCharaView sdChara;

	public STATE state;

	RunGameLongObstacle holdingTarget;

	int		stateChangedFrame;

	/// <summary>
	/// Shared by jump, squat and kick. The button handlers and Kick reset it, and
	/// CheckStateContinjue adds to it each time it is called.
	/// </summary>
	float checkTime;
	int	jumpContinueCnt;
	int	squatContinueCnt;

	[SerializeField]
	[DisplayName("ジャンプ持続時間")]
	float jumpContinueTime = 0.2f;

	[SerializeField]
	[DisplayName("スクワット持続時間")]
	float squatContinueTime = 0.2f;

	[SerializeField]
	[DisplayName("キック持続時間")]
	float kickContinueTime = 0.2f;


	/// <summary>
	/// START states count as well, so a note touched right after the press still matches.
	/// </summary>
	bool isJumping {
		get {
			return (state == STATE.JUMP || state == STATE.JUMP_START);
		}
	}

	bool isSquatting {
		get {
			return (state == STATE.SQUAT || state == STATE.SQUAT_START);
		}
	}

	bool isKicking {
		get {
			return (state == STATE.KICK || state == STATE.KICK_START);
		}
	}

	bool isHolding {
		get {
			return (state == STATE.JUMP_HOLDING) || (state == STATE.SQUAT_HOLDING);
		}
	}

	public void InitSDChara()
	{
		//もどす
		sdChara.DrawSetting (2);
		sdChara.TurnRight (true);
		state = STATE.RUN;
	}

	public void UpdateSDChara()
	{
		switch (state) {
		case STATE.JUMP_START:
			// Waits until animator layer 0 is in the "Jump" clip before timing the action, and
			// clears the request flag at that point.
			if (sdChara.animator.GetCurrentAnimatorStateInfo(0).IsName("Jump")) {
				state = STATE.JUMP;
				sdChara.BoolSet("isJumpSmall",false);
			}
			break;
		case STATE.JUMP:
			// Example: with 0.2 and frames of 0.05 s, the fourth check reaches 0.2 and returns to
			// RUN, or sooner if the clip has already ended.
			if(CheckStateContinjue("Jump",jumpContinueTime)) {
				state = STATE.RUN;
			} 
			break;
		case STATE.SQUAT_START:
			if (sdChara.animator.GetCurrentAnimatorStateInfo(0).IsName("Squat")) {
				state = STATE.SQUAT;
				sdChara.BoolSet("isSquat",false);
			}
			break;
		case STATE.SQUAT:
			if(CheckStateContinjue("Squat",squatContinueTime)) {
				state = STATE.RUN;
			} 
			break;
		case STATE.KICK_START:
			if (sdChara.animator.GetCurrentAnimatorStateInfo(0).IsName("Kick")) {
				state = STATE.KICK;
			}
			break;
		case STATE.KICK:
			if(CheckStateContinjue("Kick",kickContinueTime)) {
				state = STATE.RUN;
			} 
			break;
		}
	}

	/// <summary>
	/// 状態一定時間経過前に状態が「終了」したかをチェック
	/// </summary>
	/// <returns><c>true</c>, if state continjue was checked, <c>false</c> otherwise.</returns>
	/// <param name="motionState">Motion state.</param>
	/// <param name="continueTime">Continue time.</param>
	private bool CheckStateContinjue(string motionState, float continueTime = -1f) {
		// A negative continueTime turns the timer off and leaves only the clip check. checkTime is
		// not reset here.
		if (continueTime >= 0f) {
			checkTime += Time.deltaTime;
			if (checkTime >= continueTime) {
				return true;
			}
		}
		return !sdChara.animator.GetCurrentAnimatorStateInfo(0).IsName(motionState);
	}

	void ChangeState( STATE _state ) {
		state = _state;
		stateChangedFrame = Time.frameCount;
	}

	public void OnButtonJump()
	{
		//スライド走行中ならスライドを切る.
		if (isHolding) {
			sdChara.BoolSet("isJumpSmall", false);
			sdChara.BoolSet("isSquat", false);
		} else if(state == STATE.SQUAT_START) {
			Kick();
		} else if(state != STATE.JUMP_START) {
			if(isJumping)
			{
				jumpContinueCnt++;
			}
			else {
				jumpContinueCnt = 0;
			}

			// Example: the first press from RUN leaves the count at 0, and later presses during
			// JUMP make it 1, then 2, then 3, which is a miss.
			if(jumpContinueCnt >= 3) {
				Missed(null);
			} else {
				//狭すぎて大ジャンプできないとき
				if (sdChara.animator.GetCurrentAnimatorStateInfo(0).IsName("Jump")) {
					sdChara.TriggerSet("jumpSmall");
				}
				else {
					sdChara.BoolSet("isJumpSmall",true);
				}
				// checkTime is reset so the duration is counted from this press.
				ChangeState(STATE.JUMP_START);
				checkTime = 0f;
			}
		}
	}

	public void OnButtonSquat()
	{
		//スライド走行中ならスライドを切る.
		if (isHolding) {
			sdChara.BoolSet("isJumpSmall", false);
			sdChara.BoolSet("isSquat", false);
		} else if(state == STATE.JUMP_START) {
			Kick();
		} else if(state != STATE.SQUAT_START) {
			if(isSquatting)
			{
				squatContinueCnt ++;
			}
			else {
				squatContinueCnt = 0;
			}

			if(squatContinueCnt >= 3) {
				Missed(null);
			} else {
				if (sdChara.animator.GetCurrentAnimatorStateInfo(0).IsName("Squat")) {
					sdChara.TriggerSet("squat");
				}
				else {
					sdChara.BoolSet("isSquat",true);
				}
				ChangeState(STATE.SQUAT_START);
				checkTime = 0f;
			}
		}
	}

	public void OnReleaseJump()
	{
		AppDebug.Log("OnReleaseJump","Develop");
		// holdingTarget is still set if HoldEnd has not been reached, so an early release is a
		// miss. When it is null, the release counts as a success, and SuccessedTail(null) does not
		// touch any obstacle.
		if( state == STATE.JUMP_HOLDING ) {
			if( holdingTarget != null ) {
				Missed( holdingTarget );
				holdingTarget = null;
			} else {
				SuccessedTail(null);
				sdChara.BoolSet("isJumpHolding",false);
				sdChara.BoolSet("isSquatHolding",false);
			}
			state = STATE.RUN;
		}
	}
	
	public void OnReleaseSquat()
	{
		AppDebug.Log("OnReleaseSquat","Develop");
		if( state == STATE.SQUAT_HOLDING ) {
			if( holdingTarget != null ) {
				Missed( holdingTarget );
				holdingTarget = null;
			} else {
				SuccessedTail(null);
				sdChara.BoolSet("isJumpHolding",false);
				sdChara.BoolSet("isSquatHolding",false);
			}
			state = STATE.RUN;
		}
	}

	public void Kick()
	{
		sdChara.BoolSet("isJumpSmall",false);
		sdChara.BoolSet("isSquat",false);
		sdChara.TriggerSet("kick");		
		ChangeState( STATE.KICK_START );
		checkTime = 0f;
	}

	void OnTriggerEnter2D(Collider2D c) {
		//ノーツとの当たり判定
		if (c.tag == "TapItem") {
			var normal = c.GetComponent<RunGameNormalObstacle>();
			if( 	(normal.judgeTarget == RunGameSDChara.JUDGE_TARGET.JUMP && isJumping ) 
			     || (normal.judgeTarget == RunGameSDChara.JUDGE_TARGET.SQUAT && isSquatting )
			     || (normal.judgeTarget == RunGameSDChara.JUDGE_TARGET.KICK && isKicking )
			     ) {
				SuccessedTail(normal);
			} else {
				Missed(normal);
			}
		} else if(c.tag == "HoldStart") {
			var lng = c.transform.parent.GetComponent<RunGameLongObstacle>();
			
			if( 
			   (lng.judgeTarget == RunGameSDChara.JUDGE_TARGET.JUMP && isJumping ) 
			   || (lng.judgeTarget == RunGameSDChara.JUDGE_TARGET.SQUAT && isSquatting )
			   ) {
				SuccessedHead(lng);
			} else {
				Missed(lng);
			}
			// Set whatever the head result was, so releasing before HoldEnd calls Missed on this
			// obstacle again.
			holdingTarget = lng;
			//上をおしっぱのロングアウト
			if (lng.judgeTarget == RunGameSDChara.JUDGE_TARGET.JUMP) {
				state = STATE.JUMP_HOLDING;
				sdChara.BoolSet("isJumpHolding",true);
			} else {
				state = STATE.SQUAT_HOLDING;
				sdChara.BoolSet("isSquatHolding",true);
			}
			sdChara.BoolSet("isJumpSmall",false);
			sdChara.BoolSet("isSquat",false);
		} else if(c.tag == "HoldEnd") {
			// Clearing this makes a later release count as a success.
			holdingTarget = null;
		}
	}
	
	void OnTriggerExit2D(Collider2D c) {
		if (c.tag == "HoldEnd") {
			// Leaving HoldEnd while still holding is a miss with no obstacle passed; in every case
			// the flags are cleared and the state goes back to RUN.
			if( state == STATE.JUMP_HOLDING || state == STATE.SQUAT_HOLDING ) {
				Missed();
			}
			sdChara.BoolSet("isJumpHolding",false);
			sdChara.BoolSet("isSquatHolding",false);
			sdChara.BoolSet("isJumpSmall",false);
			sdChara.BoolSet("isSquat",false);
			state = STATE.RUN;
		}
	}

	void SuccessedHead(ObstacleObjectBase target = null) {
		if (target != null) {
			target.OnHeadStruck(OtoJudge.QUALITY.GREAT,false,false);
		}
	}
	
	void SuccessedTail(ObstacleObjectBase target = null) {
		if (target != null) {
			target.OnTailStruck(OtoJudge.QUALITY.GREAT,false,false);
		}
	}
	
	/// <summary>
	/// Clears all four action bools and fires "missed" before telling the obstacle, so the
	/// character always falls back to running.
	/// </summary>
	void Missed(ObstacleObjectBase target = null) {
		sdChara.BoolSet("isJumpHolding",false);
		sdChara.BoolSet("isSquatHolding",false);
		sdChara.BoolSet("isJumpSmall",false);
		sdChara.BoolSet("isSquat",false);
		sdChara.TriggerSet("missed");
		state = STATE.RUN;
		if (target != null) {
			target.OnMissed();
		}
	}
}

#region Description
//========================================
//  すごろく　スタートチップ、ゴールチップのエフェクト
//
//  SugorokuPanelEffectController.cs
//========================================
#endregion //Description

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays the sugoroku start and goal effects through one Animator. StartEffectTrigger and
/// GoalEffectTrigger each write the lap number into their own text, store a callback and set a
/// trigger. The matching Animation...Finished method runs the stored callback when it is invoked.
/// Only the goal effect binds the tap screen, and a tap there sets GoalEndTrigger to close the goal
/// animation.
/// </summary>
public class SugorokuPanelEffectController : PrefabBehaviour {

	#region self valiable

	// ============================================
	// ================ UnitySetting ================
	// ============================================
	[SerializeField] [DisplayName("アニメーター")]
	private Animator animator;

	/// <summary>
	/// ゴールのタップスクリーア
	/// (システム的に使う)
	/// </summary>
	[SerializeField] [DisplayName("ゴール用タップスクリーン")]
	private ButtonComponent btnTapscreen;
	[SerializeField] [DisplayName("周回数(スタート)")]
	private Text txtStartNum;
	[SerializeField] [DisplayName("周回数(ゴール)")]
	private Text txtGoalNum;

	// ============================================
	// ================ public or protected,private変数 ================
	// ============================================
	private System.Action startCallback;
	private System.Action goalCallback;

	#endregion //Properties

	#region SerializeField

	#endregion //SerializeField

	#region self method

	// ============================================
	// ================ private method ================
	// ============================================
	void OnTapscreen() {
		animator.SetTrigger( "GoalEndTrigger" );
	}

	// ============================================
	// ================ public method ================
	// ============================================

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init( int num, System.Action startCallback = null, System.Action goalCallback = null ) {


	}


	/// <summary>
	/// スタートエフェクトのトリガーを引く
	/// </summary>
	public void StartEffectTrigger( int lap, System.Action callback = null ) {

		// Converts the lap to text, so lap 3 shows "3".
		txtStartNum.text = "" + lap;

		// Replaces any earlier callback. A null callback makes the finish step do nothing.
		startCallback = callback;

		// The animation's end calls AnimationStartEffectFinished.
		animator.SetTrigger( "StartTrigger" );
	}

	/// <summary>
	/// スタートエフェクトアニメーション終了フレームCallback
	/// </summary>
	private void AnimationStartEffectFinished() {
		if ( startCallback != null ) {
			startCallback();
		}
	}

	/// <summary>
	/// ゴールエフェクトのトリガーを引く
	/// </summary>
	public void GoalEffectTrigger( int lap, System.Action callback = null ) {

		// The tap screen is bound only when a goal effect starts, and it is rebound on every call.
		btnTapscreen.SetBtnInit( OnTapscreen );

		txtGoalNum.text = "" + lap;

		// Like the start callback, it is overwritten on each call.
		goalCallback = callback;

		animator.SetTrigger( "GoalTrigger" );
	}

	/// <summary>
	/// ゴールエフェクトアニメーション終了フレームCallback
	/// </summary>
	private void AnimationGoalEffectFinished() {
		// Checked because the callback is optional.
		if ( goalCallback != null ) {
			goalCallback();
		}
	}

	//音鳴らす処理
	private void AnimationPlaySE( int seId ) {
		// Plays through PlaySEMultiple with the panel cache type.
		AppAudioManager.PlaySEMultiple( seId, Cache.CACHE_TYPE.PANEL );
	}

	#endregion //self method
}

/*
 * Drives a room effect through an Animator and destroys its own GameObject once the effect is no
 * longer alive. The effect counts as alive until its base-layer state is the state named End, or
 * until Stop sets forceEnd. LateUpdate checks this every frame, so either event removes the object
 * at the end of that frame. Pause saves the animator speed and sets it to 0, and Resume restores
 * the saved speed.
 */
#region Namespace

using System;
using UnityEngine;
using UnityEngine.UI;
using Syrobex;

#endregion // Namespace

/// <summary>
/// SDルームのエフェクト
/// </summary>
public class SDRoomEffectView : PrefabBehaviour
{
#region Attribute

	[SerializeField]
	private	Animator				mAnimator = null;

	private	float					preSpeed;
	private	int						endHashValue;
	private	bool					forceEnd = false;

	private string						animKeyActivate = "isActive";
	private string						endState   = "End";

#endregion // Attribute
 
	void Awake()
	{
		// The hash is computed once and then compared against the short name hash of the current
		// state on every check.
		endHashValue = Animator.StringToHash(endState);
	}
	void LateUpdate()
	{
		if(isAlive == false)
		{
			UnityEngine.Object.Destroy(gameObject);
		}
	}
	

#region Functions

	/// <summary>
	/// 無効になる際のリセット
	/// </summary>
	public override void Disable()
	{
		base.Disable();
		// Disabling also forces the end, so the object is destroyed at the next LateUpdate.
		Stop();
	}

	/// <summary>
	/// エフェクト再生( 始まり → ループ → 終わり )
	/// </summary>
	public void Play(){
		// Clearing forceEnd lets a Stop issued earlier in the same frame be undone before
		// LateUpdate checks it.
		forceEnd = false;
		if( mAnimator != null ){	mAnimator.SetBool(animKeyActivate, true);	}
	}
	/// <summary>
	/// エフェクト一時停止
	/// </summary>
	public void Pause(){
		if( mAnimator != null ){
			preSpeed = mAnimator.speed;
			mAnimator.speed = 0f;
		}
	}
	/// <summary>
	/// エフェクト再開
	/// </summary>
	public void Resume(){
		// Restores the speed saved by the most recent Pause, so calls should pair as Pause
		// followed by Resume.
		if( mAnimator != null ){	mAnimator.speed = preSpeed;	}
	}

	/// <summary>
	/// エフェクト強制終了( 終わりアニメーションが再生されず、オブジェクトが消える。 )
	/// </summary>
	public void Stop() {
		forceEnd = true;
	}

	public void SetEvent(string eventName)
	{
		if( mAnimator != null ){
			mAnimator.SetTrigger(eventName);
		}
	}

	public bool isAlive
	{
		get { 
			if(forceEnd)
				return false;

			if( mAnimator != null )
				return mAnimator.GetCurrentAnimatorStateInfo(0).shortNameHash != endHashValue;		
			// Without an animator the effect counts as not alive, so its object is destroyed at
			// the first LateUpdate.
			return false; }
	}
#endregion // Functions
}

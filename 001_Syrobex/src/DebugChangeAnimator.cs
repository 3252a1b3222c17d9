/*
 * Lets a tester swap which animation clips an Animator plays while the game runs. Awake records
 * the current names of the Start, Loop and End clips in dicAnimClipName. Once MotionSetting is
 * loaded, OnGUI lists the NORMAL motions as buttons, and pressing one hands that motion's clips to
 * ChangeClip. ChangeClip wraps the current controller in an AnimatorOverrideController and updates
 * the recorded names. Separately, Update lets keys A and B switch between two controllers and lets
 * the mouse buttons drive the "event" bool and the "trigger" parameter.
 */
using UnityEngine;
using System.Collections.Generic;
using Syrobex;

/// <summary>
/// アニメーション画像差し替え確認をする.
/// </summary>
public class DebugChangeAnimator : ContentsBehaviour {
	/// <summary>
	/// 通常
	/// </summary>
	public RuntimeAnimatorController animCtrlA;
	/// <summary>
	/// スキン
	/// </summary>
	public RuntimeAnimatorController animCtrlB;
	/// <summary>
	/// 該当アニメーター.
	/// </summary>
	public Animator animator;
	/// <summary>
	/// アニメーションクリップ一覧.
	/// </summary>
	public AnimationClip[] clips;

	/// <summary>
	/// スクロールビュー
	/// </summary>
	private Vector2 scrollPosition = new Vector2();

	/// <summary>
	/// クリップ名の辞書
	/// </summary>
	private Dictionary<string, string> dicAnimClipName = new Dictionary<string, string>();

	/// <summary>
	/// Awake
	/// </summary>
	void Awake()
	{
		AnimationClip[] clips = animator.runtimeAnimatorController.animationClips;
		for( int i = 0 ; i < clips.Length ; i++ )
		{
			string name = clips[i].name;
			// The text after the first '@' picks the slot: "x@Loop" splits into ["x","Loop"] and
			// is stored under "Loop", and names without '@' are skipped. Add throws if two clips
			// map to the same slot.
			string[] split = name.Split('@');
			if( split.Length > 1 ) {
				if( split[1] == "Start" ) {
					dicAnimClipName.Add( "Start", name );
				}else if( split[1] == "Loop" ) {
					dicAnimClipName.Add( "Loop", name );
				}else if( split[1] == "End" ) {
					dicAnimClipName.Add( "End", name );
				}
			}
		}
	}

	/// <summary>
	/// Update.
	/// </summary>
	void Update(){
		if( null == animator ) {
			return;
		}
		if( Input.GetKeyDown( KeyCode.A ) ) {
			animator.runtimeAnimatorController = animCtrlA;
		}else if( Input.GetKeyDown( KeyCode.B ) ) {
			animator.runtimeAnimatorController = animCtrlB;
		}

		// Because these are else-if chains, only one key and one mouse action are handled per
		// frame, with A taking precedence over B and left over right and middle.
		if( Input.GetMouseButtonDown( 0 ) ) {
			animator.SetBool( "event", true );
		}else if( Input.GetMouseButtonDown( 1 ) ) {
			animator.SetBool( "event", false );
		}else if( Input.GetMouseButtonDown( 2 ) ) {
			animator.SetTrigger( "trigger" );
		}
	}
	
	/// <summary>
	/// OnGUI
	/// </summary>
	void OnGUI()
	{
		if( !MotionSetting.IsLoaded ) {
			return;
		}
		scrollPosition = GUILayout.BeginScrollView( scrollPosition );
		foreach( KeyValuePair<string, MotionSetting.Data> pair in SyrobexScriptableObject<MotionSetting>.Instance.GetMotionList( AppDefine.AIType.NORMAL ) ) {
			if( GUILayout.Button( pair.Value.keyword ) ){
				ChangeClip( pair.Value );
			}
		}
		GUILayout.EndScrollView();
	}

	void ChangeClip( MotionSetting.Data data ){
		// Each call wraps whatever controller is active, which after the first call is the
		// previous override, so swaps build on each other. The indexers below need the slot to
		// have been filled by Awake whenever the matching clip is not null.
		AnimatorOverrideController anim = new AnimatorOverrideController();
		anim.runtimeAnimatorController = animator.runtimeAnimatorController;
		if( null != data.startClip ) {
			anim[dicAnimClipName["Start"]] = data.startClip;
			// The slot now holds the replacement clip's name, so the next call looks up the clip
			// that is actually in place.
			dicAnimClipName["Start"] = data.startClip.name;
		}
		if( null != data.loopClip ) {
			anim[dicAnimClipName["Loop"]] = data.loopClip;
			dicAnimClipName["Loop"] = data.loopClip.name;
		}
		if( null != data.endClip ) {
			anim[dicAnimClipName["End"]] = data.endClip;
			dicAnimClipName["End"] = data.endClip.name;
		}
		animator.runtimeAnimatorController = anim;			
	}
}

/*
 * Tweens its object's scale toward start when the view appears and toward end when it disappears,
 * over duration seconds with ease-in-out.
 */
using UnityEngine;

public class ScaleAnimation : PrefabBehaviour {

	public Vector3 start = new Vector3(1f, 1f, 1f);
	public Vector3 end = new Vector3(0f, 0f, 0f);
	public float duration = 0.15f;

	void Start() {
		// Starts the appear tween itself when nothing has shown the view yet.
		if( baseStatus < BASE_STATUS.VIEW_WILL_APEER ) {
			ViewActionWillApper();
		}
	}

	/// <summary>
	/// Sets the scale immediately and replaces the duration used by later tweens, 0 unless given.
	/// </summary>
	public void Init(Vector3 vec,float _duration = 0f){
		cacheTransform.localScale = vec;
		duration = _duration;
	}

	protected override void ViewActionWillApper()
	{
		base.ViewActionWillApper();
		UpdateTween(start);
	}
	
	protected override void ViewActionWillDisappear()
	{
		base.ViewActionWillDisappear();
		UpdateTween(end);
	}

	void UpdateTween(Vector3 vec){
		TweenScale tween = TweenScale.Begin(gameObject, duration, vec);
		tween.method = UITweener.Method.EaseInOut;
	}
}

#pragma warning disable 618

using UnityEngine;

/// <summary>
/// Full-screen cover driven by an Animation, moving through four states.
/// </summary>
[RequireComponent(typeof(Animation))]
public class OtoScreenCover : MonoBehaviour 
{
	public enum STATE
	{
		COVERED,
		FADING_IN,
		UNCOVERED,
		FADING_OUT,
	}

	public STATE InitialState;
	public STATE State { get; protected set; }
	
	public bool Covered { get { return State == STATE.COVERED; } }
	public bool Uncovered { get { return State == STATE.UNCOVERED; } }
	protected Animation _animation;
	
	public string FadeInAnimationName = "ScreenCover.FadeIn";
	public string FadeOutAnimationName = "ScreenCover.FadeOut";
	public string UncoverAnimationName = "ScreenCover.Uncover";

	public float FadeInLength
	{
		get
		{
			AnimationState anim = _animation[FadeInAnimationName];
			// Throws if the clip name is not in the Animation component.
			return anim.length;
		}
	}

	public float FadeOutLength
	{
		get
		{
			AnimationState anim = _animation[FadeOutAnimationName];
			return anim.length;
		}
	}
	
	public void Awake()
	{
		_animation = GetComponent<Animation>();
		State = InitialState;
        AppDebug.Log("FadeIn.Awake;" + State, "Develop");
	}
	
	/// <summary>
	/// Called by the Animation. For internal use only.
	/// </summary>
	public void DidFadeIn()
	{
        AppDebug.Log("DidFadeIn;" + State, "Develop");
		if (State == STATE.FADING_IN)
		{
			State = STATE.UNCOVERED;
			// The cover hides itself when fully uncovered; FadeOut reactivates it.
			gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Called by the Animation. For internal use only.
	/// </summary>
	public void DidFadeOut()
	{
        AppDebug.Log("DidFadeOut;" + State, "Develop");
		if (State == STATE.FADING_OUT)
		{
			State = STATE.COVERED;	
		}
	}
	
	/// <summary>
	/// Fades in the screen cover, revealing anything below it.
	/// </summary>
	public void FadeIn() 
	{
        AppDebug.Log("FadeIn;" + State, "Develop");
        // Calls in any other state do nothing, so repeated requests do not restart a fade.
        if (State == STATE.COVERED)
		{
			State = STATE.FADING_IN;
			_animation.Play(FadeInAnimationName);
		}
	}	
	
	/// <summary>
	/// Fades out the screen cover, concealing everything below it.
	/// </summary>
	public void FadeOut()
	{
		if (State == STATE.UNCOVERED)
		{
			State = STATE.FADING_OUT;
			// Must be active again before the clip can play.
			gameObject.SetActive (true);
			_animation.Play(FadeOutAnimationName);
		}
	}
	public void Uncover()
	{
		if (State == STATE.COVERED)
		{
			// Uses the same FADING_IN state, so DidFadeIn ends it as for a normal fade-in.
			State = STATE.FADING_IN;
			_animation.Play(UncoverAnimationName);
		}
	}
}

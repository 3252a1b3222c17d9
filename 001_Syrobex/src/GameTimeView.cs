/*
 * Shows game-time progress as a rotating hand and a fill gauge, together with play and stop icons
 * and a button. Awake caches the rotation target and the canvas group, shows Play, hides Stop and
 * every effect, and wires the button to GameTimeManager.ForceStop. ElapsedUpdate takes the
 * progress within the current game-time step (clamped to 1), turns the target between the angles
 * of the current step and the next step, and fills the gauge. Pause switches the play and stop
 * icons, tints the group and sets whether the button takes raycasts.
 */
#region Namespace

using UnityEngine;
using UnityEngine.UI;
using Syrobex;

#endregion // Namespace

public class GameTimeView : PrefabBehaviour
{
	[SerializeField, DisplayNameAttribute("回転対象")]
	private GameObject	gmoTarget					= null;
	[SerializeField, DisplayNameAttribute("Group")]
	private GameObject	gmoGroup					= null;
	[SerializeField, DisplayNameAttribute("Play")]
	private GameObject	gmoPlay						= null;
	[SerializeField, DisplayNameAttribute("Stop")]
	private GameObject	gmoStop						= null;
	[SerializeField, DisplayNameAttribute("Gauge")]
	private	Image		gauge						= null;
	[SerializeField, DisplayNameAttribute("Effect")]
	private	GameObject[]		gmoEffects					= null;
	[SerializeField, DisplayNameAttribute("Effect Animation")]
	private	Animation		effectAnimation					= null;
	[SerializeField, DisplayNameAttribute("Button")]
	private	ButtonComponent	button		= null;

	Transform				cacheTargetTransform		= null;
	AppendCanvasGroup		group						= null;

	void Awake()
	{
		cacheTargetTransform	= (gmoTarget != null) ? gmoTarget.transform : null;
		group					= gmoGroup.SafeGetComponentInChildren<AppendCanvasGroup>();
		gmoPlay.SafeActive(true);
		gmoStop.SafeActive(false);
		for( int i = 0, count = gmoEffects.Length; i < count; ++i ){
			gmoEffects[i].SafeActive(false);
		}
		button.SetBtnInit(() => { GameTimeManager.ForceStop();	});
	}


	#region Functions
		public void ElapsedUpdate(float value)
		{
			TargetRotation(value, cacheTargetTransform);
			if(gauge != null) {
				// Progress above 1 is clamped, so a value of 1.3 fills the gauge completely. While
				// the gauge is full, every call plays the effect animation.
				gauge.fillAmount = Mathf.Min(value, 1.0f);
				if(gauge.fillAmount >= 1.0f && effectAnimation != null) {
					effectAnimation.Play();	
				}
			}
		}

		public void ElapsedPause(bool pause , bool isRaycastTarget)
		{
			Pause(pause , isRaycastTarget);
		}
		// 指定したTargetの回転を行います.
		private	void	TargetRotation(float value, Transform target)
		{
			if(target != null) {
				// Each angle is shifted by 180 and wrapped once; for example, an angle of 270
				// becomes 450 and then 90. Only values above 360 wrap, so exactly 360 stays 360.
				float	roundMin	= GameTimeManager.Instance.GetAngle(GameTimeManager.Instance.gtValue) + 180.0f;
				if(roundMin > 360.0f) roundMin -= 360.0f;
				float	roundMax	= GameTimeManager.Instance.GetAngle(GameTimeManager.Instance.gtValue+1) + 180.0f;
				if(roundMax > 360.0f) roundMax -= 360.0f;
				// A start of exactly 360 that is past the end is treated as 0, so the hand turns
				// forward, for example from 0 to 30, rather than back from 360 to 30.
				if(roundMin > roundMax && roundMin >= 360.0f)
					roundMin	= 0.0f;

				// For example, with a start of 90, an end of 120 and a progress of 0.5, the hand
				// is set to 105 degrees.
				float	round	= Mathf.Lerp(roundMin, roundMax, Mathf.Min(value, 1.0f));
				target.SetEulerAnglesZ(round);
			}
		}
		

		//--------------------------------------------------------------------------------

		public void Pause(bool pause , bool isRaycastTarget)
		{
			if(group != null)
			{
				gmoPlay.SafeActive(true);
				gmoStop.SafeActive(true);
				// The group is tinted grey when the button is not a raycast target, and white when
				// it is.
				group.SetColor(isRaycastTarget ? Color.white : Color.gray);
			}

			// Pausing shows the Stop icon and hides Play; unpausing does the reverse.
			gmoPlay.SafeActive(!pause);
			gmoStop.SafeActive(pause);

			if(button != null)	button.SetRaycastTarget(isRaycastTarget);
		}

		#endregion // Functions
}

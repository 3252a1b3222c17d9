/*
 * Plays a glitter animation by trigger and reports it active until its animator's base layer
 * reaches the End state.
 */
using UnityEngine;

public class GlitterView : PrefabBehaviour
{
	[SerializeField]
	private Animator myAnimator;

	public bool isPlaying;

	public bool isActive
	{
		get
		{
			return !myAnimator.GetCurrentAnimatorStateInfo(0).IsName("End");
		}
	}

	public void Play()
	{
		isPlaying = true;
		if (null != myAnimator)
		{
			myAnimator.SetTrigger("StartUsagiAnimation");
		}
	}
}

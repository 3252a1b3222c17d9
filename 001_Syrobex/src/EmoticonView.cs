/*
 * Plays one of two emoticon animator states by index: Play(0) starts Exclamation and Play(1)
 * starts Joyful, matching the IconType values.
 */
using UnityEngine;

[RequireComponent (typeof (Animator))]
public class EmoticonView : PrefabBehaviour 
{
	public enum IconType : int {
		Exclamation = 0,
		Joyful,
	}

	[SerializeField]
	private Animator myAnimator;

	public IconType iconType;
	
	private readonly int[] state = new int[]
	{
		Animator.StringToHash(@"Exclamation"),
		Animator.StringToHash(@"Joyful"),
	};
	

	public void Play(int type)
	{
		if(null != myAnimator){
			myAnimator.Play(state[type]);
		}
	}

}

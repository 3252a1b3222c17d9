/*
 * On leaving its Animator state, resets the flash and flare bools to false.
 */
using UnityEngine;

public class IntimacyAnimationState : StateMachineBehaviour
{
	override public void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

		animator.SetBool ("flash", false);
		animator.SetBool ("flare", false);
	}
}

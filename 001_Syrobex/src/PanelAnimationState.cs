/*
 * On leaving its Animator state, passes the exited state's info to each IAnimatorMessage handler
 * on the animator's object.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PanelAnimationState : StateMachineBehaviour
{
	override public void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        // ステートの終了をビューに通知する
        ExecuteEvents.Execute<IAnimatorMessage>(animator.gameObject,
            null,
            (recieveTarget, x) => { recieveTarget.OnRecieveStateExit(stateInfo); });
    }
}

/*
 * When its Animator state is exited, calls Done on the RingMenuView on the same object, if one
 * exists.
 */
using UnityEngine;

public class RingMenuExitState : StateMachineBehaviour
{
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        RingMenuView viewer = animator.GetComponent<RingMenuView>();
        if (null != viewer)
        {
            viewer.Done();
        }
    }
}

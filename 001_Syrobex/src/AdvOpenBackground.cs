/*
 * When its Animator state is exited, tells the AdventureViewer on the same object, if there is
 * one, to stop its current command.
 */
using UnityEngine;

public class AdvOpenBackground : StateMachineBehaviour
{
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        AdventureViewer viewer = animator.GetComponent<AdventureViewer>();
        if (null != viewer)
        {
            viewer.StopCommand();
        }
    }
}

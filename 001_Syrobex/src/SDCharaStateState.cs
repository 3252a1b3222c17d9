/*
 * Keeps an SD character animator's bools in step with its states. Entering Start sets event,
 * entering End clears it, and entering any state clears trigger and finish. Leaving Wipe clears
 * wipe.
 */
using UnityEngine;

public class SDCharaStateState : StateMachineBehaviour
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (stateInfo.IsName("Start"))
        {
            animator.SetBool("event", true);
        }
        else if (stateInfo.IsName("End"))
        {
            animator.SetBool("event", false);
        }
        else if( stateInfo.IsName( "Loop"))
        {
        }
        // Reset on every entry, including Loop, which otherwise changes nothing.
        animator.SetBool("trigger", false);
        animator.SetBool("finish", false);
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (stateInfo.IsName("Wipe")) {
            animator.SetBool("wipe", false);
        }
    }
}

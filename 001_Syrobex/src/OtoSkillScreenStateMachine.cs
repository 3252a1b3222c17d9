/*
 * On entering the animator state it is attached to, sets the bool parameter named by strKeyBoolean
 * back to false.
 */
using UnityEngine;

public class OtoSkillScreenStateMachine : StateMachineBehaviour
{
    [SerializeField]
    string strKeyBoolean = "effect";
    
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetBool(strKeyBoolean, false);
        base.OnStateEnter(animator, stateInfo, layerIndex);
    }
}

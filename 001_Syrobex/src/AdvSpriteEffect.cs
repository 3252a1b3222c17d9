/*
 * On leaving its Animator state, stops the AdvSpriteEffectDataView on the same object, if any, so
 * it reports not alive.
 */
using UnityEngine;

public class AdvSpriteEffect : StateMachineBehaviour
{
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        var effect = animator.GetComponent<AdvSpriteEffectDataView>();
        if (null != effect)
        {
            effect.Stop();
        }
    }
}

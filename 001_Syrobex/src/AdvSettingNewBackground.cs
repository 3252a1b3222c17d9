/*
 * On entering its Animator state, copies the background view's current sprite into the temporary
 * background image of the AdventureViewer on the same object.
 */
using UnityEngine;

public class AdvSettingNewBackground : StateMachineBehaviour
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        AdventureViewer viewer = animator.GetComponent<AdventureViewer>();
        if (null != viewer)
        {
            viewer.adventureUi.texTmpBg.sprite = viewer.adventureUi.bgImageView.GetSprite();
        }
    }
}

/*
 * When its Animator state is entered, redraws the adventure background for the current sequence.
 * While the viewer hides everything, it also moves each active character out with slot -1, then
 * clears and hides the message window.
 */
using UnityEngine;

public class AdvChengeBackground : StateMachineBehaviour
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        AdventureViewer viewer = animator.GetComponent<AdventureViewer>();
        if (null != viewer)
        {
            viewer.adventureUi.SetBackground(viewer.advInfoMgr.currentMstSequence);
            // Copies the background view's current sprite into the temporary background image, so
            // both hold the same picture.
            viewer.adventureUi.texTmpBg.sprite = viewer.adventureUi.bgImageView.GetSprite();
            if (viewer.isAllHide)
            {
                var list = viewer.adventureUi.GetActiveCharaList();
                for (int i = 0, max = list.Count; i < max; i++)
                {
                    viewer.adventureUi.PutActorChara(list[i], -1);
                }
                if (null != viewer.adventureUi.messageView)
                {
                    viewer.adventureUi.messageView.Reset();
                    viewer.adventureUi.messageView.Display(false);
                }
            }
        }
    }
}

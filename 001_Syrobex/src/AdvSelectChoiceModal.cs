/*
 * Modal that lists adventure choices. InitSelectChoice sets the animator's ModalFlg to 1 and loads
 * one choice button per sequence under gridRoot, each reporting to OnSelectAdvChoice. Only the
 * first selection reaches the caller. The modal then closes either by setting ModalFlg to 2 or,
 * without an animator, by destroying itself at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AdvSelectChoiceModal : PrefabBehaviour {

    [SerializeField]
    Animator myAnimator;

    [SerializeField]
    Transform gridRoot;

    Action<MstAdvSequenceData> selectAction;

    public void InitSelectChoice(List<MstAdvSequenceData> selectSequences, Action<MstAdvSequenceData> _selectAction)
    {
        if (null != myAnimator)
        {
            myAnimator.SetInteger("ModalFlg", 1);
        }
        selectAction = _selectAction;
        for (int i = 0; i < selectSequences.Count; i++)
        {
            // Copied to a loop-local so each load callback captures its own sequence rather than
            // the shared index i.
            var sequence = selectSequences[i];
            PrefabBehaviour.Load<AdvSelectChoiceButton>(DEFINE_PREFAB_ADV.PARTS.SELECT_CHOICE_BUTTON, gridRoot,
                (insButton) =>
                {
                    insButton.ViewWillApper();
                    insButton.InitAdvChoiceButton(sequence, OnSelectAdvChoice);
                },
                Cache.CACHE_TYPE.PANEL);
        }
    }

    void OnSelectAdvChoice(MstAdvSequenceData sequence)
    {
        if (null != selectAction)
        {
            selectAction(sequence);
            // Cleared so that clicks on other buttons cannot report a second choice.
            selectAction = null;
        }
        CloseModal();
    }

    void CloseModal()
    {
        if (null != myAnimator)
        {
            myAnimator.SetInteger("ModalFlg", 2);
        }
        else
        {
            AnimExitCloseState();
        }
    }

    /// <summary>
    /// Destroys the modal; called directly by CloseModal when there is no animator.
    /// </summary>
    public void AnimExitCloseState()
    {
        Destroy(this.gameObject);
    }
}

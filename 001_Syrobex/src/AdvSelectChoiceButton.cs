/*
 * A choice button in an adventure branch. It shows the choice sequence's message, passes that
 * sequence to the callback on click, and keeps the button's State true only while it is held down.
 */
using System;
using UnityEngine.UI;
using UnityEngine;

public class AdvSelectChoiceButton : PrefabBehaviour {

    [SerializeField]
    Text txtLabel;

    [SerializeField]
    ButtonComponent button;

    Action<MstAdvSequenceData> pushedAction;

    public void InitAdvChoiceButton(MstAdvSequenceData sequence, Action<MstAdvSequenceData> _pushedAction)
    {
        pushedAction = _pushedAction;
        // The sequence rides along as the button's argument and returns as obj in each handler.
        button.SetBtnInit(sequence, OnPushedButton);
        button.SetBtnInit(sequence, OnButtonDown, ButtonComponent.Trigger.OnButtonDown);
        button.SetBtnInit(sequence, OnButtonUp, ButtonComponent.Trigger.OnRelease);

        button.State = false;
        txtLabel.SetLabel(sequence.message);
    }

    void OnPushedButton(object obj)
    {
        if (null != pushedAction)
        {
            pushedAction(obj as MstAdvSequenceData);
            // Cleared after the first call, so the choice is reported once even if the button is
            // clicked again.
            pushedAction = null;
        }
    }

    void OnButtonDown(object obj)
    {
        button.State = true;
    }

    void OnButtonUp(object obj)
    {
        button.State = false;
    }
}

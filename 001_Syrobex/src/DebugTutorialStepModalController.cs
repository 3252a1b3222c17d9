/*
 * Builds a debug modal that lists every tutorial option from TutorialSetting. The row whose id
 * equals TutorialManager.tutorialStep is highlighted and kept as the selection. The exec button
 * reboots the app only when such a row exists. Item presses are wired to a handler that does
 * nothing.
 */
using UnityEngine;

public class DebugTutorialStepModalController : ModalController
{
    [SerializeField]
    ButtonComponent execButton;

    [SerializeField]
    DebugTutorialStepView viewPrefab;

    [SerializeField]
    Transform itemRoot;

    DebugTutorialStepView selectedView;

    protected override void ViewActionPrep()
    {
        execButton.SetBtnInit(OnPushExec);

        var currentTutorialStep = TutorialManager.tutorialStep;

        var options = Syrobex.TutorialSetting.Instance.options;
        foreach (var option in options)
        {
            var view = Instantiate(viewPrefab);
            view.transform.SetParent(itemRoot, false);
            view.Init(option, OnPusheItem);
            view.OnSelected(option.id == currentTutorialStep);
            view.ViewWillApper();

            if (option.id == currentTutorialStep)
            {
                selectedView = view;
            }
        }

        // The base preparation runs after every row has been created and parented.
        base.ViewActionPrep();
    }

    void OnPusheItem(DebugTutorialStepView view)
    {
    }

    void OnPushExec()
    {
        // If no option id matched the current step, exec does nothing.
        if (selectedView == null)
        {
            return;
        }

        AppManager.Reboot();
    }
}

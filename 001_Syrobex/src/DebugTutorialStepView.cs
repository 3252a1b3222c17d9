/*
 * One row of the tutorial step list. Init stores the option, shows its id and step name, and wires
 * the button so that a press passes this view back to the given callback. OnSelected shows or
 * hides the selection frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugTutorialStepView : PrefabBehaviour
{
    [SerializeField]
    Text step;

    [SerializeField]
    Text description;

    [SerializeField]
    GameObject selectedFrame;

    [SerializeField]
    ButtonComponent button;

    public Syrobex.TutorialSetting.Option optionData;

    System.Action<DebugTutorialStepView> buttonAction;

    public void Init(Syrobex.TutorialSetting.Option optionData, System.Action<DebugTutorialStepView> buttonAction)
    {
        this.optionData = optionData;
        this.buttonAction = buttonAction;
        step.SetLabel(optionData.id.ToString());
        description.SetLabel(optionData.stepName);
        button.SetBtnInit(() => {
            // A null callback makes the button press a no-op.
            if (this.buttonAction != null)
            {
                this.buttonAction(this);
            }
        });
    }

    public void OnSelected(bool isSelect)
    {
        selectedFrame.SafeActive(isSelect);
    }
}

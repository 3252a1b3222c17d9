/*
 * A confirmation modal for releasing a new rarity. It sets its message text and stores the decide
 * and cancel actions.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ReleaseNewRarityModalController : ModalController {
    private System.Action decideAction;
    private System.Action cancelAction;

    protected override void ViewActionWillApper()
    {
		base.ViewActionWillApper();
	}

    public void SetData( Action action, Action cancelAction )
    {
        message = AppTextData.GetText("Talent", 2007);
		decideAction = action;
        this.cancelAction = cancelAction;
	}

	// 決定ボタン
	public override void OnDecideButton()
	{
		// With no decide action, the press does nothing and the modal stays open. Otherwise the
		// action is run from the callback passed to HideModal.
		if( decideAction != null )
		{
			this.HideModal(()=>{
				decideAction();
			});

		}
	}

    // キャンセルボタン
    public override void OnCancelButton()
    {
        if (cancelAction != null)
        {
            this.HideModal(() =>
            {
                cancelAction();
            });

        }
    }
}

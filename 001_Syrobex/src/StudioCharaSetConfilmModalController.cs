/*
 * Confirms a studio character set, showing the new set and, if one exists, the previous set.
 * SetData stores the data and the decide and cancel callbacks. Each button override runs its
 * callback before the base handler.
 */
using UnityEngine;

public class StudioCharaSetConfilmModalController : ModalController
{
	[SerializeField]
	private StudioCharaSetView charaSetView;
	[SerializeField]
	private StudioCharaSetView precharaSetView;

	private StudioCharaSetView.Data myData;
	private System.Action<StudioCharaSetView.Data> decideAction;
	private System.Action cancelAction;

	public void SetData(StudioCharaSetView.Data charaData,
						StudioCharaSetView.Data preCharaData,
						System.Action<StudioCharaSetView.Data> decide,
						System.Action cancel
	)
	{
		this.myData = charaData;
		this.decideAction = decide;
		this.cancelAction = cancel;

		this.charaSetView.SetData(this.myData);

		// The previous view is disabled when there is no previous data or when that data is empty.
		if (preCharaData != null && preCharaData.isEmpty == false)
		{
			this.precharaSetView.SetData(preCharaData);
			this.precharaSetView.Enable();
		}
		else
		{
			precharaSetView.Disable();
		}
	}

	public override void OnDecideButton()
	{
		if (this.decideAction != null)
			this.decideAction(myData);

		base.OnDecideButton();
	}

	public override void OnCancelButton()
	{
		if (this.cancelAction != null)
		{
			this.cancelAction();
		}
		base.OnCancelButton();
	}
}

using System;
using UnityEngine;

/// <summary>
/// Paged help modal; closing is allowed either from the start when skippable, or once the last page
/// is reached.
/// </summary>
public class TuningDescriptionModalController : ModalController
{
	[SerializeField]
	private Transform	trRoot	= null;
	[SerializeField]
	private Pager		pager	= null;
	[SerializeField]
	private CenterOnChild centerDataView = null;

	private bool		enableSkip = false;
	private Action		cancelAction = null;			// キャンセルボタンを押した時に呼ばれるデリゲート

	protected override void Awake() {
		base.Awake();
		this.centerDataView.centerChangedAction = this.CenterChangedAction;

		if (null != this.pager) {
			this.pager.Init(this.trRoot.childCount);
		}

		// Runs in Awake, before SetData, so enableSkip is still false here; a true value from
		// SetData takes effect at the first page change.
		this.cancelButton.SafeActive(this.enableSkip);
	}

	public void SetData(bool skipable)
	{
		this.enableSkip = skipable;
	}

	// ページがかわった
	private void CenterChangedAction(GameObject obj)
	{
		this.pager.index = this.centerDataView.centerIdx;

		// 押下OK制御
		this.cancelButton.SafeActive(this.enableSkip ||  (this.pager.index >= this.trRoot.childCount - 1));
	}

	//キャンセルボタンを押した時に呼ばれるアクションの登録
	public override void SetCancelButton(BtnOption option)
	{
		if (option != null)
		{
			this.cancelAction = option.action;
			option.action = this.OnCancelButton;
		}
		base.SetCancelButton(option);
	}

	public override void OnCancelButton()
	{
		this.HideModal(this.cancelAction);
	}
}

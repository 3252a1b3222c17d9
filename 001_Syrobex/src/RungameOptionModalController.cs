/*
 * Modal wrapper around RungameOptionView. When the modal appears, it puts the view in cancel mode,
 * so edits go to a snapshot. Decide commits that snapshot and Cancel closes without committing.
 * Both buttons stop any preview music and, after the hide finishes, tell closeAction whether music
 * had been playing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 操作説明
/// </summary>
public class RungameOptionModalController : ModalController {
	[SerializeField]
	[DisplayName("live option view")]
	RungameOptionView liveOptionView;
	public Action<bool> closeAction;

	protected override void Awake() {
		base.Awake();

		if (liveOptionView != null) {
			liveOptionView.InitLiveOptionView();
			// Makes the view's timing button hide all modals before it opens its dialog.
			liveOptionView.isInModal = true;
		}
	}

	protected override void ViewActionWillApper() {
		if (liveOptionView != null) {
			liveOptionView.SetLiveOption(true);
		}

		base.ViewActionWillApper();
	}

	public void SetCalivrationInfo(string currentPanelName, string backPanelName) {
		if (liveOptionView != null) {
			liveOptionView.SetCalivrationInfo(currentPanelName, backPanelName);
		}
	}

	public override void OnDecideButton() {
		liveOptionView.RegistOptions();
		Close();
	}

	public override void OnCancelButton() {
		liveOptionView.ResetTimingValue();
		Close();
	}

	private void Close() {
		bool isStop = false;

		if (liveOptionView != null) {
			isStop = liveOptionView.StopMusic();
		}

		HideModal(() => {
			if (closeAction != null) {
				closeAction(isStop);
			}
		});
	}
}

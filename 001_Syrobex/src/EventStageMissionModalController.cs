/*
 * Shows the missions for one event stage, along with an all-cleared mark. SetData sets the title,
 * fills each mission view from the user's mission array and decides whether the decide button
 * works. Only the decide button passes the stored callback to HideModal, and cancel hides the
 * modal with no action.
 */
using UnityEngine;
using System;

/// <summary>
/// イベントステージミッションモーダル.
/// </summary>
public class EventStageMissionModalController : ModalController {

	[SerializeField][DisplayName("ミッション表示")]
	private EventStageMissionListDataView[]	missionViewArray;
	[SerializeField][DisplayName("全達成マーク")]
	private GameObject	gmoComplete;

	private Action	doAction;

	public static string PREFAB_PATH{
		get{
			return "Prefabs/Modal/Event/EventStageMissionModal";
		}
	}

	protected override void ViewActionPrep()
	{
		base.ViewActionPrep();
	}

	// ミッション情報設定
	public void SetData( int stageNo, UserEventGrowthData data, Action callback = null )
	{
		if (data == null)
			return;

		// For example, if the user is on stage 2, opening stage 3 disables the button. The button
		// is also disabled whenever no callback is given.
		if( callback == null || stageNo > data.stageNo ){
			if( null != this.decideButton ){
				this.decideButton.Disable();
			}
		}else{
			if( null != this.decideButton ){
				this.decideButton.Enable();
			}
		}
		doAction = callback;
		this.txtTitle.SetLabel( string.Format("STAGE{0}のMISSION", stageNo) );
		this.txtMessage.SetLabel("MISSIONを３つ達成するとドラマが解放されます。");

		// The flag starts true, so the complete mark is shown when the mission list is null.
		bool completeFlg = true;
		UserEventGrowthMissionData[]	missionList = data.GetMissionArray( stageNo );
		if(missionList != null){
			int idx = 0;
			// View i shows mission i, so the mission array needs at least as many entries as there
			// are views.
			foreach( var missionView in this.missionViewArray ){
				var	missionData = missionList[idx];
				missionView.SetData( missionData );
				if( !missionData.isCleared ){
					completeFlg = false;
				}

				++idx;
			}
		}
		this.gmoComplete.SafeActive(completeFlg);
	}

	public override void OnDecideButton(){
		HideModal(doAction);
	}
	public override void OnCancelButton() {
		HideModal(null);
	}
}

/*
 * Asks the player to confirm an action on one friend, showing that friend in a small list row.
 * SetData stores the friend and the callbacks, and ViewActionPrep loads the row from the stored
 * friend. Both buttons run their callback first and then hide the modal.
 */
using UnityEngine;
using System;
/// <summary>
/// フレンド処理モーダル
/// </summary>
public class FriendActionModalController : ModalController {

	[SerializeField][DisplayName("フレンドリストデータビュー親")] private Transform tranFriendListDataView;

	private FriendParamData targetFriend;
	
	public  FriendParamData userData;

	private Action<FriendParamData> doAction;
	private Action cancelAction;

	/// <summary>
	/// データ設定
	/// </summary>
	/// <param name="userData">User data.</param>
	/// <param name="callback">Callback.</param>
	public void SetData(FriendParamData userData, Action<FriendParamData> callback, Action cancelCallback = null){

		this.targetFriend = userData;
		this.doAction = callback;
		cancelAction = cancelCallback;

	}

	/// <summary>
	/// The row prefab loads under the given parent and is filled with targetFriend only after
	/// loading, so SetData has to come first.
	/// </summary>
	protected override void ViewActionPrep()
	{
		//　リストの表示
		PrefabBehaviour.Load<FriendListDataView>("Prefabs/Friend/Parts/FriendSmallDataView", this.tranFriendListDataView, (FriendListDataView friendView) => {
			friendView.InitFriendListData(
				this.targetFriend,
				null,
				null,
				null
			);
			friendView.ViewWillApper();
		});
	
		base.ViewActionPrep();
	}

	public override void OnDecideButton() {
		
		if( doAction != null ){
			// The friend is passed to the callback before the modal hides.
			doAction( targetFriend );
		}
		HideModal();

	}

	public override void OnCancelButton() {

		if( this.cancelAction != null ){
			this.cancelAction();
		}
		this.HideModal();

	}

}

/*
 * Lets the player search for a friend by user code and copy their own code. While the modal is
 * open, the friend top object, the header and the back button are hidden. FriendTopActive brings
 * them back when search or cancel ends the modal. Copying closes this modal and shows a message.
 * Closing that message opens a fresh search modal with the same data.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using Syrobex;
/// <summary>
/// フレンド検索モーダル
/// </summary>
public class FriendSerchModalController: ModalController {

	[SerializeField][DisplayName("検索ボタン")] private ButtonComponent btnSearchButton;

	[SerializeField][DisplayName("カードイメージ")] private CardImageView cardImage;
	[SerializeField][DisplayName("SDキャラTransform")] private RectTransform rectSdCharaView;

	[SerializeField][DisplayName("ユーザーコード")] private Text txtUserCode;
	[SerializeField][DisplayName("コピーボタン")] private ButtonComponent btnCopy;

	[SerializeField][DisplayName("ユーザーコード入力欄")] private Text txtUserCodeInput;

	public Action<string> SearchAction;

	private string myCode;

	private GameObject gmoFriendTop;

	private Action cancelAction;

	public void SetData(GameObject _gmoFriendTop, string strUserCode, Action<string> searchAction, Action searchCancelAction) {
		this.gmoFriendTop = _gmoFriendTop;

		this.SearchAction = searchAction;

		this.txtUserCode.SetLabel(string.Format("[{0}]", strUserCode));
		this.myCode = strUserCode;

		// The friend top stays hidden until FriendTopActive runs.
		this.gmoFriendTop.SafeActive(false);
		cancelAction = searchCancelAction;
	}

	private SDCharaView sdCharaView;

	protected override void ViewActionPrep() {

		this.btnSearchButton.BtnInit(this.OnSearchButton);

		var favoriteId = Cache.user.param.favoriteCardId;
		// A favorite card id of 0 means none is set, so the card image is hidden and no SD
		// character is loaded.
		if( favoriteId != 0 ){
			var card = Cache.user.card[favoriteId];
			this.cardImage.InitCardImage( card.mstCard, card.costumeNo );
			// SDキャラ生成
			PrefabBehaviour.Load<SDCharaView>(card.sdCostumeResource, this.rectSdCharaView.transform, ( _view ) => {
				if( null != _view ){

					sdCharaView = _view;

					sdCharaView.InitSDChara(
						50,
						UtilUnitySettingReader.GetSortingLayerName(UtilUnitySettingReader.SortingLayers.Chara_Layer),
						LayerMask.NameToLayer("Modal"),
						false
					);
					sdCharaView.ViewWillApper();
				}
			});
		}
		else{
			this.cardImage.gameObject.SetActive( false );
		}

		if( this.btnCopy != null){
			this.btnCopy.BtnInit(this.OnCopyButton);
		}

		base.ViewActionPrep();
	}

	protected override void ViewActionWillApper() {

		var scene = AppSceneManager.CurrentScene<AppScene>();
		// The header and back button stay hidden until FriendTopActive turns them back on.
		scene.headerCtrl.ActivateHeader(false);
		scene.headerCtrl.ActivateBackButton(false);

		base.ViewActionWillApper();
	}

	//　検索
	private void OnSearchButton() {

		// 自分のユーザーコードから検索した場合
		if( this.txtUserCodeInput.text.ToString() == this.myCode) {
			ModalMonoManager.OpenMessageModal(string.Empty, AppTextData.GetText(AppTextData.FILE_TYPE.FRIEND, 1051), BTN_TYPE.CLOSE,null, new BtnOption("閉じる", () => {
				this.cancelAction();
			})
			);
		}
		// 普通に検索した場合
		else {
			this.SearchAction(this.txtUserCodeInput.text.ToString());
		}
		this.FriendTopActive();
		this.HideModal();
	}
	//　コピーボタン
	private void OnCopyButton() {
		CopyToClipboard.SetCopyToClipboard(this.myCode);
		// ViewWillDisappear runs before the message opens. The modal itself is hidden only later,
		// when the message is closed.
		ViewWillDisappear();

		ModalMonoManager.OpenMessageModal(string.Empty, AppTextData.GetText(AppTextData.FILE_TYPE.FRIEND, 1052, Cache.user.param.nickName), BTN_TYPE.CLOSE, null, new BtnOption("閉じる", () => {

			// Closing the message opens a new search modal with this modal's data, then hides this
			// one.
			ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Friend/FriendSearchModal"), false, (ModalController modal) =>{
				var view = modal as FriendSerchModalController;
				if( null != view ){
					view.SetData(
						this.gmoFriendTop,
						this.myCode,
						this.SearchAction,
						this.cancelAction
					);
				}
			}
			);
			this.HideModal();
		}
		)
		);
	}
	//　表示のアクティブ化
	private void FriendTopActive() {
		this.gmoFriendTop.SafeActive(true);


		var scene = AppSceneManager.CurrentScene<AppScene>();
		scene.headerCtrl.ActivateHeader(true);
		scene.headerCtrl.ActivateBackButton(true);
	}

	public override void SetCancelButton(BtnOption option)
	{
		if( option != null ){
			// Unlike the exchange modal, the given action is thrown away, and closing goes through
			// OnCancelButton and the stored cancelAction.
			option.action = this.OnCancelButton;
		}
		base.SetCancelButton(option);
	}

    public override void OnCancelButton()
    {
		// The friend top and header are restored before the modal hides with cancelAction.
		this.FriendTopActive();
		this.HideModal( cancelAction );
    }
}

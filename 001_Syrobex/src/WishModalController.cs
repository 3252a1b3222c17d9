/*
 * Shows the confirmation for a character's wish: the required item's icon, the required and held
 * counts, a tip, the player's avatar and the character's face icon. SetData stores the decide,
 * cancel and payment actions and enables the decide button only when the held count reaches the
 * required count. Decide and payment hide the modal and then run their stored action, while cancel
 * hands its action to HideModal and is ignored during the tutorial or while a server access is in
 * progress. The Tutorial methods forward to the lifecycle steps so a tutorial can drive the modal,
 * and they add a marker on the decide button once the modal has appeared.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ウィッシュ実行確認モーダル.
/// </summary>
public class WishModalController : ModalController, ITutorial
{
	/// <summary>ステータス表示部</summary>
	[SerializeField, DisplayName("アイコン")]
	private ItemDataView iconView;

	/// <summary>ステータス表示部</summary>
	[SerializeField, DisplayName("必要数")]
	private Text needText;

	/// <summary>ステータス表示部</summary>
	[SerializeField, DisplayName("所持数")]
	private Text haveText;

	/// <summary>ステータス表示部</summary>
	[SerializeField, DisplayName("Tips")]
	private Text tipsText;

	/// <summary>ボタン</summary>
	[SerializeField, DisplayName("課金ボタン")]
	private ButtonComponent paymentButton;

    /// <summary>アバター表示位置</summary>
    [SerializeField, DisplayName("アバター表示位置")]
    private Transform avatarTransform;

    /// <summary>SDキャラアイコン</summary>
    [SerializeField, DisplayName("SDキャラアイコン")]
    private GameImageView sdIconView;

	/// <summary>ウィッシュ実行確認モーダルプレハブパス</summary>
	public const string PREFAB_PATH = "Prefabs/Modal/Apartment/WishModal";

	///<summary>アクション</summary>
	private System.Action decideAction;
	private System.Action cancelAction;
	private System.Action paymentAction;

	private AvatarImageDataView avatarView = null;

	/// <summary>
	/// TutorialViewActionPrep
	/// </summary>
	public void TutorialViewActionPrep() { ViewActionPrep(); }

	/// <summary>
	/// TutorialViewActionInstantiate
	/// </summary>
	public void TutorialViewActionInstantiate() { ViewActionInstantiate(); }

	/// <summary>
	/// TutorialViewActionWillApper
	/// </summary>
	public void TutorialViewActionWillApper() { ViewActionWillApper(); }

	/// <summary>
	/// TutorialViewActionDidApper
	/// </summary>
	public void TutorialViewActionDidApper()
	{
		ViewActionDidApper();
		PlayTutorialStep();
	}

	/// <summary>
	/// TutorialViewActionWillDisappear
	/// </summary>
	public void TutorialViewActionWillDisappear() { ViewActionWillDisappear(); }

	/// <summary>
	/// PlayTutorialStep
	/// </summary>
	private void PlayTutorialStep()
	{
		//決定ボタンにマーカー表示
		var marker = ContentsBehaviour<TutorialManager>.Instance.ShowMarker(decideButton, TutorialManager.MARKER_TYPE.DOWNER_ARROW, 100, true, AppSceneManager.CurrentScene<AppScene>().modalCamera, TutorialManager.SHADOW_TYPE.WHITE);
		var button = marker.GetComponent<ButtonComponent>();
		button.SetBtnInit(new BtnOption(AppTextData.GetText("Apartment", 0), 1, OnTutorialDecideButton), true);
	}

	/// <summary>
	/// OnTutorialDecideButton
	/// </summary>
	private void OnTutorialDecideButton()
	{
		ContentsBehaviour<TutorialManager>.Instance.HideAll();
		OnDecideButton();
	}

	protected override void Awake()
	{
		base.Awake();
		// ボタン初期化
		decideButton.SetBtnInit(new BtnOption(AppTextData.GetText("Apartment", 0), 1, OnDecideButton), true);
		cancelButton.SetBtnInit(new BtnOption(AppTextData.GetText("Apartment", 0), 1, OnCancelButton), true);
		paymentButton.SetBtnInit(new BtnOption(string.Empty, 1, OnPaymentButton), true);
	}

	#region ModalController
	protected override void ViewActionWillApper()
	{
		base.ViewActionWillApper();
	}

	public void SetData(int charaId, int wishId, System.Action decide, System.Action cancel, System.Action payment)
	{
		decideAction = decide;
		cancelAction = cancel;
		paymentAction = payment;

		MstWishData wishData = Cache.mst.GetWishData(wishId);
		// If the wish id has no master data, only the actions are stored and the views keep their
		// previous content.
		if (null == wishData) { return; }

		MstCharaData charaData = Cache.mst.GetCharaData(charaId);
		MstItemData itemData = wishData.itemData;

		txtTitle.SetLabel(AppTextData.GetText("Apartment", 6001, charaData.charaNameFirst));
		txtMessage.SetLabel(AppTextData.GetText("Apartment", 6002, charaData.charaNameFirst, itemData.itemName));

		if (null != iconView)
		{
			iconView.InitItemData(itemData, null, null);
		}

		needText.SetLabel("×" + wishData.itemNum);

		UserItemDataBase have = Cache.user.GetUserCommunicationItem(wishData.itemId);
		int haveValue = null != have ? have.itemCount : 0;
		haveText.SetLabel(haveValue);

		// Decide is enabled only when the held count is at least the required count; for example,
		// 2 held against 3 required disables it.
		if (null != decideButton) { decideButton.State = (wishData.itemNum <= haveValue); }

		tipsText.SetLabel(AppTextData.GetText("Apartment", 6003, itemData.itemName));
	

        var avatarData = Cache.user.avatarData;
        if (null != avatarData)
        {
            // The avatar view is loaded once under avatarTransform and kept; later SetData calls
            // reinitialise the existing view instead of loading another one.
            if (null != avatarView)
            {
                avatarView.InitDataView(avatarData, AppDefine.AVATAR_DISP_PATTERN.NOT_BG);
            }
            else
            {
                PrefabBehaviour.Load<AvatarImageDataView>("Prefabs/Other/Parts/AvatarImageDataView", avatarTransform, (_avatarView)=>{
                    avatarView = _avatarView;
                    avatarView.InitDataView(avatarData, AppDefine.AVATAR_DISP_PATTERN.NOT_BG);
                    avatarView.ViewWillApper();
                });
            }
        }

        if (null != sdIconView)
        {
            sdIconView.LoadImageName(charaData.GetFaceIconPath());
        }
	}

	/// <summary>
	/// 決定イベント
	/// </summary>
	public override void OnDecideButton()
	{
		HideModal(null);
		if (null != decideAction) { decideAction(); }
	}

	/// <summary>
	/// 課金ボタンイベント
	/// </summary>
	private void OnPaymentButton()
	{
		HideModal(null);
		if (null != paymentAction) { paymentAction(); }
	}

	/// <summary>
	/// カンセル処理登録
	/// ※既存処理を読めてないので、安定動作のために追加処理形式に変更
	/// </summary>
	public override void SetCancelButton(BtnOption option)
	{
		// Routes cancel through OnCancelButton so its tutorial and access guards apply to the
		// caller's action too.
		if (null != option)
		{
			cancelAction = option.action;
			option.action = OnCancelButton;
		}
		base.SetCancelButton(option);
	}

	/// <summary>
	/// キャンセルイベント
	/// </summary>
	public override void OnCancelButton()
	{
		// Cancel does nothing during the tutorial or while AccessMonoManager reports a request in
		// progress.
		if (TutorialManager.isTutorial) { return; }

		if (ContentsBehaviour<AccessMonoManager>.Instance.isProcess)
		{
			// 通信中は処理しない
			return;
		}

		HideModal(cancelAction);
	}
	#endregion
}

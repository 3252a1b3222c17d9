using UnityEngine;
using System;
using UnityEngine.UI;

/// <summary>
/// ショップのおすすめ商品選択モーダル
/// </summary>
public class ShopPurchaseModal : ModalController
{
	/// <summary>
	/// 子供に出すための親Root
	/// </summary>
	[SerializeField]
	private Transform gridRoot;

    /// <summary>
    ///  特定商取引法ボタン 
    /// </summary>
    [SerializeField][DisplayName("特定商取引法ボタン")]
    ButtonComponent leftButton = null;

    /// <summary>
    ///  資金決済法ボタン 
    /// </summary>
    [SerializeField][DisplayName("資金決済法ボタン")]
    ButtonComponent rightButton = null;

    /// <summary>
    ///  石の個数 
    /// </summary>
    [SerializeField][DisplayName("石の個数")]
    Text stoneCount = null;

	[SerializeField]
	private GameObject gmoEmpty;
	
	[SerializeField]
	private Text emptyText;

	/// <summary>
	/// 商品情報
	/// </summary>
	[NonSerialized]
	public AppProductInfo[] productInfo;

	/// <summary>
	/// 選択イベント
	/// </summary>
	[NonSerialized]
	public Action<AppProductInfo> selectAction;

	private bool isSelected = false;

    protected override void Awake()
    {
        base.Awake();
        this.leftButton.SetBtnInit(new BtnOption(AppTextData.GetText("Shop", 1004), 1, this.OnPushSpecifiedCommercialTransactionsButton));
        this.rightButton.SetBtnInit(new BtnOption(AppTextData.GetText("Shop", 1003), 1, this.OnPushSettlementButton));
        this.cancelButton.SetBtnInit(new BtnOption("閉じる", 1, this.OnCancelButton));
    }
	/// <summary>
	/// モーダルの設定情報
	/// </summary>
	/// <param name="productInfo"></param>
	/// <param name="selectAction"></param>
	public void SetData(AppProductInfo[] productInfo, Action<AppProductInfo> selectAction)
	{
		this.productInfo = productInfo;
		this.selectAction = selectAction;
		isSelected = false;

        stoneCount.SetLabel(Cache.user.param.stone);

		if (this.productInfo != null
			&& this.productInfo.Length > 0)
		{
			gmoEmpty.SafeActive(false);

			foreach (var product in productInfo)
			{
				PrefabBehaviour.Load<ShopPurchaseDataView>(
					"Prefabs/Shop/Pages/ShopItemView",
					gridRoot, (insView) =>
					{
						insView.SetInit(product, OnPushedShopView, OnPushedHelp);
						insView.ViewWillApper();
					}
				);
			}
		}
		else
		{
			SetEmpty("購入可能な商品がありません");
		}
	}
	
	public void SetEmpty(string emptyMessage)
	{
		gmoEmpty.SafeActive(true);
		emptyText.SetLabel(emptyMessage);
	}

	/// <summary>
	/// サーバー側からの強制中断通知
	/// </summary>
	/// <param name="access"></param>
	private void RequestGivupTop(Access access)
	{
		var serverAccess = access as ServerAccess;
		if (serverAccess.serverResult.IsStatus(Access.SERVER_STATUS.MAINTENANCE))
		{
			// メンテナンスかました
			gmoEmpty.SafeActive(true);
			emptyText.SetLabel(serverAccess.maintenanceMessage);
		}
	}

	/// <summary>
	/// イベント通信の処理結果
	/// </summary>
	/// <param name="access"></param>
	/// <param name="data"></param>
	private void RequestErroredTop(ServerAccess access, AppData data)
	{
		if (access.serverResult.IsStatus(Access.SERVER_STATUS.MAINTENANCE))
		{
			// メンテナンスかました
			gmoEmpty.SafeActive(true);
			emptyText.SetLabel(access.maintenanceMessage);
		}
	}

	// 前面へ移動時
	protected override void ViewActionWillApper()
	{
		base.ViewActionWillApper();
		this.RaycastTarget = true;
	}

	// 背面へ移動時
	protected override void ViewActionWillDisappear()
	{
		this.RaycastTarget = false;
		base.ViewActionWillDisappear();
	}

	// 商品を表示タップ時
	private void OnPushedShopView(AppProductInfo product)
	{
		if (isSelected) { return; }
		isSelected = true;

		if (product.IsInScedule(AppDateTime.Now))
		{
			if (selectAction != null)
            {
				this.selectAction(product);
            }
			HideModal();
		}
		else
		{
			HideModal();
			ModalMonoManager.OpenMessageModal(
				AppTextData.GetText("Shop", 2002),
				AppTextData.GetText("Shop", 2003),
				BTN_TYPE.CLOSE,
				null,
				new BtnOption("閉じる", 2)
			);
		}
	}

	/// <summary>
	/// ヘルプ情報の表示
	/// </summary>
	/// <param name="product"></param>
	private void OnPushedHelp(AppProductInfo product)
	{
		ModalMonoManager.Open(
			"Prefabs/Modal/Shop/ShopPurchaseBonusHelpModal",
			true, (_modal) =>
		{
			var modal = _modal as ShopPurchaseBonusHelpModal;
			if (modal != null)
			{
				modal.SetData(product);
			}
		});
	}

    /// <summary>
    ///  特定商取引法ボタン押下時  
    /// </summary>
    void OnPushSpecifiedCommercialTransactionsButton()
    {
        //基底の呼び出し
        ViewWillDisappear();

        ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Other/HelpContentModal") ,
            true, (modal) =>
        {
            var ctrl = modal as HelpContentModalController;
            if (null != ctrl)
            {
                string path = "terms/";
#if UNITY_ANDROID
                path += "android/";
#elif UNITY_IOS
                path += "iphone/";
#endif
                ctrl.SetData(path, "特定商取引法に基づく表示", "specific_quotient.html");

                ctrl.SetCancelButton(new BtnOption("閉じる", 1, () =>
                {
                    ctrl.HideModal(() =>
                    {
                        base.ViewWillApper();
                    });
                }));

            }

        });
    }

    /// <summary>
    ///  資金決済法ボタン押下時 
    /// </summary>
    void OnPushSettlementButton()
    {
        //基底の呼び出し
        this.ViewWillDisappear();

        ModalMonoManager.Open(
            new DisplayOption("Prefabs/Modal/Other/HelpContentModal"),
            true, (modal) =>
        {
			var simpleModal = modal as HelpContentModalController;
            if (null != simpleModal)
            {
                string path = "terms/";
#if UNITY_ANDROID
                path += "android/";
#elif UNITY_IOS
                path += "iphone/";
#endif
                simpleModal.SetData(path, "資金決済法に基づく表示", "fund_settlement.html");

                
                simpleModal.SetCancelButton(new BtnOption("閉じる", 1, () =>
                {
                    simpleModal.HideModal(() =>
                    {
                        base.ViewWillApper();
                    });
                }));

            }
        });
    }


}

/*
 * Detail panel for a card offered as a panel-mission completion reward, with an exchange flow.
 * During preparation it reads the reward argument, looks up the card, fills the detail view and
 * ownership badge, then signals readiness; card and costume resources, including awakening
 * costumes, are queued for preload. The exchange button opens a confirmation modal whose decide
 * callback posts the reward's list number to the server. Success builds a gasha result and opens
 * the gasha effect page without history; failure cancels the access and offers a return to the
 * mission top. An expanded card view is toggled by animator state, and Back collapses it before
 * leaving.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class MissionExchangeDetailPanelController : PanelController {

	[SerializeField]
	private GashaTalentDetailDataView dataView;
	[SerializeField]
	[DisplayName("通常拡大アニメーション")]
	private RuntimeAnimatorController runAnimNormalExpansion;
	[SerializeField]
	[DisplayName("レア度４拡大アニメーション")]
	private RuntimeAnimatorController runAnimFullScreenExpansion;
	[SerializeField]
	[DisplayName("交換ボタン")]
	private ButtonComponent exchangeButton;
	[SerializeField]
	[DisplayName("所持バッジ")]
	private GameObject gmoHaveBadge;
	[SerializeField]
	[DisplayName("未所持バッジ")]
	private GameObject gmoNoHaveBadge;

	private MstPanelMissionCompleteRewardData rewardData;
	private MstCardData mstCardData;
	private Animator animator;
	private bool isExpansion;
	private HeaderController header;

	/// <summary>
	/// Compared with the current state's full path hash on layer 0 to decide whether to expand or
	/// collapse.
	/// </summary>
	private readonly int AnimPathHashCard = Animator.StringToHash("Base Layer.Card");
	private readonly int AnimPathHashFullScreen = Animator.StringToHash("Base Layer.FullScreen");

	const string effectPanelPath = "Prefabs/Gasha/Pages/GashaEffectPanel";

	void Awake()
	{
		animator = GetComponentInChildren<Animator>();
		exchangeButton.SetBtnInit(OnExchangeButton);

		RegistAssetBunlde();
	}

	/// <summary>
	/// Registers the gasha effect bundle only when the manager exists and the bundle is not
	/// registered yet, so repeated panels do not register it twice.
	/// </summary>
	string RegistAssetBunlde()
	{
		string cacheTypeName = effectPanelPath;

		string abName = DEFINE_FILE.ASSET_BUNDLE.GASHA_EFFECT_PATH;

		if (Syrobex.AssetBundleManager.instance != null && !Syrobex.AssetBundleManager.instance.IsRegistAssetData(abName))
		{
			Syrobex.AssetData effect = new Syrobex.AssetData(Cache.ASSETBUNDLE_CACHE_TYPE.OTHER, false);
			effect.fileName = abName;
			effect.bundleName = abName;
			effect.AddContents(cacheTypeName);

			Syrobex.AssetBundleManager.instance.RegistAssetData(effect);
		}

		return abName;
	}

	// Data completion flagCheck・Preload・Instantiate
	protected override void ViewActionPrep()
	{
		// The panel argument must be the reward data; its targetId is used as the card id.
		rewardData = GetArgument<MstPanelMissionCompleteRewardData>();

		mstCardData = Cache.mst.GetCardData(rewardData.targetId);

		SetData();

		// Readiness is signalled only after the view and badge are filled from the looked-up card.
		ViewPreped();
	}

	protected override void AddPreloadResource(ref ResourceDownLoad downloader)
	{
		if (mstCardData != null)
		{
			downloader.AddCardImage(mstCardData);

			downloader.AddCostumeResource
			(
				mstCardData.costumeData
				, true
				,  Cache.CACHE_TYPE.PANEL
			);

			// Each awakening entry whose costume exists adds that costume and the card image for
			// its awakening count.
			var awakeCostumeData = Cache.mst.GetAwakingCostumeData(mstCardData.cardId);
			if (awakeCostumeData != null)
			{
				foreach (var item in awakeCostumeData.Values)
				{
					var costumeData = Cache.mst.GetCostumeData(item.costumeId);
					if (costumeData != null)
					{
						downloader.AddCostumeResource
						(
							costumeData
							, true
							, Cache.CACHE_TYPE.PANEL
						);

						downloader.AddCardImage(mstCardData, item.awakeningCount);
					}
				}
			}
		}
	}

	protected override void ViewActionInstantiate()
	{
		if(animator != null)
		{
			// 背景アイテムによって背景演出の切替をつける
			if(mstCardData.backgroundItemId == 0)
			{
				animator.runtimeAnimatorController = runAnimNormalExpansion;
			}
			else
			{
				animator.runtimeAnimatorController = runAnimFullScreenExpansion;
			}

		}
		base.ViewActionInstantiate();
	}

	private void SetData()
	{
		if (null != dataView)
		{
			dataView.InitView(rewardData.targetId);

			dataView.CreateSDChara();
		}

		// The owned badge shows when the user already has this card; otherwise the not-owned badge
		// shows.
		UserCardData cardData = Cache.user.GetUserCard(mstCardData.cardId);

		SwitchBadge(null == cardData ? false : true);
	}

	/// <summary>
	/// 所持バッジの切り替え
	/// </summary>
	/// <param name="flag"></param>
	void SwitchBadge(bool flag)
	{
		gmoHaveBadge.SafeActive(flag);
		gmoNoHaveBadge.SafeActive(!flag);
	}

	public override void OnBack()
	{
		// While expanded, Back only collapses the card and keeps the panel open.
		if(isExpansion)
		{
			OnExpansionAnimation();
			return;
		}

		base.OnBack();
	}

	/// <summary>
	///	交換ボタン押された時呼び出される
	/// </summary>
	void OnExchangeButton()
	{
		// The modal receives the reward data and the decide callback once it has been opened.
		ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Other/PanelMissionExchangeConfilmModal"), true, (modal) =>
		{
			PanelMissionExchangeConfirmModalController confirmModal = modal as PanelMissionExchangeConfirmModalController;

			if (null != confirmModal)
			{
				confirmModal.SetData(rewardData, OnDialogDecideButton);
			}
		});

	}


	/// <summary>
	/// 交換ダイアログで決定ボタンを押した時イベント
	/// </summary>
	/// <param name="no"></param>
	/// <param name="num"></param>
	void OnDialogDecideButton(int no, int num)
	{
		// The modal's two arguments are not used; deciding always sends one exchange request.
		RequestExchange();
	}



	/// <summary>
	/// 拡大アニメーションイベント
	/// </summary>
	void OnExpansionAnimation()
	{
		// The header is fetched from the current scene on first use and kept afterwards.
		if(null == header)
		{
			var scene = AppSceneManager.CurrentScene<AppScene>();
			header = scene.headerCtrl;
		}


		var currentAnim = animator.GetCurrentAnimatorStateInfo(0);

		// Expanding hides the header and back button; collapsing restores them, and isExpansion
		// tracks which state OnBack will see.
		if (currentAnim.fullPathHash == AnimPathHashCard)
		{
			header.ActivateHeader(false);

			animator.SetBool("isExpansion", true);

			header.ActivateBackButton(false);
			isExpansion = true;
		}
		else if (currentAnim.fullPathHash == AnimPathHashFullScreen)
		{
			header.ActivateHeader(true);

			animator.SetBool("isExpansion", false);
			header.ActivateBackButton(true);
			isExpansion = false;
		}
	}


	/// <summary>
	/// 報酬受領を依頼を要求する
	/// </summary>
	private void RequestExchange()
	{
		var param = new Dictionary<object, object>();
		// The server identifies the reward by its list number alone.
		param.Add("list_no", rewardData.listNo);

		RequestApiAccess("panelMission/complete/receive", param, ResponseSuccessExchange,null, ResponseErrorExchange);
	}

	/// <summary>
	/// 報酬受領リクエストレスポンス成功時
	/// </summary>
	/// <param name="access"></param>
	/// <param name="data"></param>
	private void ResponseSuccessExchange(ServerAccess access, AppData data)
	{
		var action = data["action"];
		var resutlItems = new List<GetGashaItem>();

		UserCardData userCardData = null;
		if (action.ContainsKey("card_data"))
		{
			// A returned card_data is shared by every received item.
			userCardData = new UserCardData(action["card_data"]);
		}

		if (action.ContainsKey("get_items"))
		{
			var get_items = action["get_items"];

			if (get_items.ContainsKey("item"))
			{
				var sData = get_items["item"];

				foreach (AppData itemData in sData.getArray)
				{
					var item = new GetGashaItem(itemData);

					if(userCardData == null)
					{
						// Without card_data, each item gets card data built from its own master
						// card.
						item.UpdateUserCardData(new UserCardData(item.mstCardData));
					}
					else
					{
						item.UpdateUserCardData(userCardData);
					}
					

					resutlItems.Add(item);
				}
			}
		}

		// Wraps the received items in a gasha result so the effect page can present them,
		// returning to the achievements page.
		var result = new ResultGashaData(resutlItems, null, 1, new List<UserGashaPointData>(),null,null);
		result.returnPageName = "ACHIEVEMENTS";
		result.returnPageButtonText = "ミッションTOPへ";
		result.resultDataType = ResultGashaData.RESULT_DATA_TYPE.PANEL_MISSION;
		result.backGroundName = "gasha/background/background_default.png";

		// 強制移動（遷移履歴を積まない）

		Syrobex.PageManager.NewOpen("GASHA_EFFECT", true, result);
	}

	/// <summary>
	/// 報酬受領リクエストレスポンス失敗時
	/// </summary>
	/// <param name="access"></param>
	/// <param name="data"></param>
	private void ResponseErrorExchange(ServerAccess access, AppData data)
	{
		// The access is cancelled before the error modal is shown.
		access.AccessCancel();

		ModalMonoManager.OpenMessageModal("", access.GetErrorMessage(), BTN_TYPE.CLOSE, null
			, new BtnOption("ミッションTOPへ", 1, () => {
				// 強制移動（遷移履歴を積まない）
	            Syrobex.PageManager.NewOpen("ACHIEVEMENTS", true);
			})
			);
	}
}

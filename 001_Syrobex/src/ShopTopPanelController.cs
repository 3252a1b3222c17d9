/*
 * Shop top panel that switches among four sub-views (shop, item shop, exchange, gasha-point
 * exchange) through a row of tabs, with a character who plays random voices. In ViewActionPrep the
 * panel reads its arguments to choose the tab, then requests the exchange top API. Only when that
 * answer has updated the cached user data does it continue the base prep. ViewActionWillApper then
 * opens the chosen tab, sets the sale and new badges, loads the character voice view and signals
 * that the panel has appeared. nowTab is static, so a back transition can reopen the tab that was
 * last shown.
 */
using UnityEngine;
using UnityEngine.UI;


public class ShopTopPanelController : PanelController
{
	public enum SHOP_TAB
	{
		NONE		= 0,
		
		SHOP		= 1,	//ショップ
		ITEM_SHOP	= 2,	//石ショップ
		EXCHANGE	= 3,	//交換所
		GASHA_EXCHANGE	= 4,	//ガシャPT交換所
	}
	
	[SerializeField][DisplayName("ショップTab")]		ButtonComponent 	tabShop = null;
    [SerializeField][DisplayName("アイテムショップTab")]ButtonComponent 	tabItemShop = null;
    [SerializeField][DisplayName("交換所Tab")]			ButtonComponent 	tabExchange = null;
	[SerializeField][DisplayName("ガシャpt交換所Tab")]	ButtonComponent 	tabGashaExchange = null;

	[SerializeField][DisplayName("ショップSaleBadge")]	GameObject 			gmoSaleBadge = null;
	[SerializeField][DisplayName("アイテムショップnewBadge")]GameObject 	gmoItemShopNewBadge = null;
	
	[SerializeField]							ShopView 			shopViewer 			= null;
	[SerializeField]							JewelShopList 		listViewer 			= null;
	[SerializeField] 							ItemExchangeShopView itemExchageShopViewer = null;
	[SerializeField]							GashaExchangeView 	gashaExchangeViewer = null;

	[SerializeField][DisplayName("キャラroot")]	Transform charaRoot = null;
	private CharaRandomVoiceView charaVoiceView = null;

	/// <summary>
	/// Static so the last tab outlives this panel instance; a non-back transition resets it to
	/// NONE.
	/// </summary>
	private static SHOP_TAB nowTab = SHOP_TAB.NONE;
	private bool isBackTransitiom = false;
	
	/// <summary>
	/// Character id used both for preloading assets and for the voice view shown when the panel
	/// appears.
	/// </summary>
	private int managerId = 102;

	/// <summary>
	/// Once the check reports nothing unchecked, the flag stays false and later calls skip the
	/// check.
	/// </summary>
	private bool isItemShopNew = true;
	
	private void Awake()
	{
		GameObjectExtension.SafeActive( shopViewer.gameObject, false );
		GameObjectExtension.SafeActive( listViewer.gameObject, false );
		GameObjectExtension.SafeActive( itemExchageShopViewer.gameObject, false );
		GameObjectExtension.SafeActive( gashaExchangeViewer.gameObject, false );

		tabShop.SetBtnInit( OnShopTab );
		tabItemShop.SetBtnInit( OnItemShopTab );
		tabExchange.SetBtnInit( OnExchangeTab );
		tabGashaExchange.SetBtnInit( OnGashaExchangeTab );
	}

	protected override void AddPreloadResource( ref ResourceDownLoad downloader )
	{
		//キャラ
		var chara = Cache.mst.GetCharaData( managerId );
		// Preloads the character prefab and its voice list so the voice view shown later does not
		// wait on downloads.
		downloader.AddUnityAsset(chara.defaultCharaPrefabPath, true, Cache.CACHE_TYPE.PANEL );

		//ボイス
		downloader.AddVoiceListByVoiceType(chara.charaId, 1303, true );
	}

	protected override void ViewActionPrep()
	{
		// A bool argument marks a back transition, which keeps the static nowTab instead of
		// clearing it.
		if( GetArgument(typeof(bool).Name) != null )
			isBackTransitiom = (bool)GetArgument(typeof(bool).Name);
		
		//直接指定ではなくて指定で上書きを行う
		if(!isBackTransitiom)nowTab = SHOP_TAB.NONE;

		// An explicit tab argument overrides both the kept tab and the reset.
		if( GetArgument("SHOP_TAB") != null )
			nowTab = (SHOP_TAB)GetArgument("SHOP_TAB");

		RequestApiAccess("gacha/exchange/top", null, ResponseSuccessTop);
	}

	private void ResponseSuccessTop(ServerAccess access, AppData data)
	{
		AppData common = data["common"];

		if( common.ContainsKey("user_data") )
		{
			Cache.user.UpdateUserData(common["user_data"]);
		}

		// The base prep runs only inside the success callback, so the panel moves on only after
		// user data is refreshed.
		base.ViewActionPrep();
	}

	protected override void ViewActionWillApper()
	{
		// NONE and any unknown value fall back to the shop tab.
		switch(nowTab)
		{
		case SHOP_TAB.SHOP:			OnShopTab();break;
		case SHOP_TAB.ITEM_SHOP:	OnItemShopTab();break;
		case SHOP_TAB.EXCHANGE:		OnExchangeTab();break;
		case SHOP_TAB.GASHA_EXCHANGE: OnGashaExchangeTab();break;
		default:
					OnShopTab();break;
		}

		GameObjectExtension.SafeActive( gmoSaleBadge, Cache.mst.GetShopSaleScheduleList().Count > 0 );

		CheckItemShopNew();

		// キャラ

		// ボイスを再生するか
		bool playVoice = !displayed;

		var chara = Cache.mst.GetCharaData( managerId );
			
		if (chara != null) {
			PrefabBehaviour.Load<CharaRandomVoiceView>("Prefabs/Common/Parts/CharaRandomVoiceView", charaRoot.transform, (CharaRandomVoiceView _view) => {
				if (null != _view) {
					// Destroys the previous voice view so repeated appearances leave only one
					// character under charaRoot.
					if (null != charaVoiceView) {
						Destroy (charaVoiceView.gameObject);
						charaVoiceView = null;
					}	
					charaVoiceView = _view;
					charaVoiceView.InitCharaWithVoiceType (chara, 1303, true);
					charaVoiceView.ViewWillApper (null);
				}

				if (playVoice) {
					// The voice starts 0.3 seconds later and is skipped if the view is gone by
					// then.
					CallbackWaitForSeconds (() => {
						if (null != charaVoiceView) charaVoiceView.PlayRandomVoice ();
					}, 0.3f);
				}
			});
		}

		ViewDidApper();
	}

	protected override void ViewActionDidApper()
	{
		base.ViewActionDidApper();
	}

	protected override void ViewActionWillDisappear()
	{
		// Stops any character voice so it does not keep playing after the panel leaves.
		ContentsBehaviour<AppAudioManager>.Instance.StopVoice();
		
		base.ViewActionWillDisappear();
	}

	private void OnShopTab()
	{
		// Pressing the active tab on a displayed panel does nothing; before display, the tab is
		// set up even when nowTab already names it, which is how ViewActionWillApper opens the
		// saved tab.
		if( displayed && nowTab == SHOP_TAB.SHOP)return;
		nowTab = SHOP_TAB.SHOP;

		CheckItemShopNew();
		
		tabShop.State		= true;
		tabItemShop.State	= false;
		tabExchange.State	= false;
		tabGashaExchange.State	= false;
		
		GameObjectExtension.SafeActive( shopViewer, true );
		GameObjectExtension.SafeActive( listViewer, false );
		GameObjectExtension.SafeActive( itemExchageShopViewer, false );
		GameObjectExtension.SafeActive( gashaExchangeViewer, false );

		// Init runs each time the tab is switched to, so the sub-view refreshes its content on
		// every switch.
		shopViewer.Init();
	}

	private void OnItemShopTab()
	{
		if( displayed && nowTab == SHOP_TAB.ITEM_SHOP)return;
		nowTab = SHOP_TAB.ITEM_SHOP;

		CheckItemShopNew();

		tabShop.State		= false;
		tabItemShop.State	= true;
		tabExchange.State	= false;
		tabGashaExchange.State	= false;
		
		GameObjectExtension.SafeActive( shopViewer, false );
		GameObjectExtension.SafeActive( listViewer, true );
		GameObjectExtension.SafeActive( itemExchageShopViewer, false );
		GameObjectExtension.SafeActive( gashaExchangeViewer, false );

		listViewer.Init();
	}

	private void OnExchangeTab()
	{
		if( displayed && nowTab == SHOP_TAB.EXCHANGE)return;
		nowTab = SHOP_TAB.EXCHANGE;

		CheckItemShopNew();

		tabShop.State		= false;
		tabItemShop.State	= false;
		tabExchange.State	= true;
		tabGashaExchange.State	= false;
		
		GameObjectExtension.SafeActive( shopViewer, false );
		GameObjectExtension.SafeActive( listViewer, false );
		GameObjectExtension.SafeActive( itemExchageShopViewer, true );
		GameObjectExtension.SafeActive( gashaExchangeViewer, false );

		itemExchageShopViewer.Init();
	}
	
	private void OnGashaExchangeTab()
	{
		if( displayed && nowTab == SHOP_TAB.GASHA_EXCHANGE)return;
		nowTab = SHOP_TAB.GASHA_EXCHANGE;

		CheckItemShopNew();

		tabShop.State		= false;
		tabItemShop.State	= false;
		tabExchange.State	= false;
		tabGashaExchange.State	= true;
		
		GameObjectExtension.SafeActive( shopViewer, false );
		GameObjectExtension.SafeActive( listViewer, false );
		GameObjectExtension.SafeActive( itemExchageShopViewer, false );

		GameObjectExtension.SafeActive( gashaExchangeViewer, true );
		gashaExchangeViewer.Init();
	}

	private void CheckItemShopNew()
	{
		if(isItemShopNew)
		{
			// Asks whether any jewel shop item is still unchecked; the badge follows the answer.
			isItemShopNew = AppKvsManager.user.CheckUnCheckedJewelShopItem();
			GameObjectExtension.SafeActive( gmoItemShopNewBadge , isItemShopNew );
		}
	}

}

/*
 * Header bar controller that wires the header buttons to page navigation, purchase, AP recovery
 * and ticket modals, and drives the pull-down menu with its event banners. Awake binds the
 * handlers, and UpdateHeader then sets per header type which shop buttons take touches. Menu
 * banners are built into createBannerDict once and only refreshed on later openings. During
 * tutorials, ForceTargetButtonPush lays marker copies over the menu and a target button and gives
 * each copy the real button's action. The Twitter campaign runs from modal to API request to
 * response handler, and the caller's callback waits in apiSuccessAction until the response
 * arrives.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Syrobex;

/// <summary>
///ヘッダー用コントローラークラス
/// </summary>
public class AppHeaderController : HeaderController
{
	/// <summary>
	/// Enum values double as indexes into buttonArray: Live is 0 through Home at 6, and Debug is 7.
	/// Max also equals 7, the same value as Debug.
	/// </summary>
	private enum Menu {
		Live,
		Gasha,
		Tarent,
		Apartment,
		STORY,
		OTHER,
		Home,
		Debug,
		Max = 7,
	}
	
	[SerializeField]
	[DisplayName("メニュー")]
	MenuListDataView menuListDataView;
	
	[SerializeField]
	[DisplayName("ヘッダーのDataView")]
	HeaderDataView headerDataView;
	
	[SerializeField]
	ButtonComponent menuButton;
	
	[SerializeField]
	ButtonComponent[] buttonArray;
	
	[SerializeField]
	[DisplayName("ランクボタン")]
	ButtonComponent rankButton;
	
	[SerializeField]
	ButtonComponent apRepairButton;
	
	[SerializeField]
	ButtonComponent purchaseButton;
	
	[SerializeField]
	ButtonComponent meltaniaTicketButton;
	[SerializeField]
	[DisplayName("イベント吹き出し")]
	GameObject gmoEventBalloon;
	
	[SerializeField]
	[DisplayName("イベントビュー親")]
	Transform  tranEventDataParent;
	
	[SerializeField]
	[DisplayName("イベント情報親")]
	GameObject gmoEventInfo;
	
	[SerializeField]
	PriceDataView[] priceArray;
	
	[SerializeField]
	[DisplayName("ツキノランド交換pt")]
    ItemDataView landExchangePt;
	
	/// <summary>
	/// Banner views keyed by banner id; while it is empty, the next menu opening rebuilds the
	/// banners.
	/// </summary>
	Dictionary<int, BannerDataView>	createBannerDict = new Dictionary<int, BannerDataView>();
	
	Dictionary<string, ButtonComponent> dicButton = new Dictionary<string, ButtonComponent>();
	
	/// <summary>
	/// Created on the first rank-button press and reused afterwards.
	/// </summary>
	ExpWindowView expWindow;
	
	/// <summary>
	/// Caller's callback from OnTwitterButton, held until the tweet API succeeds and then cleared.
	/// </summary>
	Action apiSuccessAction;
	
	/// <summary>
	/// Metuが開かれてるかどうか
	/// </summary>
	public override bool isShowMenu
	{
		// True only while the menu view exists, is active in the hierarchy and reports itself
		// shown.
		get
		{
			if(null != menuListDataView && menuListDataView.gameObject.activeInHierarchy && menuListDataView.isShow){
				return true;
			}
			return false;
		}
	}
	
	protected override void Awake() {
		base.Awake();
		menuButton.SetBtnInit(OnMenuButton);
		purchaseButton.SetBtnInit(OnPurchaseButton);
		apRepairButton.SetBtnInit(OnRepairButton);
		meltaniaTicketButton.SetBtnInit(OnBuyTicketButton);
		// The rank button shows the experience window on press and hides it on release, through
		// two separate triggers.
		rankButton.SetBtnInit(OnRankButtonDown, ButtonComponent.Trigger.OnButtonDown);
		rankButton.SetBtnInit(OnRankButtonRelease, ButtonComponent.Trigger.OnRelease);
		if(null != buttonArray) {
			// Covers indices 0 to 6 (Live to Home), so buttonArray needs at least seven entries;
			// the Debug slot at 7 is not wired here.
			for(int i = 0;i < (int)Menu.Max;i++) {
				ButtonComponent btnComponent = buttonArray[i];
				SetMenuButtonAction(btnComponent, i);
			}
		}
		gmoBack.SafeActive(false);
		if(null != menuListDataView){
			menuListDataView.ViewWillDisappear();
		}
		gmoEventInfo.SafeActive(false);
	}
	
	private void CheckEventOpen() {
		// The banner parent and balloon start hidden and are shown again only when a started event
		// exists.
		tranEventDataParent.gameObject.SafeActive(false);
		gmoEventBalloon.SafeActive(false);
		MstEventData eventData = Cache.mst.GetStartEvent();
		
		if(null == eventData) {
			//イベントが存在しない場合は 吹き出しを消す
			for(int i = 0, iMax = tranEventDataParent.childCount;i < iMax;i++) {
				Destroy(tranEventDataParent.GetChild(i).gameObject);
			}
			createBannerDict.Clear();
		}
		else {
			List<BannerData>	list = Cache.user.menuBannerList;
			foreach(BannerData banner in list) {
				// A banner is created only when its id is not yet in the dictionary. The entry is
				// added in the load callback, so a view that loads after its id is already stored
				// is destroyed.
				if(false == createBannerDict.ContainsKey(banner.id)) {
					PrefabBehaviour.Load<BannerDataView>("Prefabs/Common/Parts/MenuBannerDataView", tranEventDataParent, (view)=>{
						if(createBannerDict.ContainsKey(banner.id)) {
							Destroy(view.gameObject);
							return;
						}
						view.InitView(banner, OnBannerPush);
						createBannerDict.Add(banner.id, view);
						view.ViewWillApper();
					}, Cache.CACHE_TYPE.PANEL);
				}
			}
			
			tranEventDataParent.gameObject.SafeActive(true);
			gmoEventBalloon.SafeActive(true);
		}
	}
	
	public void OnBannerPush(BannerDataView dataView) {
		
		BannerData bannerData = dataView.myData;
		// A null or empty transition gives the banner press no effect.
		if(false == string.IsNullOrEmpty(bannerData.transition)){
			if(bannerData.transition == "TWITTER_CAMPAIGN") {
				OnTwitterButton();
			}
			else if(bannerData.transition == "URL"){
				// transition_param is cast to string, so it must hold the URL text.
				Application.OpenURL((string)bannerData.transition_param);
				return;
			}
			else {
				// Other transitions are matched against the names of PageNames' public string
				// fields. The transition itself, not the field's value, is passed to PageManager,
				// and a name with no match opens nothing.
				Type t = typeof(PageNames);
				//フィールドのみを取得
				System.Reflection.FieldInfo[] fields = t.GetFields();
				foreach(System.Reflection.FieldInfo field in fields)
				{
					if(field.FieldType == typeof(String) && bannerData.transition == field.Name){
						// A non-null transition_param sends the whole banner data along as the
						// page argument.
						if(bannerData.transition_param != null)
						{
							PageManager.NewOpen(bannerData.transition, true, bannerData);
						}
						else
						{
							PageManager.NewOpen(bannerData.transition, true);
						}
						break;
					}
				}
			}
		}

	}
	
	private void OpenPage(string pageNames, MstEventData eventData) {
		PageManager.NewOpen(pageNames, true, eventData);
	}
	
	protected override void Update() {
		base.Update();
		// Checked every frame: a shown experience window is closed as soon as any modal exists,
		// the same as releasing the rank button.
		if(null != expWindow && true == expWindow.isShow && true == ModalMonoManager.IsExist) {
			OnRankButtonRelease();
		}
	}
	
	/// <summary>
	/// メニューボタンのイベントを設定
	/// </summary>
	private void SetMenuButtonAction(ButtonComponent button, int type, bool addDic = true) {
		if(button != null) {
			// Keys use page-style names, e.g. Tarent maps to "TALENT" and STORY to "DRAMA". Debug
			// gets no key and so never enters dicButton.
			string strButton = string.Empty;
			switch((Menu)type){
			case Menu.Live:
				button.BtnInit(OnLiveButton);
				strButton = "LIVE";
				break;
			case Menu.Gasha:
				button.BtnInit(OnGashaButton);
				strButton = "GASHA";
				break;
			case Menu.Tarent:
				button.BtnInit(OnTarentButton);
				strButton = "TALENT";
				break;
			case Menu.Apartment:
				button.BtnInit(OnApartmentButton);
				strButton = "APARTMENT";
				break;
			case Menu.OTHER:
				button.BtnInit(OnOtherButton);
				strButton = "OTHER";
				break;
			case Menu.STORY:
				button.BtnInit(OnStoryButton);
				strButton = "DRAMA";
				break;
			case Menu.Home:
				button.BtnInit(OnHomeButton);
				strButton = "HOME";
				break;
			case Menu.Debug:
				button.BtnInit(OnDebugButton);
				break;
			}
			// Dictionary.Add throws on a duplicate key, so tutorial copies pass addDic false to
			// get the handler without a second entry.
			if(true == addDic && 0 < strButton.Length) {
				dicButton.Add(strButton, button);
			}
		}
	}
	
	public override void ChangedScenePage() {
		ShowEventInfo(false);
	}
	
	public override void UpdateHeader(string title, AppDefine.HEADER_TYPE headerType, bool isBack)
	{
		base.UpdateHeader(title, headerType, isBack);
		if(headerDataView != null) {
			headerDataView.HeaderDataSetting();
		}
		if(null != menuListDataView){
			menuListDataView.ViewWillDisappear();
		}
		//チュートリアル中は操作を受け付けない
		if(false == TutorialManager.isTutorial) {
			// BACK_PANEL blocks all three buttons. LAND_PANEL enables purchase and ticket but not
			// AP recovery, and refreshes the land points. Any other type enables purchase and AP
			// recovery but not tickets.
			if(headerType == AppDefine.HEADER_TYPE.BACK_PANEL)
			{
				purchaseButton.SetRaycastTarget(false);
				apRepairButton.SetRaycastTarget(false);
				meltaniaTicketButton.SetRaycastTarget(false);
			}
			else if(headerType == AppDefine.HEADER_TYPE.LAND_PANEL)
			{
				purchaseButton.SetRaycastTarget(true);
				apRepairButton.SetRaycastTarget(false);
				meltaniaTicketButton.SetRaycastTarget(true);
				// ツキノランド交換アイテムの数値設定
				SetMeltaniaLandExchangeData();
			}
			else {
				purchaseButton.SetRaycastTarget(true);
				apRepairButton.SetRaycastTarget(true);
				meltaniaTicketButton.SetRaycastTarget(false);
			}
		}
		
		UpdateMenuButton();
		//ヘッダータイプが同じならアイテム表示のリセットをしない
		if(this.headerType != headerType && headerType != AppDefine.HEADER_TYPE.KEEP_PREV) {
			ShowEventInfo(false);
		}
	}
	
	public override void UpdateHeader(UserParamData userParamData)
	{
		base.UpdateHeader(userParamData);
		if(headerDataView != null) {
			headerDataView.HeaderDataSetting();
		}
	}
	
    public override void UpdateViewActionWillApper() {
		UpdateMenuButton();
	}
	
	private void UpdateMenuButton() {
	}
	
	protected override void OnBackButton() {
		if(ModalMonoManager.IsExist) {
			return;
		}
		
		base.OnBackButton();
	}
	
	public override void OnMenuButton() {
		if(null != menuListDataView){
			// Toggles the menu: an open menu is closed with its balloon animation removed, and a
			// closed one first has its banners built or refreshed.
			if(menuListDataView.isShow){
				menuListDataView.BollonAnimationDelete();
				menuListDataView.ViewWillDisappear();
			}
			else
			{
				// Banners are built only when none exist yet. If no event had started last time,
				// the dictionary stayed empty, so each opening retries the build.
				if(0 == createBannerDict.Count) {
					CheckEventOpen();
				}
				else {
					foreach(BannerDataView i in createBannerDict.Values) {
						i.ViewUpdate();
					}
				}
				
				// This check runs after CheckEventOpen and decides the banner area's final
				// visibility, overriding what CheckEventOpen set.
				if(false == Cache.mst.GetEventTypeStartCheck(AppDefine.EVENT_TYPE.NONE)) {
					tranEventDataParent.gameObject.SafeActive(false);
					gmoEventBalloon.SafeActive(false);
				}
				else {
					tranEventDataParent.gameObject.SafeActive(true);
					gmoEventBalloon.SafeActive(true);
				}
				
				menuListDataView.BollonAnimationActive();
				menuListDataView.ViewWillApper();
			}
		}
	}
	
	public void OnPurchaseButton() {
		// The purchase flow chains through callbacks: purchase info is initialised, pending item
		// consumption is checked, and only then is the purchase menu shown.
		PurchaseManager.instance.InitPurchaseInfo(EndPurchaseInit);
	}
	
	private void EndPurchaseInit() {
		PurchaseManager.instance.CheckItemConsume(ShowPurchaseMenu);
	}
	
	private void ShowPurchaseMenu() {
		PurchaseManager.instance.ShowPurchaseMenu();
	}
	
	public void OnRepairButton() {
		LifeRecoverManager.instance.ShowLifeRecoverMenu();
	}
	
	public void OnBuyTicketButton() {
		TsikinolandTicketRecoverManager.instance.OpenMeltanialandTicketBuyModal();
	}
	
	public void OnLiveButton() {
		PageManager.NewOpen("LIVE_MUSIC_SELECT", true);
	}
	
	public void OnGashaButton() {
		AppDebug.Log("OnGashaButton", "Develop");
		// The current panel is flagged isDestory before the gacha page opens; OnTarentButton does
		// the same.
		PanelController panel = PageManager.GetCurrentPanel<PanelController>();
		panel.isDestory = true;
		PageManager.NewOpen("GASHA_TOP", true);
	}
	
	public void OnTarentButton() {
		PanelController panel = PageManager.GetCurrentPanel<PanelController>();
		panel.isDestory = true;
		PageManager.NewOpen("TALENT_TOP", true);
	}
	
	public void OnApartmentButton() {
		PageManager.NewOpen("APARTMENT_TOP", true);
	}
	
	public void OnShopButton() {
		PageManager.NewOpen("SHOP_TOP", true);
	}
	
	public void OnStoryButton() {
		PageManager.NewOpen("DRAMA_TOP", true);
	}
	
	public void OnOtherButton() {
		PageManager.NewOpen("OTHER_TOP", true);
	}
	public void OnHomeButton() {
		PageManager.NewOpen("HOME_TOP", true);
	}
	
	public void OnDebugButton() {
		DisplayOption option = new DisplayOption("Prefabs/Modal/Debug/DebugMenuModal");
		ModalMonoManager.Open(option);
	}
	
	public void OnRankButtonDown() {
		if(null == expWindow) {
			expWindow = ExpWindowView.Create(Vector3.zero, rankButton.transform);
		}
		expWindow.ViewWillApper();
	}
	
	public void OnRankButtonRelease() {
		if(null != expWindow && true == expWindow.isShow){
			expWindow.ViewWillDisappear();
		}
	}
	
	public void OnTwitterButton(System.Action action = null) {
		MstTwitterCampaignData twitterData = Cache.user.param.twitterCampaignData;
		if(null == twitterData) {
			return;
		}
		
		// An already-sent campaign only shows a message modal. Otherwise the confirm modal opens
		// with RequestTwitterCampaingTweet as its confirm action.
		if(twitterData.isTweet) {
			ModalMonoManager.OpenMessageModal(
				AppTextData.GetText("OtherPage", 5003),
				AppTextData.GetText("OtherPage", 5004),
				BTN_TYPE.CLOSE, null, new BtnOption("閉じる", 2, null)
			); 
		}
		else {
			// Stored before the modal opens so the API response handler can call it later.
			apiSuccessAction = action;
			ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Other/TwitterConfirmCampaignModal"), true, (modal)=>{
				TwitterConfirmModalController controller = modal as TwitterConfirmModalController;
				if(null != controller) {
					controller.SetData(
						AppTextData.GetText("OtherPage", 5001),
						AppTextData.GetText("OtherPage", 5002, Cache.user.param.twitterCampaignData.apNum),
						Cache.user.param.twitterCampaignData.tweetText,
						RequestTwitterCampaingTweet
					);
				}
			});
		}
	}
	
	public override void ActivateHeaderButtons(bool isActive)
	{
		AppDebug.Log("ActivateHeaderButtons:" + isActive, "Develop");
		if(null != backButton) {
			backButton.SetRaycastTarget(isActive);
		}
		if(null != menuButton) {
			menuButton.SetRaycastTarget(isActive);
		}
		foreach(ButtonComponent item in buttonArray) {
			if(null != item) {
				item.SetRaycastTarget(isActive);
			}
		}
		if(null != rankButton) {
			rankButton.SetRaycastTarget(isActive);
		}
		if(null != apRepairButton) {
			apRepairButton.SetRaycastTarget(isActive);
		}
		if(null != purchaseButton) {
			purchaseButton.SetRaycastTarget(isActive);
		}
	}
	
	public override void ForceTargetButtonPush(int targetType)
	{
		// Home and any out-of-range index both run the home sequence. For example, if buttonArray
		// holds eight buttons, 2 runs the Talent sequence while -1 or 8 runs the Home one.
		if(targetType == (int)Menu.Home) {
			StartCoroutine(IEForcePushHomeButton());
		}
		else if(targetType >= 0 && targetType < buttonArray.Length) {
			StartCoroutine(IEForceTargetButton(targetType));
		}
		else {
			StartCoroutine(IEForcePushHomeButton());
		}
	}
	
	private IEnumerator IEForceTargetButton(int targetType)
	{
		menuButton.State = true;
		menuButton.enabled = true;
		AppScene scene = AppSceneManager.CurrentScene<AppScene>();
		// ShowMarker returns a copy of the menu button under an arrow marker, and that copy's
		// button only sets isPushed when pressed.
		GameObject copy = ContentsBehaviour<TutorialManager>.Instance.ShowMarker(
			menuButton, TutorialManager.MARKER_TYPE.UPPER_ARROW, new Vector2(70F, 100F), true, 
			scene.frontCamera, TutorialManager.SHADOW_TYPE.WHITE);
		ButtonComponent copiedMenuButton = copy.GetComponentInChildren<ButtonComponent>();
		copiedMenuButton.SetRaycastTarget(true);
		bool isPushed = false;
		copiedMenuButton.SetBtnInit(()=>{
			isPushed = true;
		});
		while(isPushed == false) {
			yield return null;
		}
		menuListDataView.ViewWillApper();
		if(buttonArray.Length > targetType && null != buttonArray[targetType]) {
			GameObject target = buttonArray[targetType].gameObject;
			// After the menu opens, this waits 0.55 s and then until the target's local x and y
			// are unchanged across one frame, so the marker lands on the settled position.
			yield return new WaitForSeconds(0.55F);
			Transform trnTarget = target.transform;
			while(true)
			{
				Vector2 prePos = trnTarget.localPosition;
				yield return null;
				if(prePos.x == trnTarget.localPosition.x && prePos.y == trnTarget.localPosition.y) {
					break;
				}
			}
			// One more frame passes before the cover is hidden and the target marker is shown.
			yield return null;
			ContentsBehaviour<TutorialManager>.Instance.HideCover(true);
			copy = ContentsBehaviour<TutorialManager>.Instance.ShowMarker(
				target, TutorialManager.MARKER_TYPE.RIGHT_ARROW, 150F, true, 
				scene.frontCamera, TutorialManager.SHADOW_TYPE.WHITE);
			// The copy may carry the button on its root or on a child, so both are checked.
			copiedMenuButton = copy.GetComponent<ButtonComponent>();
			if(null == copiedMenuButton) {
				copiedMenuButton = copy.GetComponentInChildren<ButtonComponent>();
			}
			copiedMenuButton.SetRaycastTarget(true);
			SetMenuButtonAction(copiedMenuButton, targetType, false);
		}
	}
	
	private IEnumerator IEForcePushHomeButton()
	{
		AppScene scene = AppSceneManager.CurrentScene<AppScene>();
		int targetType = (int)Menu.Home;
		// Unlike IEForceTargetButton, this marks the Home button directly, without waiting for the
		// menu to open.
		GameObject copy = ContentsBehaviour<TutorialManager>.Instance.ShowMarker(
			buttonArray[targetType], TutorialManager.MARKER_TYPE.UPPER_ARROW, new Vector2(20F, 80F), true, 
			scene.frontCamera, 
			TutorialManager.SHADOW_TYPE.WHITE);
		ButtonComponent copiedMenuButton = copy.GetComponent<ButtonComponent>();
		if(null == copiedMenuButton) {
			copiedMenuButton = copy.GetComponentInChildren<ButtonComponent>();
		}
		copiedMenuButton.SetRaycastTarget(true);
		SetMenuButtonAction(copiedMenuButton, targetType, false);
		yield return null;
	}
	
	/// <summary>
	/// TwitterCampaingTweetAPIリクエスト
	/// </summary>
	private void RequestTwitterCampaingTweet() {
		ApiAccessRapper accessRapper = new ApiAccessRapper();
		// Sends only the campaign id; the response goes to ResponseSuccesseTwitterCampaingTweet.
		IDictionary<object,object> args = new Dictionary<object,object> {
			{"twitter_campaign_id", Cache.user.param.twitterCampaignData.twitterCampaignId},
		};
		accessRapper.RequestApiAccess(
			"twitter/campaign/tweet",
			args,
			ResponseSuccesseTwitterCampaingTweet,
			true
		);
	}
	
	private void ResponseSuccesseTwitterCampaingTweet(ServerAccess access, AppData data) {
		// Refreshes the header from the updated user params, then shows the AP reward wrapped in
		// the red colour format.
		UpdateHeader(Cache.user.param);
		
		string apString = string.Format(AppDefine.FORMAT_TEXT_COLOR, AppDefine.ITEM_RED_COLOR16, Cache.user.param.twitterCampaignData.apNum);
		ModalMonoManager.OpenMessageModal(
			AppTextData.GetText("OtherPage", 5003),
			AppTextData.GetText(
				"OtherPage",
				5005,
				apString),
			BTN_TYPE.CLOSE,
			null,
			new BtnOption("閉じる", 2, null));
		
		// The stored callback runs once. isTweet is set so the next OnTwitterButton shows the
		// already-sent message, and then the callback is cleared.
		if(null != apiSuccessAction) {
			apiSuccessAction();
		}
		
		MstTwitterCampaignData twitterData = Cache.user.param.twitterCampaignData;
		if(null != twitterData) {
			twitterData.isTweet = true;
		}
		apiSuccessAction = null;
	}
	
	public void ShowEventInfo(bool active, int eventId = 0) {
		// Fills priceArray from the event's exchange materials. With two materials and three
		// slots, slots 0 and 1 show their items with the user's count (0 if the user has none) and
		// slot 2 is hidden; materials beyond the slot count are not shown.
		if(true == active) {
			//ここで有効なやつだけを頭に持ってくるAPI
			List<MstExchangeMaterialData> list = Cache.mst.GetExchangeMaterialList(eventId);
			if(0 < list.Count) {
				int iMax = priceArray.Length;
				for(int i = 0;i < iMax;i++) {
					bool isInactive = true;
					priceArray[i].Initialize();
					priceArray[i].SetCacheType(Cache.CACHE_TYPE.SCENE);
					if(i < list.Count) {
						MstItemData itemData = list[i].item; 
						if(null != itemData) {
							isInactive = false;
							
							int itemCount = 0;
							UserItemDataBase userItemData = Cache.user.GetEventItem(itemData.itemId);
							if(null != userItemData) {
								itemCount = userItemData.itemCount;
							}
							priceArray[i].SetData(list[i].item, itemCount);
						}
					}
					
					if(isInactive) {
						priceArray[i].ViewWillDisappear();
					}
				}
			}
			else {
				// An event with no exchange materials hides the info panel as if active were
				// false.
				active = false;
			}
		}
		
		// With active false, the slots are left as they were and only the parent object is hidden.
		gmoEventInfo.SafeActive(active);
	}
	
	public void SetMeltaniaLandExchangeData() {
		// とったチップイベントポイントを持ってくる。
		UserItemDataBase userItemData = Cache.user.GetConsumableItem(AppDefine.MELTANIA_POINT_ITEM_ID);
		int itemCount = 0;
		MstItemData itemData = null;
		
		// A user without the item still sees it, with count 0 and data taken from master data.
		if(null != userItemData)
		{
			itemCount = userItemData.itemCount;
			itemData = userItemData.itemData;
		}
		else
		{
			itemData = Cache.mst.GetItemData(AppDefine.MELTANIA_POINT_ITEM_ID);
		}
		landExchangePt.InitItemData(itemData, itemCount, null, null);
	}
}

/*
 * Drives the gacha top screen: it fetches the list of gachas from the server, shows them in a
 * snapping scroll view, and rebuilds the roll buttons, schedule, point-exchange and pickup widgets
 * whenever a different gacha settles in the centre. The normal path runs gacha/top, then preload,
 * a one-frame-deferred first centring, a roll button, a confirmation modal, gacha/result, a
 * resource download and finally the GASHA_EFFECT page. A tutorial variant fills the list locally
 * from the tutorial group options instead of calling gacha/top. It allows only the first normal
 * button and sends the pick through tutorial/step/done before rejoining the same result handler.
 * targetGashaData, set by CenterChangedAction, is the shared state that every button handler and
 * both result handlers read.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Syrobex;


public class GashaTopPanelController : PanelController, ITutorial
{
	#region TutorialViewAction

	/// <summary>
	/// Count handed to each TutorialGashaData and later used as the roll count of the tutorial
	/// result.
	/// </summary>
	const int TUTORIAL_GASHA_COUNT = 6;
	const int TUTORIAL_GASHA_PAYMENT_ID = 0;
	const int TUTORIAL_GASHA_NEED_STONE = 0;

	/// <summary>チュートリアル実行済みか</summary>
	private bool isTutorialExeced = false;

	/// <summary>
	/// Tutorial counterpart of ViewActionPrep: starts from an empty GashaTopApiData rather than
	/// calling gacha/top, clears the executed flag so the button works again, and hides every
	/// normal button before the list is filled.
	/// </summary>
	public void TutorialViewActionPrep() {
		topApiData = new GashaTopApiData();
		isTutorialExeced = false;
		this.CreateLinkPrefabs();
		var cnt = this.normalGashaButtonList.Length;
		for (int i = 0; i < cnt; i++ ) {
			this.normalGashaButtonList[i].SafeActive(false);
		}
		this.TutorialSuccessedGashaTopApi();
	}
	/// <summary>
	/// Runs the normal instantiate and then swaps the scroll's centre callback for the tutorial
	/// one; the history button is hidden first.
	/// </summary>
	public void TutorialViewActionInstantiate() {
		AppDebug.Log( "TutorialViewActionInstantiate:"+topApiData.gashaDataList.Count, "Develop" );
		this.btnGashaHistory.SafeActive(false);
		this.ViewActionInstantiate();
		this.centerGasha.centerChangedAction = this.TutorialCenterChangedAction;
	}

	/// <summary>
	/// Does the normal centre handling, then leaves only the first normal button visible and points
	/// it at the tutorial handler, so no other roll count can be chosen.
	/// </summary>
	void TutorialCenterChangedAction(GameObject center)
	{
		this.CenterChangedAction(center);
		var cnt = this.normalGashaButtonList.Length;
		for (int i = 0; i < cnt; i++ ) {
			this.normalGashaButtonList[i].SafeActive((i == 0) ? true : false);
		}
		this.normalGashaButtonList[0].Button.BtnInit(OnPushTutorialGashaButton);
	}

	/// <summary>
	/// Normal appear handling comes first so the list views exist before the tutorial step rewires
	/// the buttons and shows guidance.
	/// </summary>
	public void TutorialViewActionWillApper() {
		this.ViewActionWillApper();
		this.PlayTutorialStep();
	}
	public void TutorialViewActionDidApper() {
		this.ViewActionDidApper();
	}
	public void TutorialViewActionWillDisappear() {
		this.ViewActionWillDisappear();
	}

	/// <summary>
	/// Builds one tutorial gacha entry per tutorial group option, all with the same count and
	/// payment id, then moves on to the stone check, which ends the prep phase.
	/// </summary>
	void TutorialSuccessedGashaTopApi() {
		AppDebug.Log("TutorialSuccessedGashaTopApi", "Develop" );
		List<int> idList = new List<int>();
		foreach (var item in Syrobex.TutorialGroupSetting.Instance.options) {
			idList.Add(item.id);
		}

		foreach (var item in idList) {
			var gashaData = new TutorialGashaData(item, TUTORIAL_GASHA_COUNT, TUTORIAL_GASHA_PAYMENT_ID);
			topApiData.gashaDataList.Add (gashaData);
		}
		AppDebug.Log("DispGachaList:" + topApiData.gashaDataList.Count, "Develop" );
		this.TestGetGashaStone();
	}

	/// <summary>
	/// デバッグ用。足りない場合チュートリアルガシャを引く為の石を用意する。
	/// </summary>
	void TestGetGashaStone()
	{
		// 引くのに必要な石数
		int payStone = TUTORIAL_GASHA_NEED_STONE;

		// With a requirement of 0, a user holding 0 stones takes the else branch and prep finishes
		// without a request.
		if (Cache.user.param.stone < payStone) {
			List<IDictionary<object, object>> itemList = new List<IDictionary<object, object>>();

			int itemId = 3;
			IDictionary<object, object> item = new Dictionary<object, object>()
			{
				{ "item_id", itemId },
				{ "num", payStone },
			};
			itemList.Add(item);

			IDictionary<object, object> param = new Dictionary<object, object>()
			{
				{ "message", "デバッグツールからの追加" },
				{ "mail", false },
			};
			param.Add("items", itemList);

			this.RequestApiAccess("tools/item/get", param
				, (ServerAccess _access, AppData _data) => {
					this.ViewPreped();
				}, null, null, Access.LOADER_TYPE.Normal
			);
		}
		else {
			this.ViewPreped();
		}
	}


	/// <summary>
	/// Wires every normal button to the tutorial handler and shows only the first, then picks
	/// guidance by tutorial step. GASHA plays the description coroutine; SHOW_TALENT and OPEN_MENU
	/// share one navigation message whose tap runs TutorialOpenMenu; any other step only gets the
	/// button setup.
	/// </summary>
	void PlayTutorialStep()
	{
		var cnt = this.normalGashaButtonList.Length;
		for (int i = 0; i < cnt; i++ ) {
			this.normalGashaButtonList[i].Button.BtnInit(OnPushTutorialGashaButton);
			this.normalGashaButtonList[i].SafeActive((i == 0) ? true : false);
		}

		switch (TutorialManager.tutorialStep) {
		case TutorialManager.TUTORIAL_STEP.GASHA://ガシャ
			StartCoroutine(this.ITutorialGashaDescription());
			break;
		case TutorialManager.TUTORIAL_STEP.SHOW_TALENT://略歴
		case TutorialManager.TUTORIAL_STEP.OPEN_MENU://メニューボタン
			string naviMessage = AppTextData.GetText(AppTextData.FLAG.TUTORIAL, 3101);
			ContentsBehaviour<TutorialManager>.Instance.ShowNavigation(naviMessage, new Vector2(0.4f, 0.5f), TutorialOpenMenu, true);
			break;
		}
	}
	/// <summary>
	/// Reports the OPEN_MENU step as done, and only in that callback moves on. It does this by
	/// pushing the talent tab in the header when an AppScene is current, or by opening the TALENT
	/// page otherwise.
	/// </summary>
	void TutorialOpenMenu() {
		ContentsBehaviour<TutorialManager>.Instance.RequestStepDone(TutorialManager.TUTORIAL_STEP.OPEN_MENU, () => {
			var appScene = AppSceneManager.CurrentScene<AppScene>();
			if (appScene != null) {
				var menuIndex = (int)AppDefine.TAB_BTN_INDEX.TAB_TALENT;
				appScene.headerCtrl.ForceTargetButtonPush(menuIndex);
			}
			else {
				PageManager.Open("TALENT");
			}
		});
	}

	/// <summary>
	/// Order matters: the white shadow is shown and given half a second to fade in, then the
	/// navigation message coroutine is awaited, and only after that is the overlay cleared for the
	/// sub-tutorial image.
	/// </summary>
	IEnumerator ITutorialGashaDescription()
	{
		ContentsBehaviour<TutorialManager>.Instance.ShowShadow(TutorialManager.SHADOW_TYPE.WHITE);
		yield return new WaitForSeconds(0.5f);//影の遷移待ち
		yield return StartCoroutine(PlayTutorialNaviMessage(AppTextData.GetText(AppTextData.FLAG.TUTORIAL, 2001), new Vector2(0.6f, 0.5f)));

		ContentsBehaviour<TutorialManager>.Instance.HideAll();
		yield return StartCoroutine(PlaySubTutorialImage("TUTORIAL_GASHA", false));
	}

	/// <summary>
	/// isTutorialExeced makes repeated taps after a successful result do nothing. The cover stays
	/// up while the modal is open and is dropped only on cancel. The modal title falls back to a
	/// fixed string when text id 2000 is empty.
	/// </summary>
	void OnPushTutorialGashaButton() {
		if (this.isTutorialExeced) return;
		gmoCover.SafeActive(true);

		AppData data = TreeData.Map;
		string str = AppTextData.GetText(AppTextData.FLAG.TUTORIAL, 2000);
		if (string.IsNullOrEmpty(str)) {
			str = "チュートリアルガシャ";
		}
		data["title"] = str;

		StoneConsumptionModalController.OpenModal(
			AppDefine.STONE_MODAL_PATTERN.GASHA,
			TUTORIAL_GASHA_NEED_STONE,
			new BtnOption("OK", (int)BtnOption.BTNTAG.OK, () => {
				this.ExexTutorialGasha();
			}),
			new BtnOption("キャンセル", (int)BtnOption.BTNTAG.CANCEL, () => {
				gmoCover.SafeActive(false);
			}),
			data
		);
	}

	/// <summary>
	/// Saves the chosen tutorial group locally before the request, sets the scene's toast lock, and
	/// sends step 21 with the centred gacha's id as the selection.
	/// </summary>
	void ExexTutorialGasha()
	{
		AppScene appScene = AppSceneManager.CurrentScene<AppScene>();
		if (null != appScene) {
			appScene.isLockShowToast = true;
		}

		TutorialManager.SaveSelectedTutorialGroup(targetGashaData.gashaId);

		IDictionary<object, object> param = new Dictionary<object, object>()
		{
			{ "step_no", 21 },
			{ "select_no", targetGashaData.gashaId },
		};
		this.RequestApiAccess( "tutorial/step/done", param,
			this.TutorialSuccessedGashaResultApi,
			null, null, Access.LOADER_TYPE.Normal
		);
	}

	/// <summary>
	/// Marks the tutorial gacha as executed and hides the tutorial overlay. It then downloads the
	/// group's tutorial resources and the result resources before handing the same response to
	/// SuccessedGashaResultApi, which opens the effect page.
	/// </summary>
	void TutorialSuccessedGashaResultApi(ServerAccess access, AppData appData) {
		TutorialManager.SaveSelectedTutorialGroup(targetGashaData.gashaId);
		this.isTutorialExeced = true;
		ContentsBehaviour<TutorialManager>.Instance.HideAll();

		var downloader = new ResourceDownLoad((_keeper) => {
			this.SuccessedGashaResultApi(access, appData);
		});

		downloader.isCantCancel = true;
		//DB取得できないのでチュートリアル通る
		downloader.SetThroughTutorial(true);
		downloader.AddTutorialResource(targetGashaData.gashaId);

		// Items are read only when action contains get_items with an item array; otherwise the
		// result resource list is built from an empty list.
		var gashaItems = new List<GetGashaItem>();
		if (appData["action"].ContainsKey("get_items")) {
			var items_ = appData["action"]["get_items"];
			if (items_.ContainsKey("item")) {
				foreach (AppData item in items_["item"].getArray) {
					gashaItems.Add(new GetGashaItem(item));
				}
			}
		}

		downloader.AddGashaResultResource(new ResultGashaData(gashaItems, null, TUTORIAL_GASHA_COUNT, null, null, null));
		ContentsBehaviour<AccessMonoManager>.Instance.AccessKeeperSet(downloader,Access.LOADER_TYPE.DownloadProgress, Access.LOADER_TYPE.DownloadProgress);
	}

	#endregion

	#region BaseFunc
	/// <summary>
	/// Normal buttons are indexed by LinkPrefab numbers 0-9 and charge buttons by numbers 10 and
	/// up; SetGashaButton fills both with one shared counter.
	/// </summary>
	[SerializeField]
	private GashaButton[] normalGashaButtonList;//無料含む通常ボタンのリスト
	[SerializeField]
	private GashaButton[] chargeGashaButtonList;//有料ボタンのリスト
	[SerializeField]
	private Text txtFreeStoneLabel;//無料石の数
	[SerializeField]
	private Text txtChargeStoneLabel;//有料石の数
	[SerializeField]
	private GameObject objNormalGashaButtons;//通常天井ガシャ
	[SerializeField]
	private GameObject objChargeGashaButtons;//ステップガシャ
	[SerializeField]
	private GameObject objTermRoot;//期間のルート
	[SerializeField]
	private Text txtTerm;//期間
	[SerializeField]
	private Text txtTermSub;//期間
	[SerializeField]
	private GameObject ssArea;//滞在率が出てるとこ
	[SerializeField]
	private ButtonComponent btnASCT;
	[SerializeField]
	private ButtonComponent btnGashaProb;//確率ボタン
	[SerializeField]
	private ButtonComponent btnTalentInfo;//略歴ボタン
	[SerializeField]
	private ButtonComponent btnGashaHistory;//ガシャ履歴ボタン
	[SerializeField]
	private CenterOnChild centerGasha;//中央処理のスクロール
	[SerializeField]
	private UniScrollRect scrollRect;//ガシャが寄ってくる制限のかかるスクロールビュー
	[SerializeField]
	private CanvasGroup frontViews;
	[SerializeField]
	private GameObject gmoCover;
	[SerializeField]
	private GashaLimitTicketDataView limitTicketView;
	[SerializeField]
	private ButtonComponent btnInfo;
	[SerializeField]
	private GashaTopGashaGroupDataView gashaGroupDataView;
	[SerializeField]
	[DisplayName("Pt交換ボタン")]
	private GashaExchangePointButton exchangePointButton;
	[SerializeField]
	private GameObject nomalGashaTopObject;
	[SerializeField]
	private GameObject stepGashaTopObject;
	[SerializeField]
	private GashaStepViewController stepViewController;
	[SerializeField]
	private ButtonComponent stepGashaButton;
	/// <summary>
	/// Background path last passed to PageManager; reset to empty on the first prep.
	/// </summary>
	string lastSetBgImage = string.Empty;
	string defaultBgImage = string.Format("gasha/background/background_default.png");
	#endregion

	#region parameters
	private GashaData targetGashaData;//現在のガシャデータ
	/// <summary>
	/// Keyed by the gacha's position in topApiData.gashaDataList, the same key used by
	/// gashaDataDict and matching the scroll's centerIdx.
	/// </summary>
	private Dictionary<int, GashaTopListDataView> dataViews = new Dictionary<int, GashaTopListDataView>();//目次データ
	/// <summary>
	/// Gacha to centre first, taken from a banner or MstGashaData argument; 0 means no preference.
	/// </summary>
	private int refarenceGashaId;//参照用ガシャID
	private int selectRollCount;//現在選択中の回転数
	private HeaderController headerController;
	private bool isShowFirstGasha;
	private const string effectPanelPath = "Prefabs/Gasha/Pages/GashaEffectPanel";
	private GashaTopApiData topApiData;
	private ResultGashaData resultData;
	/// <summary>
	/// Both start at -1 so the first centred item never matches and always gets a full setup.
	/// </summary>
	private int currentIndex = -1;
	private int beforeIndex = -1;
	private Dictionary<int, GashaData> gashaDataDict = new Dictionary<int, GashaData>();

	#endregion

	/// <summary>
	/// Registers the effect panel bundle before any prep can queue effectPanelPath for preload.
	/// </summary>
	void Awake()
	{
		RegistAssetBunlde();
	}
	/// <summary>
	/// On the first display it wires drag callbacks, reads the header and the reference gacha id,
	/// and starts gacha/top; base prep is resumed from SuccessedGashaTopApi. Later displays reuse
	/// the loaded data and go straight to ViewPreped.
	/// </summary>
	protected override void ViewActionPrep()
	{
		if (!displayed) {
			scrollRect.onBeginDrag = OnBeginDrag;
			scrollRect.onEndDrag = OnEndDrag;
			lastSetBgImage = string.Empty;
			var appScene = AppSceneManager.CurrentScene<AppScene>();
			headerController = appScene.headerCtrl;
			// If both a banner and an MstGashaData argument are given, the MstGashaData id is read
			// last and wins.
			if (this.GetArgument<BannerData>() != null) {
				var banner = this.GetArgument<BannerData>();
				if (banner.transition_param.ContainsKey ("gacha_id")) {
					refarenceGashaId = (int)banner.transition_param ["gacha_id"];
				}
			}
			if (this.GetArgument<MstGashaData> () != null) {
				refarenceGashaId = this.GetArgument<MstGashaData>().gashaId;
			}
			CreateLinkPrefabs();
			this.AccessTopApi();
		} else {
			this.ViewPreped();
		}
	}
	/// <summary>
	/// Queues the gacha resources and, for each list entry, the default background plus that
	/// gacha's images; the effect panel bundle is queued once at the end. All entries use the panel
	/// cache type.
	/// </summary>
	protected override void AddPreloadResource(ref ResourceDownLoad downloader)
	{
		downloader.AddGashaResource(topApiData);
		foreach ( var gashaData in topApiData.gashaDataList )
		{
			downloader.AddImage(defaultBgImage, false, isTempCache: false, cacheType: Cache.CACHE_TYPE.PANEL);
			downloader.AddGashaImage(Cache.mst.GetGashaData(gashaData.gashaId));
		}
		downloader.AddAssetBundle(effectPanelPath, Cache.ASSETBUNDLE_CACHE_TYPE.OTHER, true, cacheType:Cache.CACHE_TYPE.PANEL);
	}

	/// <summary>
	/// Queues the big background, detail and frame images for a card, plus the SD prefab when
	/// GetCostumeData returns data for awakingCount.
	/// </summary>
	void AddCardResoruce(ref ResourceDownLoad downloader, MstCardData cardData, int awakingCount)
	{
		downloader.AddImage(cardData.GetCardBackGroundBigImage (awakingCount)
			,false,false, cacheType:Cache.CACHE_TYPE.PANEL);
		downloader.AddImage(cardData.GetCardDetailImageFilePath(awakingCount),
			false,false, cacheType:Cache.CACHE_TYPE.PANEL);
		downloader.AddImage(cardData.GetCardBackGroundFrameImage(awakingCount)
			,false,false, cacheType:Cache.CACHE_TYPE.PANEL);
		var cardCostumeData = Cache.mst.GetCostumeData(awakingCount);
		if ( cardCostumeData != null ) {
			downloader.AddUnityAsset(cardCostumeData.sdCharaPrefabPath, true, Cache.CACHE_TYPE.PANEL);
		}
	}
	/// <summary>
	/// Buttons are bound only on the first display; btnASCT and btnGashaHistory are optional and
	/// skipped when unset.
	/// </summary>
	protected override void ViewActionInstantiate()
	{
		if (!displayed) {
			this.SetButtonAction(btnInfo, OnClickInfo);
			this.SetButtonAction (stepGashaButton, OnGashaStepButton);
			btnTalentInfo.SetBtnInit(OnTalentInfo, true);
			btnGashaProb.SetBtnInit(OnProbButton, true);
			if (btnASCT != null) {
				btnASCT.BtnInit(new BtnOption(AppTextData.GetText(AppTextData.FLAG.GASHA, 1004), (int)BtnOption.BTNTAG.OK, OnASCTButton));
			}
			if (btnGashaHistory != null) {
				btnGashaHistory.BtnInit(OnGashaHistory);
			}
		}
		base.ViewActionInstantiate();
	}
	/// <summary>
	/// On the first display it rebuilds the scroll children, one list view per gacha, and stores
	/// each entry in gashaDataDict under its index. It picks the initial background and opens any
	/// pending point-exchange dialogs. The background uses the reference gacha's master data, or
	/// the first listed gacha's when no reference is set.
	/// </summary>
	protected override void ViewActionWillApper()
	{
		if (!displayed) {
			centerGasha.transform.DestroyChildren();
			MstGashaData selectMstGasha = null;
			if ( refarenceGashaId != 0 ) {
				selectMstGasha = Cache.mst.GetGashaData(refarenceGashaId);
			}
			GashaData gashaData = null;
			for ( var i=0;i<topApiData.gashaDataList.Count;++i ) {
				gashaData = topApiData.gashaDataList[i];
				if ( selectMstGasha == null ) {
					selectMstGasha = Cache.mst.GetGashaData(gashaData.gashaId);
				}
				GashaTopListDataView.Load<GashaTopListDataView>("Prefabs/Gasha/Parts/GashaTopListDataView", centerGasha.transform, (GashaTopListDataView dataView) => {
					var localIndex = i;
					dataView.SetData(gashaData, () => {
						this.OnClickBanner(localIndex);
					}, localIndex);
					dataView.ViewWillApper();
					dataViews.Add(localIndex, dataView);
				}, Cache.CACHE_TYPE.PANEL);
				// gashaDataDict.Add throws on a duplicate key, so this block relies on running
				// once per panel instance, which the displayed check above enforces.
				gashaDataDict.Add(i ,gashaData);
			}
			centerGasha.centerChangedAction = CenterChangedAction;
			var pageCtrl = PageManager.Instance.currentPageCtrl as GashaPageController;
			pageCtrl.SetBackGroundEffect(GashaPageController.EFFECT_TYPE.TOP);
			OpenChangePointDialog();
			//チュートリアルの場合はnullが入るので現状のまま
			if ( selectMstGasha != null ) {
				this.ChangeBackGround(selectMstGasha, false);
			}
		}
		base.ViewActionWillApper();
	}
	/// <summary>
	/// SetFirstShowGasha is deferred one frame; until it sets isShowFirstGasha, CenterChangedAction
	/// only updates list highlighting.
	/// </summary>
	protected override void ViewActionDidApper()
	{
		base.ViewActionDidApper();
		this.CallbackWaitForFrame(SetFirstShowGasha, 1);
	}
	/// <summary>
	/// Clearing resultData lets the next gacha result build a new result and open the effect page
	/// again.
	/// </summary>
	protected override void ViewActionWillDisappear()
	{
		resultData = null;
		base.ViewActionWillDisappear();
	}

	private void CreateLinkPrefabs()
	{
		foreach ( var linkPrefab in base.transform.GetComponentsInChildren<Syrobex.LinkPrefab>(true) ) {
			linkPrefab.Create(this.OnCreateLinkPrefab);
		}
	}

	/// <summary>
	/// Numbers 1000 and up are ignored, 10 to 999 go to the charge list at Number % 10, and lower
	/// numbers go straight to the normal list. For example, 12 goes to charge button 2 and 3 to
	/// normal button 3.
	/// </summary>
	private void OnCreateLinkPrefab(Syrobex.LinkPrefab linkPrefab, GameObject gmo)
	{
		if ( linkPrefab.Number >= 1000 ) return;
		var rariView = gmo.GetComponent<RarityView>();
		if ( linkPrefab.Number >= 10 ) {
			var idx = linkPrefab.Number % 10;
			this.chargeGashaButtonList[idx].gashaRarityView = rariView;
		} else {
			this.normalGashaButtonList[linkPrefab.Number].gashaRarityView = rariView;
		}
	}

	private void SetFirstShowGasha()
	{
		//通常起動の場合
		if ( refarenceGashaId == 0 ) {
			//CenterChangeActionが動かないとこれが起動しないため、もろ動かす
			CenterChangedAction(centerGasha.centeredObject);
		}else {
			// Finds the list position of the reference gacha and falls back to 0 when it is
			// absent. For example, ids [5, 8, 9] with reference 8 give 1, and reference 7 gives 0.
			var flag = true;
			var scrollIdx = 0;
			foreach ( var data in topApiData.gashaDataList ) {
				if ( flag && data.gashaId == refarenceGashaId ) {
					flag = false;
					break;
				}
				scrollIdx++;
			}
			if ( flag ) {
				scrollIdx = 0;
			}
			centerGasha.CenterOn(scrollIdx);
		}
		isShowFirstGasha = true;
	}
	/// <summary>
	/// Always moves the highlight: the previously centred view loses its centre state and stops its
	/// effect, and the new one gets OnCenter. The full rebuild of buttons and background happens
	/// only after the first gacha is shown, while the scroll is at rest, and only when the centred
	/// index differs from the last one handled.
	/// </summary>
	private void CenterChangedAction(GameObject obj)
	{
		if ( obj == null ) return;
		var topListData = obj.GetComponent<GashaTopListDataView>();
		if ( dataViews.ContainsKey(currentIndex) ) {
			dataViews[currentIndex].OnCenterChange();
			dataViews[currentIndex].StopEffect();
		}
		if ( dataViews.ContainsKey(topListData.index) ) {
			dataViews[topListData.index].OnCenter();
		}
		currentIndex = topListData.index;

		if ( !isShowFirstGasha || centerGasha.isMoving ) {
			return;
		}
		var scrollIdx = centerGasha.centerIdx;
		if (beforeIndex == scrollIdx)
		{
			return;
		}
		dataViews[currentIndex].PlayEffect();
		targetGashaData = gashaDataDict[scrollIdx];
		SetCommonButton();
		// Step gachas hide the normal button block and let the step view build its own buttons
		// from targetGashaData.
		if ( !gashaDataDict[scrollIdx].isStepGasha ) {
			this.nomalGashaTopObject.SetActive(true);
			this.stepGashaTopObject.SetActive(false);
			this.SetGashaButton();
		}else {
			this.nomalGashaTopObject.SetActive(false);
			this.stepGashaTopObject.SetActive(true);
			this.stepViewController.CreateStepView(targetGashaData);
		}
		var mastData = Cache.mst.GetGashaData(gashaDataDict[scrollIdx].gashaId);
		ChangeBackGround(mastData);
		beforeIndex = scrollIdx;
	}
	/// <summary>
	/// A null master record falls back to the default background, so a gacha missing from master
	/// data still gets a background.
	/// </summary>
	private void ChangeBackGround(MstGashaData gashaData, bool isEffect = true)
	{
		var backGroundUrl = gashaData != null ? gashaData.gashaBgImage : defaultBgImage;
		ContentsBehaviour<PageManager>.Instance.ChangeBackGround(backGroundUrl, isEffect);
		lastSetBgImage = backGroundUrl;
	}
	//開催日付設定
	private void SetDurationDate( MstGashaData mGasha
		, MstGashaScheduleData mGashaSchedule
	) {
		// With schedule display on, the term root shows only when a schedule record exists,
		// labelled with its end date. With it off, the fixed always-open text is shown. A missing
		// master record only resets the background.
		if(mGasha != null) {
			if(mGasha.isShowSchedule) {
				if(mGashaSchedule == null) {
					objTermRoot.SafeActive(false);
				} else {
					objTermRoot.SafeActive(true);
					var endPeriod = AppUtility.FormatDateString(mGashaSchedule.validTo);
					txtTerm.SetLabel( endPeriod + "まで" );
				}
			} else {
				var inGashaTermUnsetText = "常に開催されているガシャです";
				AppTextData.SetText(ref inGashaTermUnsetText, AppTextData.FLAG.GASHA, 1105);
				txtTerm.SetLabel(inGashaTermUnsetText);
				//ここでクリアしないと、ずっと表示されてしまう
				txtTermSub.SetLabel(string.Empty);
			}
		} else {
			this.ChangeBackGround(null);
		}
		//チュートリアルだったら隠す
		if ( TutorialManager.isTutorial ) {
			objTermRoot.SafeActive(false);
		}
	}
	//ガシャpt交換のボタン設定
	private void SetGashaPoint( MstGashaScheduleData mGashaSchedule) {
		if ( null != this.exchangePointButton ) {
			//ここは一応Nullでも動くはず
			var mGashaPoint = Cache.mst.GetGashaPointData(mGashaSchedule != null ? mGashaSchedule.gashaPointId : 0);
			if ( mGashaPoint == null || !mGashaPoint.isLimit ) {
				this.exchangePointButton.Disable();
			}else {
				this.exchangePointButton.Enable();
				this.exchangePointButton.SetData(mGashaPoint, this.OnExchangeButton);
			}
		}
	}

	/// <summary>
	/// The talent-info button is shown only when the target gacha has at least one pickup card id.
	/// </summary>
	private void SetPickUp() {
		if (targetGashaData.pickupCardIds != null ) {
			this.btnTalentInfo.gameObject.SetActive(0 < targetGashaData.pickupCardIds.Count);
		}else{
			this.btnTalentInfo.gameObject.SetActive(false);
		}
	}

	private void SetButtonAction(ButtonComponent btn, Action clicked)
	{
		if ( btn != null ) {
			btn.BtnInit(clicked);
		}
	}

	/// <summary>
	/// 10回/5回/1回ガシャボタンの設定
	/// </summary>
	private void SetGashaButton()
	{
		//一回全部SetActiveしてからじゃないと、それぞれのスクリプトで設定したSetActiveが動かなくなる
		var cnt = normalGashaButtonList.Length;
		for (int i = 0; i < cnt; i++)
		{
			normalGashaButtonList[i].SafeActive(false);
		}
		cnt = chargeGashaButtonList.Length;
		for (int i = 0; i < cnt; i++)
		{
			chargeGashaButtonList[i].SafeActive(false);
		}
		this.objNormalGashaButtons.SafeActive(false);
		this.objChargeGashaButtons.SafeActive(false);

		int idx = 0;
		var mst = Cache.mst.GetGashaData(targetGashaData.gashaId);
		//回転数は引っ張ってこないといけない為、Dictionaryで管理してる
		foreach (var rollInfo in targetGashaData.GetRollInfo()) {
			var rollCnt = rollInfo.Key;//回転数
			var rollId = rollInfo.Value;//支払い方法
			MstGashaPaymentData gashaPayment = null;
			MstItemData itemData = null;
			var needCnt = 0;

			// When the payment id has no master entry, the button is shown with item 1 and a cost
			// of 0.
			if (Cache.mst.gashaPayment.ContainsKey(rollId)) {
				gashaPayment = Cache.mst.gashaPayment[rollId];
				needCnt = gashaPayment.num;
				itemData = Cache.mst.GetItemData(gashaPayment.itemId);
			}
			else {
				itemData = Cache.mst.GetItemData(1);
				needCnt = 0;
			}
			// Only charge-item payments refresh the free and paid stone labels, from the user
			// cache.
			if ( itemData.itemType == AppDefine.ITEM_TYPE.GAME_MONEY_CHARGE ) {
				this.objChargeGashaButtons.SafeActive(true);
				chargeGashaButtonList[idx].SetGashaButton(rollCnt, needCnt, targetGashaData, mst, itemData);
				SetButtonAction( chargeGashaButtonList[idx].Button, () => {
					OnGashaButton(rollCnt);
				});

				txtFreeStoneLabel.SetLabel(string.Format("{0}個", Cache.user.param.freeStone));
				txtChargeStoneLabel.SetLabel(string.Format("{0}個", Cache.user.param.chargedStone));
			}
			else {
				this.objNormalGashaButtons.SafeActive(true);
				normalGashaButtonList[idx].SetGashaButton(rollCnt, needCnt, targetGashaData, mst, itemData);
				// During the tutorial the normal buttons keep their tutorial handlers, so they are
				// not rebound to OnGashaButton.
				if (!TutorialManager.isTutorial) {
					SetButtonAction(normalGashaButtonList[idx].Button, () => {
						OnGashaButton(rollCnt);
					});
				}
			}
			++idx;
		}
	}

	/// <summary>
	/// Order of refreshes for the centred gacha: schedule text, point button, info and odds
	/// visibility, pickup button, ticket view, then the group view with a fade-in.
	/// </summary>
	private void SetCommonButton()
	{
		var mGasha = Cache.mst.GetGashaData(targetGashaData.gashaId);
		var mGashaSchedule = Cache.mst.GetGashaSchedule(targetGashaData.gashaId);
		this.SetDurationDate(mGasha, mGashaSchedule);
		this.SetGashaPoint(mGashaSchedule);


		var gachaData = Cache.mst.GetGashaData(this.targetGashaData.gashaId);
		this.btnInfo.SafeActive(gachaData != null ? gachaData.isShowSchedule : false);
		//滞在率の表示非表示
		this.ssArea.SafeActive(mGasha != null ? mGasha.isOddsDisplayFlg : false);
		//Pick Upの表示非表示
		this.SetPickUp();

		this.limitTicketView.SetData(mGasha);

		this.gashaGroupDataView.InitView(this.targetGashaData);

		this.gashaGroupDataView.FadeIn();
	}

	//中央にあるかチェック
	private bool CenterGashaCheck(){
		var tgtData = centerGasha.centeredObject.GetComponent<GashaTopListDataView>();
		if ( tgtData == null || this.targetGashaData == null || tgtData.mst.gashaId != targetGashaData.gashaId) {
			return false;
		}
		return true;
	}
	/// <summary>
	/// Step gachas have one button, so the first roll-count key that GetRollInfo returns is used.
	/// </summary>
	private void OnGashaStepButton()
	{
		if (targetGashaData == null) return;
		Dictionary<int, int> rollDic = targetGashaData.GetRollInfo();
		int useRollCnt = rollDic.First().Key;
		OnGashaButton(useRollCnt);
	}
	/// <summary>
	/// Refuses while the centred item differs from the target. If the gacha is missing from master
	/// data or out of schedule, it shows a closing message whose button reopens GASHA_TOP with this
	/// panel marked for destruction.
	/// </summary>
	private void OnGashaButton(int rollCount)
	{
		//中央指定になければ処理しない
		if ( !CenterGashaCheck() ) return;
		
		if ( targetGashaData == null) return;
		var mst = Cache.mst.GetGashaData(targetGashaData.gashaId);
		//期間が切れたならみせない
		if ( mst == null || !mst.inSchedule ) {
			var msg = AppTextData.GetText(AppTextData.FLAG.GASHA, 1110);
			if (string.IsNullOrEmpty(msg)) {
				msg = "開催期間が終了しました。";
			}
			ModalMonoManager.OpenMessageModal(string.Empty,
				msg,
				BTN_TYPE.DONE,
				new BtnOption("閉じる", (int)BtnOption.BTNTAG.OK, () => {
					isAutoInActive = true;
					isDestory = true;
					PageManager.NewOpen("GASHA_TOP");
				}),null,TextAnchor.MiddleCenter);
			return;
		}
		//ボタンからのリンク回してないので首っ引き
		var nPayId = targetGashaData.GetRollPaymentId(rollCount);
		MstGashaPaymentData mstGashaPaymentData = Cache.mst.GetGashaPayment(nPayId);
		if ( mstGashaPaymentData == null ) return;
		gmoCover.SafeActive(true);

		MstItemData mstItem = Cache.mst.GetItemData(mstGashaPaymentData.itemId);
		// Modal title is the gacha name, with " STEP n" added for step gachas; for example, step 2
		// adds " STEP 2". It stays empty when master data is missing.
		string stepNum = string.Empty;
		if ( mst != null ) {
			stepNum = mst.name;
			if ( targetGashaData.isStepGasha ) {
				stepNum += string.Format(" STEP {0}", targetGashaData.stepNum);
			}
		}

		AppData data = TreeData.Map;
		data["title"] = stepNum;
		data["gasha_id"] = targetGashaData.gashaId;

		// ダイアログ表示処理
		StoneConsumptionModalController.OpenModal(
			AppDefine.STONE_MODAL_PATTERN.GASHA,
			mstGashaPaymentData.num,
			mstItem,
			rollCount,
			new BtnOption("ガシャを引く", (int)BtnOption.BTNTAG.OK, () => {
				ExecGasha(rollCount);
			}),
			new BtnOption("キャンセル", (int)BtnOption.BTNTAG.CANCEL, () => {
				gmoCover.SafeActive(false);
			}),
			data
		);
	}

	/// <summary>
	/// ASCTボタンを押した動作
	/// </summary>
	private void OnASCTButton()
	{
		var path = new DisplayOption("Prefabs/Modal/Other/HelpContentModal");

		ModalMonoManager.Open(path, true, (modal) => {
			HelpContentModalController ctrl = modal as HelpContentModalController;
			if ( null != ctrl ) {
				//OS文字は入れられない、android or ios
				var url = "terms/";
				url += "android/";
				ctrl.SetData(url, "特定商取引法に基づく表示", "specific_quotient.html", false);
				ctrl.SetCancelButton(
					new BtnOption("閉じる", (int)BtnOption.BTNTAG.OK, () => {
						ctrl.HideModal();
					})
				);
			}
		});
	}

	/// <summary>
	/// Opens the step or the normal probability modal, depending on whether the centred target is a
	/// step gacha.
	/// </summary>
	private void OnProbButton()
	{
		//中央指定になければ処理しない
		if (!CenterGashaCheck()) return;
		if (targetGashaData.isStepGasha)
		{
			ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Gasha/GashaStepProbabilityModal"), true, new Action<ModalController>((modal) =>
			{
				GashaStepProbabilityModalController ctrl = modal as GashaStepProbabilityModalController;
				if (null != ctrl) {
					ctrl.SetData(targetGashaData);
				}
			}));
		}
		else
		{
			ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Gasha/GashaProbabilityModal"), true, new Action<ModalController>((modal) =>
			{
				GashaProbabilityModalController ctrl = modal as GashaProbabilityModalController;
				if (null != ctrl) {
					ctrl.SetData(targetGashaData);
				}
			}));
		}
	}

	/// <summary>
	/// Downloads the resources for each pickup card first and opens the talent detail modal only
	/// from the download callback. The cancel callback is empty, so cancelling does nothing
	/// further.
	/// </summary>
	private void OnTalentInfo()
	{
		//中央指定になければ処理しない
		if (!CenterGashaCheck()) return;

		var resourceDownload = new ResourceDownLoad((_keeper) => {
			ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Gasha/GashaTalentDetailModal"), true, new Action<ModalController>((modal) =>{
					GashaTalentDetailModalController ctrl = modal as GashaTalentDetailModalController;
					if (null != ctrl) {
						ctrl.SetData(targetGashaData.pickupCardIds, null);
					}
			}));
		});
		resourceDownload.SetCancelCallback(() => {
		});
		foreach ( var cardId in targetGashaData.pickupCardIds ) {
			resourceDownload.AddCardGashaResource(cardId);
		}
		ContentsBehaviour<AccessMonoManager>.Instance.AccessKeeperSet(resourceDownload,Access.LOADER_TYPE.DownloadProgress, Access.LOADER_TYPE.DownloadProgress);
	}

	private void OnGashaHistory()
	{
		ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Gasha/GashaHistoryModal"), true, new Action<ModalController>((modal) => {
		}));
	}

	/// <summary>
	/// Pops one expired-point entry for each modal and passes this method as the modal's callback,
	/// so dialogs chain until the stack is empty. Each popped entry's lostCount is added to the
	/// exchanged total that the next dialog receives.
	/// </summary>
	private void OpenChangePointDialog()
	{
		if ( topApiData.expiredPointStack != null && 0 < topApiData.expiredPointStack.Count ) {
			ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Gasha/GashaChangePointModal"), true, new Action<ModalController>((modal) => {
				GashaChangePointModalController ctrl = modal as GashaChangePointModalController;
				if (null != ctrl) {
					var stackData = topApiData.expiredPointStack.Pop();
					ctrl.SetData(stackData, topApiData.currentExchangedPt, OpenChangePointDialog);
					//次回用に現在の値に失効分を足す
					topApiData.AddExchangedPoint(stackData.lostCount);
				}
			}));
		}
	}

	/// <summary>
	/// Passes the current gacha's master data, or null when no target is set, to the exchange page.
	/// </summary>
	private void OnExchangeButton(MstGashaPointData data){
		MstGashaData mGasha = this.targetGashaData != null ? Cache.mst.GetGashaData(this.targetGashaData.gashaId) : null;
		PageManager.NewOpen("GASHA_EXCHANGE_TOP", true, mGasha);
	}

	/// <summary>
	/// Tapping a banner that is not centred scrolls to it; tapping the centred one does nothing
	/// here.
	/// </summary>
	private void OnClickBanner(int index)
	{
		if (centerGasha.centerIdx != index) {
			centerGasha.CenterOn(index, true);
		}
	}

	private void OnClickInfo()
	{
		//中央指定になければ処理しない
		if (!CenterGashaCheck()) return;

		var gashaData = Cache.mst.GetGashaData(this.targetGashaData.gashaId);
		// The schedule's gashaGroupId names the html page; without a schedule there is none to show.
		var gashaSchedule = Cache.mst.GetGashaSchedule(this.targetGashaData.gashaId);
		if (gashaSchedule == null) return;
		int gashaGroupId = gashaSchedule.gashaGroupId;

		ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Gasha/GashaScheduleModal"), true, new Action<ModalController>((modal) => {
			HelpContentModalController ctrl = modal as HelpContentModalController;
			if (null != ctrl) {
				var title = string.Format("{0} 開催期間", gashaData.name);
				ctrl.SetData("gasha/", title, string.Format("{0}.html", gashaGroupId), true);
				ctrl.SetCancelButton(new BtnOption("閉じる", (int)BtnOption.BTNTAG.OK, () => {
					ctrl.HideModal();
				}));
			}
		}));
	}

	private void AccessTopApi()//ガシャ自体のデータを取ってくる
	{
		this.RequestApiAccess("gacha/top", null,
			this.SuccessedGashaTopApi,
			null, null, Access.LOADER_TYPE.Normal
		);
	}

	/// <summary>
	/// Replaces topApiData with the parsed action block and only then resumes base prep, so
	/// AddPreloadResource sees the fetched list.
	/// </summary>
	private void SuccessedGashaTopApi(ServerAccess access, AppData data) {
		topApiData = new GashaTopApiData(data["action"]);
		base.ViewActionPrep();
	}
	/// <summary>
	/// Stores the roll count for the result and disables header buttons while the request runs. The
	/// request carries gacha id, roll count and the payment id resolved for that count.
	/// </summary>
	private void ExecGasha(int rollCount)
	{
		selectRollCount = rollCount;
		headerController.ActivateHeaderButtons(false);
		AppScene appScene = AppSceneManager.CurrentScene<AppScene>();
		if (null != appScene) {
			appScene.isLockShowToast = true;
		}
		IDictionary<object, object> param = new Dictionary<object, object>()
		{
			{ "gacha_id", targetGashaData.gashaId },
			{ "roll_count", rollCount },
			{ "payment_id", targetGashaData.GetRollPaymentId(rollCount) },
		};
		this.RequestApiAccess("gacha/result", param,
			this.SuccessedGashaResultApi,
			null, null, Access.LOADER_TYPE.Normal
		);
	}
	/// <summary>
	/// Shared by the normal and tutorial flows. It updates the target from the response (new gacha
	/// id and roll info for the reached step), collects items, gacha points, serial codes and item
	/// rewards, then builds the result and downloads its resources before opening GASHA_EFFECT.
	/// </summary>
	private void SuccessedGashaResultApi(ServerAccess access, AppData data)
	{
		AppData action = data["action"];

		//ステップガシャ進めたらここが入ってくる
		if ( action.ContainsKey("gacha_id") ) {
			targetGashaData.UpdateGashaId((int)action["gacha_id"]);
		}

		// step_no is 1-based in the response and turned into a 0-based index: step_no 3 becomes 2.
		// When step_no is absent, -1 is passed on.
		int stepIndex = -1;
		if ( action.ContainsKey("step_no") ) {
			stepIndex = (int)action["step_no"];
			stepIndex--;
		}

		//連回数初期化
		targetGashaData.ClearRollInformation(stepIndex);
		if ( action.ContainsKey("gacha_roll_info") ) {
			foreach (AppData roll in action["gacha_roll_info"].getArray) {
				var cnt = (int)roll["roll_count"];
				var pid = (int)roll["payment_id"];
				targetGashaData.AddRollInformation(cnt, pid, stepIndex);
			}
		}

		List<GetGashaItem> gashaItems = new List<GetGashaItem>();
		if (action.ContainsKey("get_items"))
		{
			AppData items_ = action["get_items"];
			if (items_.ContainsKey("item"))
			{
				AppData item = items_["item"];
				foreach (AppData item_data in item.getArray)
				{
					gashaItems.Add(new GetGashaItem(item_data));
				}
			} 
			else
			{
				AppDebug.LogError("none item", "Develop");
			}
		}
		else
		{
			AppDebug.LogError("none get_items", "Develop");
		}

		//ガシャポインをここで突っ込む。現在の分も足す
		List<UserGashaPointData> resultGashaPoints = new List<UserGashaPointData>();
		if (action.ContainsKey("gacha_points")) {
			foreach ( AppData param in action["gacha_points"] ) {
				var pointId = (int)param["gacha_point_id"];
				var data2 = Cache.user.GetGashaPointData(pointId);
				if (data2 == null) {
					data2 = new UserGashaPointData(param);
					Cache.user.userGashaPoint.Add(pointId, data2);
				}else {
					data2.UpdateData(param);
				}
				resultGashaPoints.Add(data2);
			}
		}

		//シリアルコード取得
		List<GetGashaSerialCodeData> getSerialDatas = new List<GetGashaSerialCodeData>();
		if ( action.ContainsKey("charamide_serial") ) {
			foreach ( AppData getSerial in action["charamide_serial"] ) {
				var getGashaSerial = new GetGashaSerialCodeData(getSerial);
				getSerialDatas.Add(getGashaSerial);
			}
		}

		//アイテムリワード取得
		Dictionary<int, GetItemData> getItemDatas = new Dictionary<int,GetItemData>();
		if (action.ContainsKey ("item_reward")) {
			foreach (AppData item_reward in action["item_reward"].getArray) {
				var getItem = new GetItemData (item_reward);
				if (getItemDatas.ContainsKey(getItem.itemId)) {
					getItemDatas[getItem.itemId].AddGetCount(getItem.getCount);
				} else {
					getItemDatas.Add(getItem.itemId, getItem);
				}
			}
		}
		//DLしてから画面遷移する（firstPanelのためアウトガシャでも通す）
		isDestory = true; /*ここで止めないとデストロイされてしまう*/
		// Only the first result after the panel appears starts a download; resultData stays set
		// until ViewActionWillDisappear, so a second response does not open the effect page twice.
		if (this.resultData == null)
		{
			this.resultData = new ResultGashaData(gashaItems, targetGashaData, selectRollCount, resultGashaPoints, getSerialDatas, getItemDatas);
			var rd = new ResourceDownLoad((_keeper) => {
				PageManager.NewOpen("GASHA_EFFECT", true, resultData);
			});
			rd.isCantCancel = true;//ハングしないキャンセル完全禁止
			rd.AddGashaResultResource(resultData);
			ContentsBehaviour<AccessMonoManager>.Instance.AccessKeeperSet(rd,Access.LOADER_TYPE.DownloadProgress, Access.LOADER_TYPE.DownloadProgress);
		}
	}

	/// <summary>
	/// The cover is shown for the duration of a scroll drag and removed when the drag ends.
	/// </summary>
	private void OnBeginDrag(PointerEventData eventData)
	{
		gmoCover.SetActive(true);
	}

	private void OnEndDrag(PointerEventData eventData)
	{
		gmoCover.SetActive(false);
	}

	/// <summary>
	/// Registers the effect panel path under the gacha effect bundle name unless AssetBundleManager
	/// has no instance or the bundle is already registered. It returns the bundle name either way.
	/// </summary>
	private string RegistAssetBunlde() {
		string path = effectPanelPath;
		string bundleName = DEFINE_FILE.ASSET_BUNDLE.GASHA_EFFECT_PATH;
		if ( Syrobex.AssetBundleManager.instance == null || Syrobex.AssetBundleManager.instance.IsRegistAssetData( bundleName ) ) {
			//すでに登録済みの為、何もしない
		} else {
			var data = new Syrobex.AssetData( Cache.ASSETBUNDLE_CACHE_TYPE.OTHER, false );
			data.fileName = bundleName;
			data.bundleName = bundleName;
			data.AddContents(path);
			Syrobex.AssetBundleManager.instance.RegistAssetData(data);
		}
		return bundleName;
	}
}

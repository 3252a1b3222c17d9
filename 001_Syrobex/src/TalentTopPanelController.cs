/*
 * Drives the talent unit top screen. ViewActionPrep sends "talent/top", and its success handler
 * rebuilds the unit list from the cache and fills a scrolling list of UnitDataView items. Whenever
 * centerOn changes the centred item, SettingUnitParam refreshes the name, page number, parameters,
 * button states, centre skill and event list for that unit. Edit actions (auto setting, main
 * change, breakup, rename) send unit/edit requests, and their success handler re-sorts the list
 * and rebuilds the views. The ITutorial entry points wrap the same view lifecycle and start a
 * coroutine chosen by the current tutorial step, while the event info button cycles eventNum
 * through the displayable events, with 0 meaning none.
 */
using Syrobex;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static AppDefine;

public class TalentTopPanelController : PanelController
	,ITutorial
{

	/// <summary>
	/// Scale endpoints for SetTweenScale: only x changes, from 0 to 1, so the tweened object
	/// stretches out horizontally while y and z stay at 1.
	/// </summary>
	private Vector3 fromVec3 = new Vector3(0f, 1f, 1f);
	private Vector3 toVec3 = new Vector3(1f, 1f, 1f);

	[DisplayName("CenterOnオブジェクト")]
	public CenterOnChild centerOn;

	[DisplayName("DataViewListオブジェクト")]
	public DataViewListScrollComponent dataViewList;

	[DisplayName("UnitParamDataViewオブジェクト")]
	public UnitParamDataView unitParamDataView;

	[DisplayName("ページ番号")]
	public Text txtPageNo;

	[DisplayName("自動編成ボタン")]
	public ButtonComponent btnAutoSettingButton;

	[DisplayName("配置変更ボタン")]
	public ButtonComponent btnPositionChangeButton;

	[DisplayName("解散ボタン")]
	public ButtonComponent btnDissolutionButton;

	[DisplayName("カード一覧ボタン")]
	public ButtonComponent btnCardListButton;

	[DisplayName("ツキノボードボタン")]
	public ButtonComponent btnMeltaniaBoardButton;

	[DisplayName("メイン変更ボタン")]
	public ButtonComponent btnMainChangeButton;

	[DisplayName("ユニット名ボタン")]
	public ButtonComponent btnUnitNameButton;

	[DisplayName("センタースキルボタン")]
	public ButtonComponent btnCenterSkillButton;

	[DisplayName("イベント情報切り替えボタン")]
	public ButtonComponent btnEventInfoButton;

	[DisplayName("センタースキル名")]
	public Text txtCenterSkillName;

	[DisplayName("センタースキル")]
	public Text txtCenterSkillEffect;

	[DisplayName("ユニット名")]
	public Text txtUnitName;

	[DisplayName("配置変更イメージ")]
	public Image imgPositionChange;

	[DisplayName("解散イメージ")]
	public Image imgDissolution;

	[SerializeField, DisplayName("メイン変更イメージ")]
	private Image imgMainChange;

	[SerializeField, DisplayName("スキル表示背景")]
	private Image imgSkillBg;

	[SerializeField, DisplayName("イベント特効表示")]
	protected SpecificListSwitcingView specificListView;

	[SerializeField, DisplayName("イベント特効文言")]
	protected GameObject gmoEventBoost;

	[SerializeField, DisplayName("FromTween")]
	private TweenScale fromTweenScale;

	/// <summary>
	/// The view now in the centre. UnitParamGameObjectSetting or TopListView sets it, and
	/// CreateTalentTopPruralList clears it to null. Most button handlers read its unitData, and the
	/// unit edit tutorial waits until it is set.
	/// </summary>
	protected UnitDataView centerPruralDataView;

	/// <summary>
	/// Units shown in the list, filled by UnitDataReset; an item's index here is the index Update
	/// passes to centerOn.CenterOn.
	/// </summary>
	protected List<UserUnitData> unitDataList = new List<UserUnitData>();

	/// <summary>
	/// Views keyed by unit id. An entry is added only when the id is absent and is never removed
	/// here, so OnCardInfoChange updates the view first stored for each id.
	/// </summary>
	protected Dictionary<int, UnitDataView> unitDataViewDict = new Dictionary<int, UnitDataView>();

	/// <summary>
	/// Animator bool names that ActiveChangeAnimation always sets to opposite values.
	/// </summary>
	private string activeOnAnimationKey = "isActive";

	private string notActiveOnAnimationKey = "isNotActive";

	/// <summary>
	/// Unit id to keep centred. After the first frame, TopListView uses it to pick the centre view
	/// again whenever the list is rebuilt.
	/// </summary>
	protected int selectUnitId = 1;

	/// <summary>
	/// True until the first Update. While it is true, TopListView does not restore the selection,
	/// and Update centres on the main unit once.
	/// </summary>
	protected bool isFirst = true;

	/// <summary>
	/// Started events flagged isDisplaySpecific, sorted by orderNo; eventNum values 1..Count select
	/// entry eventNum - 1.
	/// </summary>
	private List<MstEventData> specificTargetEventList = new List<MstEventData>();

	/// <summary>
	/// Chooses which centre slot (right when true, left when false) supplies the centre skill
	/// shown; CenterSkillDataSetting may flip it when that slot is empty.
	/// </summary>
	private bool isCenterSkillRight;

	/// <summary>
	/// 0 shows normal card info; 1..specificTargetEventList.Count shows the matching event's boost
	/// info.
	/// </summary>
	private int eventNum;

	#region チュートリアル
	/// <summary>
	/// The tutorial entry points forward to the same lifecycle steps as normal display.
	/// </summary>
	public void TutorialViewActionPrep()
	{
		this.ViewActionPrep();
	}

	public void TutorialViewActionInstantiate()
	{
		this.ViewActionInstantiate();
	}

	/// <summary>
	/// After the normal appear step, starts the tutorial coroutine for the current step.
	/// </summary>
	public void TutorialViewActionWillApper()
	{
		this.ViewActionWillApper();
		this.PlayTutorialStep();
	}

	public void TutorialViewActionDidApper()
	{
		this.ViewActionDidApper();
	}

	public void TutorialViewActionWillDisappear()
	{
		this.ViewActionWillDisappear();
	}

	/// <summary>
	/// チュートリアル進行
	/// </summary>
	private void PlayTutorialStep()
	{
		// Steps not listed start nothing. TutorialSuccessUnitAutoSettingApi calls this again after
		// its request, so the case that matches the step at that moment runs next.
		switch (TutorialManager.tutorialStep)
		{
			#region ユニット編集
			case (int)AppDefine.TUTORIAL_STEP_ID.UNIT_EDIT_START:
			case (int)AppDefine.TUTORIAL_STEP_ID.UNIT_EDIT_END:
				{
					StartCoroutine(this.IEUnitEditStartStep());
				}
				break;
			#endregion
			#region ライブ再生
			case (int)AppDefine.TUTORIAL_STEP_ID.LIVE_PLAY:
				{
					StartCoroutine(this.IELivePlayStartStep());
				}
				break;
			#endregion
			#region タレント成長
			case (int)AppDefine.TUTORIAL_STEP_ID.TALENT_GROWTH_DO:
			case (int)AppDefine.TUTORIAL_STEP_ID.TALENT_GROWTH_END:
				{
					StartCoroutine(this.IETalentGrowthStartStep());
				}
				break;
			#endregion
		}
	}

	/// <summary>
	/// ユニット編集のチュートリアル
	/// </summary>
	private IEnumerator IEUnitEditStartStep()
	{
		// The shadow goes up, then a half-second pause before the messages begin.
		ContentsBehaviour<TutorialManager>.Instance.ShowShadow(TutorialManager.SHADOW_TYPE.WHITE);
		yield return new WaitForSeconds(0.5f);

		// メッセージ
		yield return StartCoroutine(this.PlayTutorialNaviMessage(
			AppTextData.GetText("Tutorial", 4002),
			new Vector2(0.55f, 0.45f))
		);

		// Each message coroutine is awaited, so the messages play one after another.
		yield return StartCoroutine(this.PlayTutorialNaviMessage(
			AppTextData.GetText("Tutorial", 4102),
			new Vector2(0.55f, 0.45f))
		);

		yield return StartCoroutine(this.PlayTutorialNaviMessage(
			AppTextData.GetText("Tutorial", 4203),
			new Vector2(0.6f, 0.45f))
		);

		// TutorialAutoSettingAction reads centerPruralDataView.unitData, so the marker is not
		// shown until a centre view exists.
		while (null == centerPruralDataView)
		{
			yield return null;
		}

		// 指定
		GameObject obj = ContentsBehaviour<TutorialManager>.Instance.ShowMarker(btnAutoSettingButton,
			TutorialManager.MARKER_TYPE.DOWNER_ARROW,
			100f, true, null,
			TutorialManager.SHADOW_TYPE.WHITE
		);

		// The marker object may carry the button itself or hold it in a child, so both are
		// checked.
		ButtonComponent button = obj.GetComponent<ButtonComponent>();

		if (null == button)
		{
			button = obj.transform.GetComponentInChildren<ButtonComponent>();
		}

		// Tapping the marked button opens the tutorial version of the auto setting modal and
		// removes the tutorial overlays.
		button.SetBtnInit(() =>
		{
			this.OnTutorialAutoSettingButton();
			ContentsBehaviour<TutorialManager>.Instance.HideAll();
		}, true);
	}

	/// <summary>
	/// 自動編成ボタンを選択時
	/// </summary>
	private void OnTutorialAutoSettingButton()
	{
		// Same modal as OnAutoSettingButton, but its result goes to TutorialAutoSettingAction.
		var param = new DisplayOption("Prefabs/Modal/Talent/AutoSettingModal");

		ModalMonoManager.Open(param, true, modal =>
		{
			var a = modal as AutoSettingModalController;

			if (null != a)
			{
				a.SetData(this.TutorialAutoSettingAction);
			}
		});
	}

	/// <summary>
	/// 自動編成
	/// </summary>
	private void TutorialAutoSettingAction(int groupId = 0, AppDefine.CARD_SORT sordId = AppDefine.CARD_SORT.ALL_STATE, int eventId = 0, int attracktionId = 0)
	{
		// Every parameter is ignored. The first six cached cards, taken in the cache dictionary's
		// enumeration order, fill the slots, and each empty slot gets 0. For example, with 3
		// cards, CENTER_LEFT, CENTER_RIGHT and LEFT_CENTER get card ids and the other three slots
		// get 0.
		var userCards = new List<UserCardData>();

		foreach (KeyValuePair<int, UserCardData> userCard in Cache.user.card)
		{
			userCards.Add(userCard.Value);
		}

		var cardPostion = new Dictionary<int, int>
		{
			{AppDefine.UNIT_CENTER_LEFT,	(0 < userCards.Count) ? userCards[0].cardId : 0},
			{AppDefine.UNIT_CENTER_RIGHT,	(1 < userCards.Count) ? userCards[1].cardId : 0},
			{AppDefine.UNIT_LEFT_CENTER, 	(2 < userCards.Count) ? userCards[2].cardId : 0},
			{AppDefine.UNIT_RIGHT_CENTER,	(3 < userCards.Count) ? userCards[3].cardId : 0},
			{AppDefine.UNIT_LEFT_END,		(4 < userCards.Count) ? userCards[4].cardId : 0},
			{AppDefine.UNIT_RIGHT_END,		(5 < userCards.Count) ? userCards[5].cardId : 0}
		};


		// The body matches the unit/edit/positionAll request, plus step_no. It goes to
		// tutorial/step/done instead, so one call saves the formation and completes the step, and
		// a failure uses Access.GiveupReboot.
		IDictionary<object, object> reqData = new Dictionary<object, object>();
		var list = new List<IDictionary<object, object>>();

		foreach (KeyValuePair<int, int> pos in cardPostion)
		{
			var d = new Dictionary<object, object>
			{
				{"position_no", pos.Key},
				{"item_id", pos.Value}
			};

			list.Add(d);
		}

		reqData.Add("unit_id", centerPruralDataView.unitData.unitId);
		reqData.Add("position", list);

		// チュートリアルを終了
		reqData.Add("step_no", (int)AppDefine.TUTORIAL_STEP_ID.UNIT_EDIT_END);

		this.RequestApiAccess("tutorial/step/done",
			reqData,
			TutorialSuccessUnitAutoSettingApi,
			Access.GiveupReboot
		);
	}

	/// <summary>
	/// ユニット編集が成功時
	/// </summary>
	/// <param name="accees"></param>
	/// <param name="data"></param>
	private void TutorialSuccessUnitAutoSettingApi(ServerAccess accees, AppData data)
	{
		// Reuses the normal edit success handling, then picks the next tutorial step.
		this.OnSuccessRequestUnit(accees, data);

		this.PlayTutorialStep();
	}

	/// <summary>
	/// ライブプレイのチュートリアル
	/// </summary>
	private IEnumerator IELivePlayStartStep()
	{
		ContentsBehaviour<TutorialManager>.Instance.ShowShadow(TutorialManager.SHADOW_TYPE.WHITE);
		yield return new WaitForSeconds(0.5f);

		// メッセージ
		yield return StartCoroutine(this.PlayTutorialNaviMessage(
			AppTextData.GetText("Tutorial", 4401),
			new Vector2(0.6f, 0.45f))
		);

		// Inside an AppScene the header button at index 0 is pushed; with no such scene, the live
		// music select page opens directly.
		var scene = AppSceneManager.CurrentScene<AppScene>();

		if (scene != null)
		{
			var idx = 0;
			scene.headerCtrl.ForceTargetButtonPush(idx);
		}
		else
		{
			PageManager.Open("LIVE_MUSIC_SELECT");
		}
	}

	/// <summary>
	/// タレント成長のチュートリアル
	/// </summary>
	private IEnumerator IETalentGrowthStartStep()
	{
		// 開放ステップ進行
		if ((int)AppDefine.TUTORIAL_STEP_ID.TALENT_GROWTH_DO == TutorialManager.tutorialStep)
		{
			// Only at TALENT_GROWTH_DO is the step first reported done, with a flag polled each
			// frame until the callback sets it; TALENT_GROWTH_END skips straight to the message.
			var isRequestEnd = false;

			ContentsBehaviour<TutorialManager>.Instance.RequestStepDone((int)AppDefine.TUTORIAL_STEP_ID.TALENT_GROWTH_DO, () =>
			{
				isRequestEnd = true;
			});

			while (!isRequestEnd)
			{
				yield return null;
			}
		}

		ContentsBehaviour<TutorialManager>.Instance.ShowShadow(TutorialManager.SHADOW_TYPE.WHITE);
		yield return new WaitForSeconds(0.5f);

		// メッセージ
		yield return StartCoroutine(this.PlayTutorialNaviMessage(
			AppTextData.GetText("Tutorial", 10001),
			new Vector2(0.6f, 0.45f))
		);

		// 指定
		GameObject obj = ContentsBehaviour<TutorialManager>.Instance.ShowMarker(btnMeltaniaBoardButton,
			TutorialManager.MARKER_TYPE.DOWNER_ARROW,
			100f, true, null,
			TutorialManager.SHADOW_TYPE.WHITE
		);

		ButtonComponent button = obj.GetComponent<ButtonComponent>();

		if (null == button)
		{
			button = obj.transform.GetComponentInChildren<ButtonComponent>();
		}

		// Uses PageManager.Open, while the normal board button uses AddOpen.
		button.SetBtnInit(() =>
		{
			PageManager.Open("TALENT_GROWTH_BOARD_DATA", true, AppDefine.CARD_PAGE_STATE.MELTANIA_BOARD);
		}, true);
	}
    #endregion

    /// <summary>
    /// On the first frame only, centres without animation on the main unit's index. The loop does
    /// not stop at the first match, so the last main unit found wins, and isFirst is cleared
    /// whether or not one was found.
    /// </summary>
    protected override void Update()
	{
		base.Update();

		// 最初の１回だけの処理

		if (isFirst)
		{
			for (int i = 0; i < unitDataList.Count; i++)
			{
				UserUnitData work = unitDataList[i];
				if (work != null && work.isMain && centerOn != null)
				{
					centerOn.CenterOn(i ,false);
				}
			}

			isFirst = false;
		}
	}

    #region 遷移処理
    /// <summary>
    /// Asks the server for the talent unit data; ResponseSuccessTalentTop builds the screen when it
    /// returns.
    /// </summary>
    protected override void ViewActionPrep()
    {
        var param = new Dictionary<object, object>
        {
            {"unit_type", (int)UNIT_TYPE.TALENT}
        };

        this.RequestApiAccess("talent/top",
                              param,
                              ResponseSuccessTalentTop
        );
    }

    /// <summary>
    /// Queues list images, into page cache, for every card in every cached unit so the list items
    /// can show them.
    /// </summary>
    protected override void AddPreloadResource(ref ResourceDownLoad downloader)
    {
		foreach (UserUnitData ud in Cache.user.unit.Values)
		{
			if (ud.unitCardData != null)
			{
				foreach (UserCardData cd in ud.unitCardData.Values)
				{
					downloader.AddCardListImage(cd.mstCard, cd.awakingCount, true, Cache.CACHE_TYPE.PAGE);
				}
			}
		}
    }

    /// <summary>
    /// Each button is optional. btnMainChangeButton's handler here is replaced later by
    /// UnitParamGameObjectSetting, and the event button also builds the event list.
    /// </summary>
    protected override void ViewActionInstantiate()
    {
        if (btnPositionChangeButton != null) btnPositionChangeButton.BtnInit(OnPositionChangeButton);
        if (btnCardListButton != null) btnCardListButton.BtnInit(OnCardListButton);
        if (btnMeltaniaBoardButton != null) btnMeltaniaBoardButton.BtnInit(OnMeltaniaBoardButton);
        
        
        if (btnAutoSettingButton != null) btnAutoSettingButton.BtnInit(OnAutoSettingButton);
        if (btnDissolutionButton != null) btnDissolutionButton.BtnInit(OnDissolutionButton);

        if (btnMainChangeButton != null) btnMainChangeButton.BtnInit(OnMainUnitChangeButton);
        if (btnUnitNameButton != null) btnUnitNameButton.BtnInit(OnUnitNameButton);
        if (btnCenterSkillButton != null) btnCenterSkillButton.BtnInit(OnCenterSkillButton);

        if(btnEventInfoButton != null) SetEventInfoButton();

        base.ViewActionInstantiate();
    }

    /// <summary>
    /// Order matters: badges and ViewPreped run first, then the list is rebuilt, and only then does
    /// centerOn start calling SettingUnitParam on centre changes.
    /// </summary>
    private void ResponseSuccessTalentTop(ServerAccess access = null, AppData data = null)
    {
		Cache.user.SetCardBadge(data);

        ViewPreped();
        UnitDataReset();
		centerOn.centerChangedAction = SettingUnitParam;
    }

    /// <summary>
    /// Sorts the given list in place by ascending unitId and returns that same list.
    /// </summary>
    protected List<UserUnitData> UserCardSet(List<UserUnitData> userUnitData)
    {
        userUnitData.Sort((a, b) => { return (a.unitId - b.unitId); });

        return userUnitData;
    }

    /// <summary>
    /// Full refresh for the centred unit. The event boost label is hidden when no event is
    /// selected, and the event specific list is rebuilt for the new unit.
    /// </summary>
    protected void SettingUnitParam(GameObject obj =null)
    {
        UnitParamGameObjectSetting(obj);
		if (eventNum == 0) gmoEventBoost.SafeActive(false);

        SpecificDispCheck();
    }

    /// <summary>
    /// With a null obj, the current centre view is kept; TopListView relies on this after assigning
    /// it. The previous view's centre animation is switched off before the new one's is switched
    /// on, and nothing more happens without a view or unit data.
    /// </summary>
    protected void UnitParamGameObjectSetting(GameObject obj =null)
    {
        if (centerPruralDataView != null)
        {
            centerPruralDataView.ChangeCenterAnimation(false);
        }

        if (null != obj)
        {
            centerPruralDataView = UtilComponent.FindInChild<UnitDataView>(obj.transform);
        }

        if (centerPruralDataView != null)
        {
            centerPruralDataView.ChangeCenterAnimation(true);
        }

        if (null == centerPruralDataView || centerPruralDataView.unitData == null)  return;

		int uId = centerPruralDataView.unitData.unitId;
		// Ids at or above UNIT_ID_MELTANIALAND_BASE are shifted down by that base, so an id of
		// base + 3 shows as 3. The label reads "realId/count", for example "2/5".
		var realId = uId < AppDefine.UNIT_ID_MELTANIALAND_BASE ? uId : uId - AppDefine.UNIT_ID_MELTANIALAND_BASE;

		txtUnitName.SetLabel(centerPruralDataView.unitData.unitName);
		txtPageNo.SetLabel(string.Format("{0}/{1}", realId, unitDataList.Count));

        // Remembered so TopListView can re-centre this unit after a rebuild.
        selectUnitId = centerPruralDataView.unitData.unitId;

        if (unitParamDataView != null)
        {
            unitParamDataView.UnitParamSetting(centerPruralDataView.unitData);
            unitParamDataView.ChangeEffectAction();
		}

        UserUnitData userUnitdata = centerPruralDataView.unitData;

        // メイン変更かユニット解散ボタン　メンバー0枚の場合非表示にする

        if (GetUnitSetCardCount(userUnitdata) == 0)
        {
            ButtonActiveChange(btnDissolutionButton, imgDissolution, false);
            ButtonActiveChange(btnMainChangeButton, imgMainChange, true);

            btnMainChangeButton.BtnInit(CenterNoSetAction);

        }
        else
        {
            if (centerPruralDataView.unitData.isMain)
            {
                ButtonActiveChange(btnMainChangeButton, imgMainChange, false);
                ButtonActiveChange(btnDissolutionButton, imgDissolution, false);
            }
            else
            {
                ButtonActiveChange(btnMainChangeButton, imgMainChange, true);
                ButtonActiveChange(btnDissolutionButton, imgDissolution, true);
            }

            ButtonActiveChange(btnPositionChangeButton, imgPositionChange, true);

            btnMainChangeButton.BtnInit(OnMainUnitChangeButton);
        }

        // Checked last, so a unit whose centre is not set always gets the message handler and a
        // disabled position change button, whatever the branch above chose.
        if (!userUnitdata.isCenterSeted)
        {
            btnMainChangeButton.BtnInit(CenterNoSetAction);
            ButtonActiveChange(btnPositionChangeButton, imgPositionChange, false);
        }

       CenterSkillDataSetting();
    }

    private void ActiveChangeAnimation(Animator anim, bool isActive)
    {
        if (!isActive)
        {
            anim.SetBool(activeOnAnimationKey, false);
            anim.SetBool(notActiveOnAnimationKey, true);
        }
        else
        {
            anim.SetBool(activeOnAnimationKey, true);
            anim.SetBool(notActiveOnAnimationKey, false);
        }
    }

    /// <summary>
    /// Clears the centre view first so no handler uses a view from the old list; InitData calls
    /// TopListView for each item.
    /// </summary>
    private void CreateTalentTopPruralList()
    {
        centerPruralDataView = null;

        dataViewList.InitData(unitDataList, "Prefabs/Card/UnitDataView", TopListView);
    }

    /// <summary>
    /// Each view gets its unit, the card callbacks, the event list and the current eventNum. After
    /// the first frame, the view whose id matches selectUnitId becomes the centre, and
    /// SettingUnitParam then runs with no object so that view is kept.
    /// </summary>
    private void TopListView(PrefabBehaviour prefabComponent, object data)
    {
        var unitData = data as UserUnitData;
        var unitPruralDataView = prefabComponent as UnitDataView;
        unitPruralDataView.InitPruralDataView(unitData, CardSelect, NextCardDetail, specificTargetEventList,eventNum);
        unitPruralDataView.ChangeCenterAnimation(false);

		if (!unitDataViewDict.ContainsKey(unitData.unitId)) unitDataViewDict.Add(unitData.unitId, unitPruralDataView);

		unitPruralDataView.ViewWillApper();

        if (!isFirst)
        {
            if (selectUnitId == unitData.unitId)
            {
                centerPruralDataView = unitPruralDataView;
                SettingUnitParam();
            }
        }
    }

    private void OnLeftButton()
    {
        centerOn.MoveBack();
    }

    private void OnRightButton()
    {
        centerOn.MoveNext();
    }

    /// <summary>
    /// Opens the card list in unit change mode for the tapped slot of the centred unit.
    /// </summary>
    protected virtual void CardSelect(UserUnitPositionData posData)
    {
        PageManager.Open("TALENT_CARD_DATA", true, posData, AppDefine.CARD_PAGE_STATE.UNIT_CHANGE, centerPruralDataView.unitData);
    }

    protected void OnPositionChangeButton()
    {
        PageManager.Open("TALENT_LAYOUT_CHANGE", true, centerPruralDataView.unitData);
    }

    protected virtual void OnCardListButton()
    {
        PageManager.Open("TALENT_CARD_DATA", true, AppDefine.CARD_PAGE_STATE.CARD_LIST);
    }

    /// <summary>
    /// Uses AddOpen, while the tutorial path uses Open.
    /// </summary>
    protected virtual void OnMeltaniaBoardButton()
    {
		PageManager.AddOpen("TALENT_GROWTH_BOARD_DATA", true, AppDefine.CARD_PAGE_STATE.MELTANIA_BOARD);
    }

    protected virtual void OnAutoSettingButton()
    {
        var param = new DisplayOption("Prefabs/Modal/Talent/AutoSettingModal");

        ModalMonoManager.Open(param, true, modal =>
        {
            var a = modal as AutoSettingModalController;

            if (null != a)
            {
                a.SetData(AutoSettingAction);
            }
        });
    }

    /// <summary>
    /// A groupId of 0 takes every card; any other value keeps cards whose character's mainGroupId
    /// matches. With no event and no attraction id, the plain sort overload is used, otherwise the
    /// event-aware one. No cards shows message 1205, and a main unit with fewer than 2 cards shows
    /// 1206. Otherwise the top six sorted cards fill CENTER_LEFT, CENTER_RIGHT, LEFT_CENTER,
    /// RIGHT_CENTER, LEFT_END and RIGHT_END in that order, and with 4 cards both end slots get 0.
    /// </summary>
    protected void AutoSettingAction(int groupId, AppDefine.CARD_SORT sordId, int eventId, int attractionId = 0)
    {
        // 各ソートに該当するカードID処理させる 1番上のデータを入れる
        var userCards = new List<UserCardData>();

        foreach (KeyValuePair<int, UserCardData> userCard in Cache.user.card)
        {
            if (groupId != 0)
            {
                if (groupId == userCard.Value.mstCard.charaData.mainGroupId)
                {
                    userCards.Add(userCard.Value);
                }
            }
            else
            {
                userCards.Add(userCard.Value);
            }
        }

        if (eventId == 0 && attractionId == 0)
        {
            userCards = SortFilterActionData.SortAction(userCards, (int)sordId, false);
        }
        else
        {
            userCards = SortFilterActionData.SortAction(userCards, (int)sordId, eventId, attractionId);
        }

        if (0 == userCards.Count)
        {
            ModalMonoManager.OpenMessageModal(string.Empty, AppTextData.GetText("Talent", 1205), BTN_TYPE.CLOSE, null, new BtnOption("閉じる", 2, null), TextAnchor.MiddleCenter);
        }
        else if (centerPruralDataView.unitData.isMain && 2 > userCards.Count)
        {
            ModalMonoManager.OpenMessageModal(string.Empty, AppTextData.GetText("Talent", 1206), BTN_TYPE.CLOSE, null, new BtnOption("閉じる", 2, null), TextAnchor.MiddleCenter);
        }
        else
        {
            var cardPostion = new Dictionary<int, int>
            {
                {AppDefine.UNIT_CENTER_LEFT,	(0 < userCards.Count) ? userCards[0].cardId : 0},
                {AppDefine.UNIT_CENTER_RIGHT,	(1 < userCards.Count) ? userCards[1].cardId : 0},
                {AppDefine.UNIT_LEFT_CENTER, 	(2 < userCards.Count) ? userCards[2].cardId : 0},
                {AppDefine.UNIT_RIGHT_CENTER,	(3 < userCards.Count) ? userCards[3].cardId : 0},
                {AppDefine.UNIT_LEFT_END,		(4 < userCards.Count) ? userCards[4].cardId : 0},
                {AppDefine.UNIT_RIGHT_END,		(5 < userCards.Count) ? userCards[5].cardId : 0}
            };


            // Each slot becomes a {position_no, item_id} entry, sent with the centred unit's id to
            // unit/edit/positionAll.
            IDictionary<object, object> reqData = new Dictionary<object, object>();
            var list = new List<IDictionary<object, object>>();

            foreach (KeyValuePair<int, int> pos in cardPostion)
            {
                var d = new Dictionary<object, object>
                {
                    {"position_no", pos.Key},
                    {"item_id", pos.Value}
                };

                list.Add(d);
            }

            reqData.Add("unit_id", centerPruralDataView.unitData.unitId);
            reqData.Add("position", list);

            this.RequestApiAccess("unit/edit/positionAll",
                                     reqData,
                                     OnSuccessRequestUnit
            );
        }
    }

    /// <summary>
    /// The unit name, coloured with UNIT_NAME_RED_COLOR16, goes into message 1204; only the confirm
    /// button sends the breakup request.
    /// </summary>
    protected void OnDissolutionButton()
    {
        string textColor = string.Format(AppDefine.FORMAT_TEXT_COLOR, AppDefine.UNIT_NAME_RED_COLOR16, centerPruralDataView.unitData.unitName);
        string dissolutionText = AppTextData.GetText("Talent", 1204, textColor);

		ModalMonoManager.OpenMessageModal("ユニット解散確認", dissolutionText, BTN_TYPE.BOTH,
            new BtnOption("解散する", 1, () =>
            {
                DissolutionAction();
			})
            , new BtnOption("キャンセル")
        );
    }

    /// <summary>
    /// Breaks up the centred unit; success rebuilds the list.
    /// </summary>
    private void DissolutionAction()
    {
        IDictionary<object, object> reqData = new Dictionary<object, object>();

		reqData.Add("unit_id", centerPruralDataView.unitData.unitId);

        this.RequestApiAccess("unit/edit/breakup",
                                 reqData,
                                 OnSuccessRequestUnit
        );
    }

    /// <summary>
    /// Shared success path for every unit edit. It does not read access or data; it sorts the
    /// current unitDataList by id and rebuilds the views, and TopListView then re-centres
    /// selectUnitId.
    /// </summary>
    protected virtual void OnSuccessRequestUnit(ServerAccess access = null, AppData data = null)
    {
        this.unitDataList = UserCardSet(this.unitDataList);

        this.CreateTalentTopPruralList();
    }

    /// <summary>
    /// Plays sound effect 1, then makes the centred unit the main talent unit.
    /// </summary>
    protected virtual void OnMainUnitChangeButton()
    {
        AppAudioManager.PlaySE(1, Cache.CACHE_TYPE.PANEL);

        IDictionary<object, object> reqData = new Dictionary<object, object>();

        reqData.Add("main_unit_id", centerPruralDataView.unitData.unitId);
        reqData.Add("unit_type", (int)UNIT_TYPE.TALENT);

        this.RequestApiAccess("unit/edit/main",
                                 reqData,
                                 OnSuccessRequestUnit
        );
    }

    /// <summary>
    /// The modal receives the centred unit's id and returns the entered name through
    /// UnitNameSetting.
    /// </summary>
    protected void OnUnitNameButton()
    {
        var param = new DisplayOption("Prefabs/Modal/Talent/UnitNameChangeModal");

        ModalMonoManager.Open(param, true, modal =>
        {
            var a = modal as UnitNameChangeModalController;

            if (null != a)
            {
                a.SetData(centerPruralDataView.unitData.unitId, UnitNameSetting);
            }
        });
    }

	/// <summary>
	/// Switches sides, then redraws; an empty side is switched straight back by
	/// CenterSkillDataSetting.
	/// </summary>
	private void OnCenterSkillButton()
	{
		isCenterSkillRight = !isCenterSkillRight;
		CenterSkillDataSetting();
	}

	/// <summary>
	/// Resets to default texts, grey background and no markers first, so a unit with no centre
	/// cards shows the defaults. If the chosen side is empty, the flag flips and the other side is
	/// read. For example, with right chosen, right empty and left filled, the left skill shows and
	/// the flag ends false; with both empty the flag stays flipped.
	/// </summary>
	private void CenterSkillDataSetting()
	{
		txtCenterSkillName.SetLabel(AppTextData.GetText("Common", 1100));
		txtCenterSkillEffect.SetLabel(AppTextData.GetText("Common", 1101));
		imgSkillBg.color = AppDefine.GREY;
		centerPruralDataView.CenterSkillMarkerClear();

        UserCardData userCard = centerPruralDataView.unitData.positionData[isCenterSkillRight ? AppDefine.UNIT_CENTER_RIGHT : AppDefine.UNIT_CENTER_LEFT].userCard;
	    if (userCard == null)
	    {
            isCenterSkillRight = !isCenterSkillRight;
	        userCard = centerPruralDataView.unitData.positionData[isCenterSkillRight ? AppDefine.UNIT_CENTER_RIGHT : AppDefine.UNIT_CENTER_LEFT].userCard;
	    }


		if (userCard != null)
		{
			txtCenterSkillName.SetLabel(userCard.centerSkill.name);
			txtCenterSkillEffect.SetLabel(userCard.centerSkill.comment);
			centerPruralDataView.CenterSkillSelect(isCenterSkillRight);

			// The background takes the colour of the card's main attribute.
			imgSkillBg.color = AppDefine.CARD_ATTTRIBUTE_COLOR[(AppDefine.PARAM_ATTRIBUTE)userCard.mstCard.mainAttribute];
		}
	}

    /// <summary>
    /// Sends the new name for the centred unit; success rebuilds the list.
    /// </summary>
    private void UnitNameSetting(string unitName)
    {
        IDictionary<object, object> reqData = new Dictionary<object, object>();

        reqData.Add("unit_id", centerPruralDataView.unitData.unitId);
        reqData.Add("unit_name", unitName);

        this.RequestApiAccess("unit/edit/name",
                                 reqData,
                                 this.OnSuccessRequestUnit
        );
    }

    /// <summary>
    /// Rebuilds from the cache, keeping only unit ids below UNIT_ID_MELTANIALAND_BASE, in the
    /// cache's order, since this path does not sort.
    /// </summary>
    private void UnitDataReset()
    {
        unitDataList.Clear();

        foreach (var unit in Cache.user.unit)
        {
            if (unit.Key < AppDefine.UNIT_ID_MELTANIALAND_BASE)
            {
                unitDataList.Add(unit.Value);
            }
        }

        CreateTalentTopPruralList();
    }

    /// <summary>
    /// Shown in place of a main change when the unit has no cards or no centre set.
    /// </summary>
    private void CenterNoSetAction()
    {
        ModalMonoManager.OpenMessageModal(string.Empty, AppTextData.GetText("Talent", 1203), BTN_TYPE.CLOSE, null, new BtnOption("閉じる", 1, null), TextAnchor.MiddleCenter);
    }

    /// <summary>
    /// Disables both the component and its click effect; the image is tinted 0.7 grey when inactive
    /// and restored to white when active.
    /// </summary>
    private void ButtonActiveChange(ButtonComponent btn, Image img, bool isActive)
    {
		btn.enabled = isActive;
        btn.ChangeButtonClickEffect(isActive);

        if (!isActive)
        {
            img.color = new Color(0.7f, 0.7f, 0.7f, 1.0f);
        }
        else
        {
            img.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        }
    }

    /// <summary>
    /// Counts the positions that hold a card; 0 means the unit is empty.
    /// </summary>
    private int GetUnitSetCardCount(UserUnitData userUnitData)
    {
        int count = 0;

        foreach (KeyValuePair<int, UserUnitPositionData> ud in userUnitData.positionData)
        {
            if (ud.Value.userCard != null) count++;
        }

        return count;
    }


    protected virtual void NextCardDetail(CardListDataView selectCard)
    {
        PageManager.Open("TALENT_CARD_DETAIL", true, selectCard.myData);
    }

    /// <summary>
    /// Opens the growth board for the selected card's id.
    /// </summary>
    private void NextGrowthBoard(CardListDataView selectCard)
    {
        PageManager.Open("TALENT_GROWTH_BOARD", true, selectCard.myData.cardId);
    }
    #endregion

    #region イベント情報処理
	/// <summary>
	/// Rebuilds the event list from started events flagged for display and resets to no event. The
	/// switcher is shown, and the button handler bound, only when at least one event qualifies.
	/// </summary>
	protected virtual void SetEventInfoButton()
	{
		specificTargetEventList = new List<MstEventData>();

		var eventList = Cache.mst.GetStartEventList();

		foreach (var evntData in eventList)
		{
			if (evntData.isDisplaySpecific)
			{
				specificTargetEventList.Add(evntData);
			}
		}

		specificTargetEventList.Sort((a, b) => a.orderNo - b.orderNo);

		eventNum = 0;

		if (specificTargetEventList.Count > 0)
		{
			specificListView.gameObject.SafeActive(true);
			btnEventInfoButton.BtnInit(OnCardInfoChange);

		}
		else
		{
			specificListView.gameObject.SafeActive(false);
		}
	}

	/// <summary>
	/// Cycles 0, 1, ..., Count and back to 0, so with 2 events the order is 0, 1, 2, 0. Every
	/// stored view is updated, then the boost label and tween, then the specific list.
	/// </summary>
	private void OnCardInfoChange()
	{
		++eventNum;
		if (eventNum > specificTargetEventList.Count)
		{
			eventNum = 0;
		}
		foreach (UnitDataView udv in unitDataViewDict.Values)
		{
			udv.CardInfoCahge(eventNum);
		}

		ViewSpecificDisp();
        SpecificDispCheck();
    }

    /// <summary>
    /// 特効の不具合会対応
    /// カードのsetで対象特効リストが渡されていないので
    /// unityで展開した時と表示が異なる。　 ユニット変更した時 中心を変えた時のすべてのケースでここの中の処理を通さないといけない
    /// </summary>
    private void SpecificDispCheck()
    {
        // Does nothing when no event is selected.
        if (eventNum != 0)
        {
            var mstEvent = specificTargetEventList[eventNum - 1];
            var data     = Cache.mst.GetEventSpecificCardData(mstEvent.eventId);
            if (data != null)
            {
                var list = new List<MstEventSpecificCard>();
                var userCards = new Dictionary<int, UserCardData>();
                // A card with several specific entries uses the first one whose cardExtraRarity
                // matches, and none if none matches; a card with one entry uses it whatever the
                // rarity. Every card with any entry is still passed in userCards.
                foreach (UserCardData card in centerPruralDataView.unitData.unitCardData.Values)
                {
                    if (data.ContainsKey(card.cardId))
                    {
                        if (data[card.cardId].Count > 1)
                        {
                            foreach (MstEventSpecificCard extra in data[card.cardId])
                            {
                                if (extra.cardExtraRarity == card.extraRarity)
                                {
                                    list.Add(extra);
                                    break;
                                }
                            }
                        }
                        else
                        {
                            list.Add(data[card.cardId][0]);
                        }

                        userCards.Add(card.cardId, card);
                    }
                }

                // The event type decides how the switcher shows the list.
                specificListView.InitEvnetSpesificList(list, userCards, (int)mstEvent.eventType);
            }
        }
    }

    /// <summary>
    /// Back at 0 the panel shrinks away. At 1 the boost label is shown and the panel grows in.
    /// Higher values leave both as they are, already shown.
    /// </summary>
    private void ViewSpecificDisp()
	{
		if (eventNum == 0)
		{
			SetTweenScale(true);
		}
		else if (eventNum == 1)
		{
			gmoEventBoost.SafeActive(true);
			SetTweenScale(false);
		}
	}

	/// <summary>
	/// Restarts the tween from its beginning with 0.2 s duration; reverse swaps the endpoints so x
	/// goes from 1 back to 0.
	/// </summary>
	protected void SetTweenScale(bool isReverse)
	{
		fromTweenScale.ResetToBeginning();
		fromTweenScale.from = isReverse ? toVec3 : fromVec3;
		fromTweenScale.to = isReverse ? fromVec3 : toVec3;
		fromTweenScale.duration = 0.2f;
		fromTweenScale.Play();
	}
    #endregion
}

/*
 * Lets the player reorder the cards of a unit by dragging them between numbered slots, then saves
 * the order. ViewActionInstantiate fills one view per slot from the UserUnitData argument and
 * records each slot's resting X. It also builds dictionaries keyed by slot number (1 to the view
 * count): the view now in the slot, the card id at opening and the working card id, with 0 for an
 * empty slot. While a card is held, CatchPositionCheck and SetPositionCheck turn its X into a slot
 * number, swap card ids and views, and refresh the friendship view and the two centre-skill
 * panels. The enter button sends the working order to the server, and going back with unsaved
 * changes asks first. A tutorial path replaces the enter handler and guides the player to move the
 * highest-rarity card to slot 4.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class TalentPositionChangePanelController : PanelController
        ,ITutorial
{
    [SerializeField] [DisplayName("子要素のPosChangeDataViewリスト")] private List<PositionChangeDataView> posChangeDataViewList = new List<PositionChangeDataView>();
    [SerializeField] [DisplayName("Love値")] private Text txtLoveParam;
    [SerializeField] [DisplayName("Power値")] private Text txtPowerParam;
    [SerializeField] [DisplayName("Cool値")] private Text txtCoolParam;
    [SerializeField] [DisplayName("左センタースキル")] private Text leftCenterSkill;
    [SerializeField] [DisplayName("左センタースキル効果")] private Text leftCenterSkillEffect;
    [SerializeField] [DisplayName("右センタースキル")] private Text rightCenterSkill;
    [SerializeField] [DisplayName("右センタースキル効果")] private Text rightCenterSkillEffect;
    [SerializeField] [DisplayName("右センタースキルアニメ")] private Animator rightCenterSkillAnim;
    [SerializeField] [DisplayName("左センタースキルアニメ")] private Animator leftCenterSkillAnim;
    [SerializeField] [DisplayName("友好度表示親")] private Transform tranFriendship;
    [SerializeField] [DisplayName("決定ボタン")] private ButtonComponent enterButton;
    [SerializeField] private Image backImage;
    [SerializeField] [DisplayName("ランゲーム前方後方表示オブジェクト")] private GameObject gmoRunGame;
    [DisplayName("センタースキル表記フォーマット")] private string strSkillformat = "{0}(Lv.{1})";

    private List<int> setDataNoList = new List<int>();
    private int unitId;
    private int posChangeBeforeNo = 0;
    /// <summary>
    /// Maps a slot number to the view that currently sits in it. Entries are swapped as cards move,
    /// so this can differ from the order of posChangeDataViewList.
    /// </summary>
    private Dictionary<int, PositionChangeDataView> posChangeDataViewDict = new Dictionary<int, PositionChangeDataView>();
    /// <summary>
    /// Maps a slot number to the resting local X of the list view at index number-1. It is filled
    /// once and never swapped, so it describes the slots, not the cards.
    /// </summary>
    private Dictionary<int, float> posChangeViewPositionDict = new Dictionary<int, float>();
    /// <summary>
    /// Maps a slot number to the card id at opening, with 0 for empty. OnBack compares
    /// workUnitCardDataDict with it to find unsaved changes.
    /// </summary>
    private Dictionary<int, int> initUnitCardDataDict = new Dictionary<int, int>();
    private Dictionary<int, int> workUnitCardDataDict = new Dictionary<int, int>();
    private UserUnitData userUnitData;
    /// <summary>
    /// List index of the tutorial's target slot; the matching slot number is this value plus one.
    /// </summary>
    private const int MOVE_TARGET_POS_IDX = 3;   // 移動先の強制指定

    private FriendshipView friendshipView;

    /// <summary>
    /// Last SD state that Update saw for each centre view. Update and CenterSkillController use it
    /// to spot a change away from 0.
    /// </summary>
    private int oldRightState = 0;
    private int oldLeftState = 0;

    string strFadeIn = "isFadeIn";
    string strFadeOut = "isFadeOut";

    /// <summary>
    /// Its width gives the half-width that GetPositionNo adds to or subtracts from each slot X to
    /// find the slot edges.
    /// </summary>
    public RectTransform viewRect;

    int targetRare = 0;
    /// <summary>
    /// Gates TutorialUnitCheck, so taps during the guidance coroutines or while the tutorial
    /// request is pending are ignored.
    /// </summary>
    bool isTutorialButtonActive = true;

    Transform trnTutorialTargetPosition;

    public void TutorialViewActionPrep()
    {
        ViewActionPrep();
    }

    public void TutorialViewActionWillApper()
    {
        // The tutorial button is disabled before the guidance starts; the coroutine re-enables it
        // at its end.
        ViewActionWillApper();
        isTutorialButtonActive = false;
        PlayTutorialStep();
    }

    public void TutorialViewActionInstantiate()
    {
        ViewActionInstantiate();
    }

    public void TutorialViewActionDidApper()
    {
        ViewActionDidApper();
    }

    public void TutorialViewActionWillDisappear()
    {
        ViewActionWillDisappear();
    }

    void PlayTutorialStep()
    {
        // Binds the enter button to the tutorial check instead of UnitUpdate, so a tap runs the
        // tutorial flow rather than the normal save.
        enterButton.BtnInit(TutorialUnitCheck);
        StartCoroutine(IPlayTutorialStep());

    }

    IEnumerator IPlayTutorialStep()
    {
        ContentsBehaviour<TutorialManager>.Instance.ShowShadow(TutorialManager.SHADOW_TYPE.WHITE);
        yield return new WaitForSeconds(0.5f);
        Vector2 NAVIUSA_POSITION = new Vector2(0.75f, 0.75f);
        yield return StartCoroutine(
              PlayTutorialNaviMessage(AppTextData.GetText("Tutorial", 4301), NAVIUSA_POSITION)
              );

        // 変更先のレアリティを求める
        PositionChangeDataView targetView = null;
        // Picks the view whose card has the highest rarityId. The strict comparison keeps the
        // first such view on ties, and targetRare is kept for TutorialUnitCheck.
        targetRare = int.MinValue;
        foreach (PositionChangeDataView view in posChangeDataViewList)
        {
            if (targetRare < view.userCardData.mstCard.rarityId)
            {
                targetView = view;
                targetRare = view.userCardData.mstCard.rarityId;
            }
        }

        var marker = ContentsBehaviour<TutorialManager>.Instance.ShowMarker(targetView, TutorialManager.MARKER_TYPE.DOWNER_ARROW);
        TurnMarkerSDChara(marker);

        // The target card is hidden while its message is shown, then shown again.
        targetView.gameObject.SafeActive(false);

        yield return StartCoroutine(
            PlayTutorialNaviMessage(AppTextData.GetText("Tutorial", 4302), NAVIUSA_POSITION)
        );


        targetView.gameObject.SafeActive(true);

        ContentsBehaviour<TutorialManager>.Instance.HideCover(true);


        // An empty child object is placed where the list view at MOVE_TARGET_POS_IDX sits, giving
        // the marker a fixed target. IPlayTutorialStep2 reuses it, so this coroutine must have
        // reached this point first.
        trnTutorialTargetPosition = new GameObject("Target").transform;
        trnTutorialTargetPosition.SetParent(transform);

        trnTutorialTargetPosition.position = posChangeDataViewList[MOVE_TARGET_POS_IDX].transform.position;
        ContentsBehaviour<TutorialManager>.Instance.ShowMarker(trnTutorialTargetPosition.gameObject, TutorialManager.MARKER_TYPE.DOWNER_ARROW, 0.0f, false);


        yield return StartCoroutine(
            PlayTutorialNaviMessage(AppTextData.GetText("Tutorial", 4303), NAVIUSA_POSITION)
        );

        ContentsBehaviour<TutorialManager>.Instance.HideCover(false);
        ContentsBehaviour<TutorialManager>.Instance.HideAll();
        isTutorialButtonActive = true;
    }

    void TutorialUnitCheck()
    {
        if (Input.touchCount > 1) { return; }
        if (!isTutorialButtonActive) { return; }
        isTutorialButtonActive = false;

        // Reads the card now in slot number MOVE_TARGET_POS_IDX + 1 (slot 4). Any card with the
        // same rarity as the highest one passes, not only the marked card.
        var cardId = workUnitCardDataDict[MOVE_TARGET_POS_IDX + 1];

        if (Cache.mst.card[cardId].rarityId == targetRare)
        {
            TutorialUnitUpdate();
        }
        else
        {
            // A wrong placement replays the guidance, which sets isTutorialButtonActive back to
            // true when it ends.
            StartCoroutine(IPlayTutorialStep2());
        }

    }

    void TutorialUnitUpdate()
    {
        isTutorialButtonActive = false;

        // Same centre check as UnitUpdate, but the button is re-enabled here so the player can
        // retry.
        if (!CenterPosSetCheck(workUnitCardDataDict))
        {
            ModalMonoManager.OpenMessageModal(string.Empty, "センターにタレントを\n配置してください。", BTN_TYPE.CLOSE, null, new BtnOption("閉じる", 1, null));

            isTutorialButtonActive = true;
            return;
        }

        // Builds the same position list as UnitUpdate, adds a step number and posts it to the
        // tutorial endpoint. Success goes through OnSuccessUnitUpdate, as a normal save does.
        IDictionary<object, object> requestDict = new Dictionary<object, object>();
        List<System.Collections.Generic.IDictionary<object, object>> positionData = new List<System.Collections.Generic.IDictionary<object, object>>();
        foreach (KeyValuePair<int, int> kvp in workUnitCardDataDict)
        {
            System.Collections.Generic.IDictionary<object, object> posDataDict = new System.Collections.Generic.Dictionary<object, object>();
            posDataDict.Add("position_no", kvp.Key);
            posDataDict.Add("item_id", kvp.Value);
            positionData.Add(posDataDict);
        }

        requestDict.Add("unit_id", unitId);
        requestDict.Add("position", positionData);
        requestDict.Add("step_no", 42);

        RequestApiAccess("tutorial/step/done", requestDict, OnSuccessUnitUpdate);

    }

    /// <summary>
    /// Repeats the second half of IPlayTutorialStep without the opening message, recomputing the
    /// target rarity from the current views.
    /// </summary>
    IEnumerator IPlayTutorialStep2()
    {
        // 変更先のレアリティを求める
        PositionChangeDataView targetView = null;
        targetRare = int.MinValue;
        foreach (PositionChangeDataView view in posChangeDataViewList)
        {
            if (targetRare < view.userCardData.mstCard.rarityId)
            {
                targetView = view;
                targetRare = view.userCardData.mstCard.rarityId;
            }
        }

        var marker = ContentsBehaviour<TutorialManager>.Instance.ShowMarker(targetView, TutorialManager.MARKER_TYPE.DOWNER_ARROW, 0.0f, false);
        TurnMarkerSDChara(marker);

        Vector2 NAVIUSA_POSITION = new Vector2(0.75f, 0.75f);

        targetView.gameObject.SafeActive(false);

        yield return StartCoroutine(
            PlayTutorialNaviMessage(AppTextData.GetText("Tutorial", 4302), NAVIUSA_POSITION)
        );

        targetView.gameObject.SafeActive(true);

        ContentsBehaviour<TutorialManager>.Instance.HideCover(true);


        ContentsBehaviour<TutorialManager>.Instance.ShowMarker(trnTutorialTargetPosition.gameObject, TutorialManager.MARKER_TYPE.DOWNER_ARROW, 0.0f, false);

        yield return StartCoroutine(
            PlayTutorialNaviMessage(AppTextData.GetText("Tutorial", 4303), NAVIUSA_POSITION)
        );

        ContentsBehaviour<TutorialManager>.Instance.HideCover(false);
        ContentsBehaviour<TutorialManager>.Instance.HideAll();
        isTutorialButtonActive = true;

    }

    void TurnMarkerSDChara(GameObject marker)
    {
        if (marker != null)
        {
            var sdChara = marker.transform.GetComponentInChildren<SDCharaView>(true);
            if (sdChara != null)
            {
                // A marker left of its parent's origin gets a mirrored sprite and a right turn;
                // otherwise its character turns left with the sprite unmirrored.
                var isLeft = marker.transform.localPosition.x < 0;
                if (isLeft)
                {
                    sdChara.SetSpriteReverse(true);
                    sdChara.TurnRight(false);
                }
                else
                {
                    sdChara.TurnLeft(false);
                    sdChara.SetSpriteReverse(false);
                }
            }
        }
    }

    protected override void Update()
    {
        base.Update();
        // The enter button's State is forced to true every frame.
        enterButton.State = true;

        // Keys are looked up every frame, so the watch follows whichever view currently sits in
        // the centre slot. Only a change from state 0 to 2 fades the panel out, but every change
        // is remembered.
        if (posChangeDataViewDict.ContainsKey(AppDefine.UNIT_CENTER_RIGHT))
        {
            int rightState = posChangeDataViewDict[AppDefine.UNIT_CENTER_RIGHT].GetSdState();
            if (oldRightState != rightState)
            {
                if (rightState == 2 && oldRightState == 0)
                {
                    rightCenterSkillAnim.SetBool(strFadeIn, false);
                    rightCenterSkillAnim.SetBool(strFadeOut, true);
                }
                oldRightState = rightState;
            }

        }

        if (posChangeDataViewDict.ContainsKey(AppDefine.UNIT_CENTER_LEFT))
        {
            int leftState = posChangeDataViewDict[AppDefine.UNIT_CENTER_LEFT].GetSdState();
            if (oldLeftState != leftState)
            {
                if (leftState == 2 && oldLeftState == 0)
                {
                    leftCenterSkillAnim.SetBool(strFadeIn, false);
                    leftCenterSkillAnim.SetBool(strFadeOut, true);
                }
                oldLeftState = leftState;
            }

        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    protected override void AddPreloadResource(ref ResourceDownLoad downloader)
    {
        // Queues the SD costume asset of every card in the unit for download before the panel
        // builds; with no UserUnitData argument nothing is queued.
        var userUnitData = GetArgument<UserUnitData>();
        if (userUnitData != null)
        {
            foreach (var cardData in userUnitData.unitCardData.Values)
            {
                downloader.AddUnityAsset(cardData.sdCostumeResource, false, Cache.CACHE_TYPE.PANEL);
            }
        }
    }

    protected override void ViewActionInstantiate()
    {
        int i, j = 0;
        userUnitData = GetArgument<UserUnitData>();

        enterButton.BtnInit(UnitUpdate);

        unitId = userUnitData.unitId;
        // とりあえず配置されている数だけ処理する
        foreach (var item in userUnitData.positionData)
        {
            // Each placed position initialises the list view at its positionNoIdx with the drag
            // callbacks. Positions holding a card are recorded in setDataNoList, and the rest get
            // a null card.
            int idNum = item.Value.positionNo;
            UserCardData createUserCardData = new UserCardData();
            if (userUnitData.unitCardData.ContainsKey(item.Value.positionNo))
            {
                createUserCardData = userUnitData.unitCardData[item.Value.positionNo];
                setDataNoList.Add(item.Value.positionNo);
            }
            else
            {
                createUserCardData = null;
            }

            posChangeDataViewList[item.Value.positionNoIdx].InitSetting(createUserCardData, idNum, CatchPositionCheck, SetPositionCheck, GetMovePosition);
        }
		// Loads the friendship view under tranFriendship and stores it from the callback;
		// FriendshipSetting later calls into friendshipView.
		PrefabBehaviour.Load<FriendshipView>(
			"Prefabs/Common/Parts/FriendshipView",
			tranFriendship,
			(FriendshipView friendShipView) =>
			{
				friendshipView = friendShipView;
				friendShipView.ViewWillApper();
			},
			Cache.CACHE_TYPE.PANEL
		);

        UnitParamSetting();

        base.ViewActionInstantiate();

        // List index i becomes slot number j = i + 1, so the fourth view is slot 4. The
        // ContainsKey guards keep the first entry if this runs again.
        for (i = 0; i < posChangeDataViewList.Count; i++)
        {
            j = i + 1;
            if (!posChangeDataViewDict.ContainsKey(j))
            {
                posChangeDataViewDict.Add(j, posChangeDataViewList[i]);
            }
            if (!posChangeViewPositionDict.ContainsKey(j))
            {
                posChangeViewPositionDict.Add(j, posChangeDataViewList[i].transform.localPosition.x);
            }

            // A slot without a card gets its number set directly, its font group hidden and card
            // id 0. An occupied slot takes its card id from positionData keyed by slot number.
            if (!SettedDataViewCheck(j))
            {
                posChangeDataViewList[i].SetPosNo(j);
                posChangeDataViewList[i].SetActiveFontGroup(false);
                if (!initUnitCardDataDict.ContainsKey(j))
                {
                    initUnitCardDataDict.Add(j, 0);
                }
            }
            else
            {
                if (!initUnitCardDataDict.ContainsKey(j))
                {
                    initUnitCardDataDict.Add(j, userUnitData.positionData[j].cardId);
                }
            }
        }

        // The working dictionary starts as a copy, so swaps never change the snapshot taken at
        // opening.
        workUnitCardDataDict = new Dictionary<int, int>(initUnitCardDataDict);

        FriendshipSetting();

        CenterSkillController();

        // Units above UNIT_ID_MELTANIALAND_BASE hide both centre-skill panels and show the run-game
        // front/back indicator instead.
        if (userUnitData.unitId > AppDefine.UNIT_ID_MELTANIALAND_BASE)
        {
            leftCenterSkillAnim.gameObject.SafeActive(false);
            rightCenterSkillAnim.gameObject.SafeActive(false);
            gmoRunGame.SafeActive(true);
        }
    }

    public override void OnBack()
    {
        bool flag = true;
        foreach (var item in workUnitCardDataDict)
        {
            // The first slot whose card differs opens a single confirmation. "Yes" goes back after
            // a 0.5 s delay and "no" stays on the page; with no differences the page goes back at
            // once.
            if (item.Value != initUnitCardDataDict[item.Key])
            {
                ModalMonoManager.OpenMessageModal(AppTextData.GetText("Talent", 1301), AppTextData.GetText("OtherPage", 1502), BTN_TYPE.BOTH, new BtnOption("はい", 1, () =>
                {
                    OnBacjCallBack();
                }), new BtnOption("いいえ", 2, null));
                flag = false;
                break;
            }
        }

        if (flag)
        {
            Syrobex.PageManager.Back(true, userUnitData);
        }
    }

    public void OnBacjCallBack()
    {

        CallbackWaitForSeconds(() =>
        {
            Syrobex.PageManager.Back(true, userUnitData);
        }, 0.5f);
    }

    bool SettedDataViewCheck(int checkNo)
    {
        // Linear search of the slot numbers that held a card when the panel opened.
        for (int i = 0; i < setDataNoList.Count; i++)
        {
            if (setDataNoList[i] == checkNo)
            {
                return true;
            }
        }
        return false;
    }

    public void SetPositionCheck(int changeNo, float releasePosX)
    {
        // Called on release. changeNo is the held card's slot and the release X picks the target
        // slot. When they differ, the card at the target is animated to the held card's resting X
        // and the two slots swap; the centre panels are refreshed either way.
        int numCheck = GetPositionNo(releasePosX);
        posChangeDataViewDict[numCheck].SetWaitingAnim(false);
        if (changeNo != numCheck)
        {
            // ポジション変更先へのアニメーション
            posChangeDataViewDict[numCheck].PositionChangeSetting(GetMovePosition(changeNo));

            UnitPositionChange(changeNo, numCheck);
            FriendshipSetting();
        }

        CenterSkillController();

    }

    // タッチイベント側へセット
    public float GetMovePosition(int posNo)
    {
        return posChangeViewPositionDict[posNo];
    }

    /// <summary>
    /// Swaps the card ids, then the views, then the views' posNo values. If each view's posNo
    /// matched its key before, it still does; for example, after swapping 2 and 5 the former slot-5
    /// view sits under key 2 with posNo 2.
    /// </summary>
    void UnitPositionChange(int changeNo1, int changeNo2)
    {
        // 内部的に位置情報を入れ替え
        int cardTempData = workUnitCardDataDict[changeNo1];
        workUnitCardDataDict[changeNo1] = workUnitCardDataDict[changeNo2];
        workUnitCardDataDict[changeNo2] = cardTempData;

        // 実体も入れ替え
        PositionChangeDataView posViewData = posChangeDataViewDict[changeNo1];
        posChangeDataViewDict[changeNo1] = posChangeDataViewDict[changeNo2];
        posChangeDataViewDict[changeNo2] = posViewData;

        int numTmp = posChangeDataViewDict[changeNo1].posNo;
        posChangeDataViewDict[changeNo1].SetPosNo(posChangeDataViewDict[changeNo2].posNo);
        posChangeDataViewDict[changeNo2].SetPosNo(numTmp);
    }

    void UnitUpdate()
    {
        // Taps made with more than one finger are ignored.
        if (Input.touchCount > 1) { return; }

        // センターのタレントを選択されているかチェックする
        if (!CenterPosSetCheck(workUnitCardDataDict))
        {
            ModalMonoManager.OpenMessageModal(string.Empty, "センターにタレントを\n配置してください。", BTN_TYPE.CLOSE, null, new BtnOption("閉じる", 1, null));

            return;
        }

        // 並び順を決定する場合の通信
        IDictionary<object, object> requestDict = new Dictionary<object, object>();
        List<System.Collections.Generic.IDictionary<object, object>> positionData = new List<System.Collections.Generic.IDictionary<object, object>>();
        // Every slot is sent, including empty ones with item_id 0, as one position_no and item_id
        // entry each.
        foreach (KeyValuePair<int, int> kvp in workUnitCardDataDict)
        {
            System.Collections.Generic.IDictionary<object, object> posDataDict = new System.Collections.Generic.Dictionary<object, object>();
            posDataDict.Add("position_no", kvp.Key);
            posDataDict.Add("item_id", kvp.Value);
            positionData.Add(posDataDict);
        }

        requestDict.Add("unit_id", unitId);
        requestDict.Add("position", positionData);

        RequestApiAccess("unit/edit/positionAll", requestDict, OnSuccessUnitUpdate);
    }

    private void OnSuccessUnitUpdate(ServerAccess access, AppData data)
    {
        // Every view plays the turn pose, and the page goes back one second later with the unit
        // data.
        foreach (var posView in posChangeDataViewList)
        {
            posView.SetTurnPoseAnim(true);
        }

        CallbackWaitForSeconds(ChangeTopPanel, 1.0f);
    }

    void CenterSkillController()
    {
        var leftSdState = posChangeDataViewDict[AppDefine.UNIT_CENTER_LEFT].GetSdState();
        var rightSdState = posChangeDataViewDict[AppDefine.UNIT_CENTER_RIGHT].GetSdState();

        // The panels fade in when either centre view is in state 3, or when its current and last
        // seen states are both 0. A panel fades in only if its centre slot holds a card.
        if (leftSdState == 3 ||
            (leftSdState == 0 && oldLeftState == 0) ||
            rightSdState == 3 ||
            (rightSdState == 0 && oldRightState == 0))
        {
            if (posChangeDataViewDict[AppDefine.UNIT_CENTER_LEFT].userCardData != null)
            {
                leftCenterSkillAnim.SetBool(strFadeIn, true);
                leftCenterSkillAnim.SetBool(strFadeOut, false);
            }

            if (posChangeDataViewDict[AppDefine.UNIT_CENTER_RIGHT].userCardData != null)
            {
                rightCenterSkillAnim.SetBool(strFadeIn, true);
                rightCenterSkillAnim.SetBool(strFadeOut, false);
            }
        }

        if (posChangeDataViewDict.ContainsKey(AppDefine.UNIT_CENTER_LEFT))
        {
            if (posChangeDataViewDict[AppDefine.UNIT_CENTER_LEFT].userCardData != null)
            {
                UserCardData leftCenterData = posChangeDataViewDict[AppDefine.UNIT_CENTER_LEFT].userCardData;
                // At level 0 only the name is shown; otherwise strSkillformat adds the level, so a
                // skill named X at level 2 gives X(Lv.2).
                if (leftCenterData.centerSkill.lv == 0)
                {
                    leftCenterSkill.SetLabel(leftCenterData.centerSkill.name);
                }
                else
                {
                    leftCenterSkill.SetLabel(string.Format(strSkillformat, leftCenterData.centerSkill.name, leftCenterData.centerSkill.lv));
                }
                leftCenterSkillEffect.SetLabel(leftCenterData.centerSkill.comment);
            }
        }

        if (posChangeDataViewDict.ContainsKey(AppDefine.UNIT_CENTER_RIGHT))
        {
            if (posChangeDataViewDict[AppDefine.UNIT_CENTER_RIGHT].userCardData != null)
            {
                UserCardData rightCenterData = posChangeDataViewDict[AppDefine.UNIT_CENTER_RIGHT].userCardData;
                if (rightCenterData.centerSkill.lv == 0)
                {
                    rightCenterSkill.SetLabel(rightCenterData.centerSkill.name);
                }
                else
                {
                    rightCenterSkill.SetLabel(string.Format(strSkillformat, rightCenterData.centerSkill.name, rightCenterData.centerSkill.lv));
                }
                rightCenterSkillEffect.SetLabel(rightCenterData.centerSkill.comment);
            }
        }
    }

    private void ChangeTopPanel()
    {
        Syrobex.PageManager.Back(true, userUnitData);
    }


    void UnitParamSetting()
    {
        // All three values use the same text entry, filled with the unit's red, yellow and blue
        // parameters.
        txtLoveParam.SetLabel(AppTextData.GetText("Talent", 1903, userUnitData.redParam));
        txtPowerParam.SetLabel(AppTextData.GetText("Talent", 1903, userUnitData.yellowParam));
        txtCoolParam.SetLabel(AppTextData.GetText("Talent", 1903, userUnitData.blueParam));
    }

    public void CatchPositionCheck(float catchPosX)
    {
        // Called while a card is held at catchPosX. A centre panel fades out while the card is
        // over that centre slot and fades in otherwise, unless that centre view's SD state is 2.
        int numCheck = GetPositionNo(catchPosX);

        // センタースキル枠のアニメーション
        int rightState = posChangeDataViewDict[AppDefine.UNIT_CENTER_RIGHT].GetSdState();
        if (rightState != 2)
        {
            if (numCheck == AppDefine.UNIT_CENTER_RIGHT)
            {
                rightCenterSkillAnim.SetBool(strFadeIn, false);
                rightCenterSkillAnim.SetBool(strFadeOut, true);
            }
            else
            {
                rightCenterSkillAnim.SetBool(strFadeIn, true);
                rightCenterSkillAnim.SetBool(strFadeOut, false);
            }
        }
        
        int leftState = posChangeDataViewDict[AppDefine.UNIT_CENTER_LEFT].GetSdState();
        if (leftState != 2)
        {
            if (numCheck == AppDefine.UNIT_CENTER_LEFT)
            {
                leftCenterSkillAnim.SetBool(strFadeIn, false);
                leftCenterSkillAnim.SetBool(strFadeOut, true);
            }
            else
            {
                leftCenterSkillAnim.SetBool(strFadeIn, true);
                leftCenterSkillAnim.SetBool(strFadeOut, false);
            }
        }

        // The waiting animation moves from the previously hovered slot to the new one. A value of
        // 0 means no slot has been hovered yet, so the first call only records the slot.
        if (posChangeBeforeNo != numCheck && posChangeBeforeNo != 0)
        {
            posChangeDataViewDict[numCheck].SetWaitingAnim(true);
            posChangeDataViewDict[posChangeBeforeNo].SetWaitingAnim(false);
        }

        posChangeBeforeNo = numCheck;

    }

    /// <summary>
    /// Maps an X to a slot number by walking outward from the middle. Take six slots at -500, -300,
    /// -100, 100, 300 and 500 with half width 100: X 250 stops at slot 5 (edges 200 and 400), X 450
    /// runs past the loop and returns 6, X -250 returns 2 and X -450 returns 1. An X of exactly 0
    /// takes the left branch.
    /// </summary>
    int GetPositionNo(float posX)
    {
        int half = posChangeViewPositionDict.Count / 2;
        int half2 = half + 1;
        float viewPosX = 0.0f;
        float halfViewWidth = viewRect.sizeDelta.x / 2;

        int i;
        if (posX > 0.0f)
        {
            for (i = half2; i < posChangeViewPositionDict.Count; i++)
            {
                if (posChangeViewPositionDict[i] + halfViewWidth >= posX && viewPosX < posX)
                {
                    break;
                }
                viewPosX = posChangeViewPositionDict[i] + halfViewWidth;
            }
        }
        else
        {
            for (i = half; i > 1; i--)
            {
                if (posChangeViewPositionDict[i] - halfViewWidth <= posX && viewPosX > posX)
                {
                    break;
                }
                viewPosX = posChangeViewPositionDict[i] - halfViewWidth;
            }
        }
        return i;
    }

    void FriendshipSetting()
    {
        if (!CenterPosSetCheck(workUnitCardDataDict))
        {
            // センターがセットされていない場合は友好度表記をしない
            return;
        }

        // Both centre card ids are turned into character ids through the master card table.
        // Friendship is fetched in both directions and both are passed to the view together.
        int cardDataId1 = workUnitCardDataDict[AppDefine.UNIT_CENTER_LEFT];
        int cardDataId2 = workUnitCardDataDict[AppDefine.UNIT_CENTER_RIGHT];
        int charaId1 = Cache.mst.card[cardDataId1].charactorId;
        int charaId2 = Cache.mst.card[cardDataId2].charactorId;
        UserCharaFriendship friendShip1 = Cache.user.GetUserCharaFriendshipData(charaId1, charaId2);
        UserCharaFriendship friendShip2 = Cache.user.GetUserCharaFriendshipData(charaId2, charaId1);
        friendshipView.SetData(friendShip1, friendShip2, true, false);
    }

    bool CenterPosSetCheck(Dictionary<int, int> dict)
    {
        // A centre slot counts as empty when its card id is 0.
        if (dict[AppDefine.UNIT_CENTER_LEFT] == 0 || dict[AppDefine.UNIT_CENTER_RIGHT] == 0)
        {
            return false;
        }

        return true;
    }

}

/// <summary>
/// Carries the UserUnitData to open the panel with; the AppData constructor leaves userUnitData
/// null.
/// </summary>
public class TalentPositionChangePanelDisplayOption : PanelDisplayOption
{
    public UserUnitData userUnitData;
    public TalentPositionChangePanelDisplayOption(UserUnitData userUnitData)
    {
        this.userUnitData = userUnitData;
    }

    public TalentPositionChangePanelDisplayOption(AppData param) : base(param)
    {
    }
}

/*
 * Lets the player pick a character from a scrollable list and drag it onto one apartment room to
 * move it in, or clear the room with the remove button, then commit the change. ViewActionPrep
 * reads the target ApartmentRoomView argument and builds the filtered, sorted list. The drag
 * handlers move a world-space drag object and hand a drop on a "Room"-tagged object to UseItem.
 * The decide button sends the assignment to ApartmentManager only when the resident differs from
 * the one recorded at prep. The flags isDrag, isProcess and isDecide are shared guards that make
 * the buttons and back action ignore input while a drag, a pending step or a committed assignment
 * is under way. A tutorial path wraps the same view actions, points the player at the owned
 * character with the highest card rarity, and swaps the scroll callbacks for filtered versions.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Syrobex;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ApartmentRoomAssignPanelController : DragListItemPanelController, ITutorial, IAwakeLinkPrefabListener
{
	/// <summary>
	/// チュートリアル引っ越しヘルプを表示するTransform
	/// </summary>
	[SerializeField, DisplayName("チュートリアル引っ越しヘルプtransform")]
	private Transform trnAssignHelp;


	/// <summary>
	/// チュートリアル時にプレイヤーが引っ越しさせるべきキャラ
	/// </summary>
	private UserCharaData tutorialTargetChara;
	
	/// <summary>
	/// チュートリアル引っ越しヘルプに紐づくAnimator
	/// </summary>
	private Animator animatorAssignHelp;
	
	
	/// <summary>
	/// 決定ボタン.
	/// </summary>
	[SerializeField, DisplayName("決定ボタン")]
	private ButtonComponent decideButton;

    /// <summary>
    /// キャンセルボタン.
    /// </summary>
    [SerializeField, DisplayName("キャンセルボタン")]
    private ButtonComponent cancelButton;
    
    /// <summary>
    /// ソートボタン.
    /// </summary>
    [SerializeField, DisplayName("ソートボタン")]
    private ButtonComponent sortButton;
    
    /// <summary>
    /// 昇降順ボタン
    /// </summary>
    [SerializeField, DisplayName("昇降順ボタン")]
    private ButtonComponent orderButton;
    
    /// <summary>
    /// 昇降順Button内アロー
    /// </summary>
    [SerializeField, DisplayName("昇降順マーク")]
    private GameObject orderArrow;

    /// <summary>
    /// Mapボタン.
    /// </summary>
    [SerializeField, DisplayName("Mapボタン")]
    private ButtonComponent mapButton;

    /// <summary>
    /// 退去ボタン.
    /// </summary>
    [SerializeField, DisplayName("退去ボタン")]
    private ButtonComponent removeButton;
    
    [SerializeField, DisplayName("表札")]
    private GameObject gmoNamePlate;

    /// <summary>
    /// Seconds the help stays faded out before HelpWait fades it back in.
    /// </summary>
    const float HELP_DISP_WAIT_TIME = 3.0f;

    /// <summary>
    /// Room passed in as the view argument; every assignment, name plate and button state on this
    /// panel refers to it.
    /// </summary>
    ApartmentRoomView roomView = null;
    /// <summary>
    /// Cached at prep so UseItem can tell whether a drop landed on this panel's room or on another
    /// one.
    /// </summary>
    int               roomNumber = 0;

    ApartmentHelpView   helpView = null;

    CanvasGroup cgHelp = null;

    /// <summary>
    /// True while the help is shown or fading in; the next press while it is true starts a
    /// fade-out.
    /// </summary>
    bool    dispHelp = false;

    Text    sortLabelText = null;
    Text    nameText = null;

    /// <summary>
    /// Characters currently listed. FilterSorting rebuilds it, while the order button only re-sorts
    /// it in place.
    /// </summary>
    List<UserCharaData> dispCharaList = null;
    
    /// <summary>
    /// Keeps only the list returned by the first RemoveRoom call on this panel, because later calls
    /// don't overwrite it. On decide, each id in it other than the current resident gets
    /// SetCharaRequest(id, 0).
    /// </summary>
    List<int>           removeResidentList = null;
    
    /// <summary>
    /// Resident charaId when the panel opened, or 0 for an empty room; compared with the current
    /// resident to detect a change.
    /// </summary>
    int     preCharaId = 0;

    /// <summary>
    /// Set in the server callback of a real assignment so no further button, back or sort input is
    /// handled while the panel closes.
    /// </summary>
    bool    isDecide = false;
    
    ApartmentPageController page = null;

    bool isAscOrder;

    #region ITutorial

    /// <summary>
    /// Queues the face icon and costume resources of every owned character, and hands
    /// ViewActionPrep to the ResourceDownLoad as its callback, so the normal prep runs from there
    /// rather than directly.
    /// </summary>
    public void TutorialViewActionPrep() {
        var downloadAccessKeeper = new ResourceDownLoad(_keeper => ViewActionPrep());
        foreach (var chara in Cache.user.chara.Values) {
            var mstChara = Cache.mst.GetCharaData(chara.charaId);
            downloadAccessKeeper.AddImage(mstChara.GetFaceIconPath(), false, false, Cache.CACHE_TYPE.PANEL);
            downloadAccessKeeper.AddCostumeResource(chara.costumeData, true,  Cache.CACHE_TYPE.PANEL);
        }
        AppMgrs.access.AccessKeeperSet(downloadAccessKeeper, Access.LOADER_TYPE.DownloadProgress, Access.LOADER_TYPE.DownloadProgress);
    }


    public void TutorialViewActionInstantiate() {
        ViewActionInstantiate();
    }

    /// <summary>
    /// Runs the normal appear step, then starts the first tutorial step.
    /// </summary>
    public void TutorialViewActionWillApper() {
        ViewActionWillApper();
        PlayTutorialStep();
    }

    public void TutorialViewActionDidApper() {
        ViewActionDidApper();
    }

    public void TutorialViewActionWillDisappear() {
        ViewActionWillDisappear();
    }

    /// <summary>
    /// Loads the assign-help prefab only while no Animator has been captured yet. The decide-room
    /// coroutine starts on every call, so each retry after a wrong drop replays the navigation and
    /// marker.
    /// </summary>
    private void PlayTutorialStep() {
        if (animatorAssignHelp == null) {
            PrefabBehaviour.Load<PrefabBehaviour>("Prefabs/Tutorial/ApartmentAssignHelp", trnAssignHelp, view => {
                animatorAssignHelp = view.gameObject.GetComponent<Animator>();
                view.ViewWillApper();
            });
        }
        //チュートリアル１「キャラを選択しよう！」
        StartCoroutine(IPlayTutorialDecideRoom());
    }


    /// <summary>
    /// Builds a map from charaId to the highest rarityId among the owned cards of that character.
    /// For example, cards of character 5 with rarity 2 and 4 give 4. The active list view with the
    /// highest value becomes the target, and the strict comparison keeps the earliest view on a
    /// tie. Characters with no card are never chosen.
    /// </summary>
    private IEnumerator IPlayTutorialDecideRoom() {
        if (sortButton != null) {
            sortButton.enabled = false;
        }
        if (orderButton != null) {
            orderButton.enabled = false;
        }
        
        //キャラカードのレアリティを判定
        int maxRare = int.MinValue;
        var charaCardRareData =new Dictionary<int, int>();//、key:charaId、value:rarityId
        foreach (var usercard in Cache.user.card.Values) {
            var charaId = usercard.mstCard.charactorId;
            var rarityId = usercard.mstCard.rarityId;
            if (charaCardRareData.ContainsKey(charaId) == false) {
                charaCardRareData.Add(charaId, rarityId);
            } else if (charaCardRareData[charaId] < rarityId) {
                charaCardRareData[charaId] = rarityId;
            }
        }
        yield return null;
        //ナビメッセージ表示
        yield return StartCoroutine(PlayTutorialNaviMessage(AppTextData.GetText("Tutorial", 9022), new Vector2(0.6f, .4f)));
        CharaDataView targetView = null;
        List<PrefabBehaviour> activeList = itemDataViewList.GetActiveObjects();
        foreach (var prefabBehaviour in activeList) {
            var charaView = prefabBehaviour as CharaDataView;
            if (charaView == null || charaView.myData == null) {
                continue;
            }
            var charaId = charaView.myData.charaId;
            if (charaCardRareData.ContainsKey(charaId)
                && maxRare < charaCardRareData[charaId]) {
                maxRare = charaCardRareData[charaId];
                tutorialTargetChara = charaView.myData;
                targetView = charaView;
            }
        }
        //チュートリアルマーカー表示
        ContentsBehaviour<TutorialManager>.Instance.ShowMarker(targetView, TutorialManager.MARKER_TYPE.LEFT_ARROW, 100f, true);
        targetView.tapAction = TutorealOnTapCharaDataView;
        
        // Waits for any press of the primary button, wherever it lands, before hiding the marker.
        while (true) {
            if (Input.GetMouseButtonDown(0)) {
                break;
            }
            yield return null;
        }
        ContentsBehaviour<TutorialManager>.Instance.HideAll();

        mapButton.State = false;
        mapButton.enabled = false;
        
        // The tutorial drag handlers are installed only when the list's scroll rect is a
        // UniScrollRect.
        var scroll = itemDataViewList.scrollRect as UniScrollRect;
        if (null != scroll)
        {
            scroll.onBeginDrag = TutorialOnBeginDrag;
            scroll.onDrag = TutorialOnDrag;
            scroll.onEndDrag = TutorialOnEndDrag;
            scroll.stopMovement = StopMovement;
        } 
    }


    private void TutorealOnTapCharaDataView(UserCharaData data = null) {
        animatorAssignHelp.SetBool("isTap", true);
    }

    private void TutorialOnBeginDrag(PointerEventData eventData)    {
        AppDebug.Log("TutorialOnBeginDrag", "Develop");
        OnBeginDrag(eventData);
    }

    /// <summary>
    /// Drags of any character other than the tutorial target are ignored, so only the target can
    /// produce a drag object.
    /// </summary>
    private void TutorialOnDrag(PointerEventData eventData)    {
        if (TutorialCheckTargetChara() == false) {
            return;
        }
        OnDrag(eventData);
    }
    
    /// <summary>
    /// A target drop that leaves the room occupied advances to the decide step. A target drop that
    /// leaves it empty, or a drop of another character, still ends the drag so the selection is
    /// reset, and then replays the select step.
    /// </summary>
    private void TutorialOnEndDrag(PointerEventData eventData) {
        AppDebug.Log("TutorialOnEndDrag", "Develop");
        animatorAssignHelp.SetBool("isTap", false);
        if (TutorialCheckTargetChara()) {
            OnEndDrag(eventData);

            if (roomView.CurrentResident != null) {
                animatorAssignHelp.gameObject.SafeActive(false);
                StartCoroutine(IPlayTutorialDecided());
            } else {
                PlayTutorialStep();
            }
        } else {
            OnEndDrag(eventData);
            PlayTutorialStep();
        }
    }

    /// <summary>
    /// ドラッグ中のキャラが引っ越しさせるべきキャラと一致しているか確認
    /// </summary>
    /// <returns></returns>
    private bool TutorialCheckTargetChara() {
        // Compares the dragged view's data with the chosen target by reference.
        if (null == selItem) {
            return false;
        }
        var charView = selItem.GetComponent<CharaDataView>();
        if (charView == null || charView.myData != tutorialTargetChara) {
            return false;
        }
        return true;
    }
    
    /// <summary>
    /// 決定を押そう
    /// </summary>
    /// <returns></returns>
    private IEnumerator IPlayTutorialDecided() {
        // ShowMarker returns a copy of the decide button, and that copy is wired to the tutorial
        // handler, so the press the player makes goes through OnTutorialDecideButton.
        yield return StartCoroutine(PlayTutorialNaviMessage(AppTextData.GetText("Tutorial", 9023), new Vector2(0.6f, .5f)));
        var copy = ContentsBehaviour<TutorialManager>.Instance.ShowMarker(decideButton, TutorialManager.MARKER_TYPE.RIGHT_ARROW, 100f, true);
        var button = copy.GetComponent<ButtonComponent>();
        button.SetBtnInit(()=> {OnTutorialDecideButton();}, true);
    }
    
    /// <summary>
    /// 「決定」を押したとき
    /// </summary>
    private void OnTutorialDecideButton() {
        if(isDrag)
            return;

        if(null != roomView) {
            ContentsBehaviour<ApartmentManager>.Instance.TutorialRequestUpdateRoomAssign(roomView.RoomNumber, roomView.CurrentResident != null ? roomView.CurrentResident.charaId : 0, 
                () => {
                    if(roomView.CurrentResident == null) {
                        roomView.SetSignborad(null, true);
                    }
                    else {
                        roomView.CurrentResident.Walk();
                    }
                    ContentsBehaviour<TutorialManager>.Instance.HideAll();
                    Back();
                }
            );
            if (removeResidentList != null) {
                foreach (int charaId in removeResidentList) {
                    if (roomView.CurrentResident != null && charaId != roomView.CurrentResident.charaId) {
                        AppKvsManager.user.SetCharaRequest(charaId, 0);
                    }
                }
            }
        }
    }

    #endregion

#region Inherited

    /// <summary>
    /// Prefab instantiated for each list entry.
    /// </summary>
    protected override string itemPrefabPath { 
        get {
            return "Prefabs/Apartment/Parts/CharaDataView";
        }
    }

    /// <summary>
    /// OnEndDrag passes a drop to UseItem only when the raycast hit has this tag.
    /// </summary>
    protected override string targetTagName { 
        get {
            return "Room";
        }
    }
    
    /// <summary>
    /// trueが昇順。falseが降順
    /// </summary>
    private bool IsAscOrder {
        get => isAscOrder;
        set {
            //昇降順.
            if (orderArrow != null) {
                orderArrow.transform.rotation =
		            value
		                ? new Quaternion(0.0f, 0.0f, 180f, 0f)
		                : Quaternion.identity;
            }
            isAscOrder = value;
            AppKvsManager.user.CharaSelectListSortOrder = value;
        }
    }

    #endregion

    #region IAwakeLinkPrefabListener

    /// <summary>
    /// Registers the callback so the help view is captured when the linked prefab is created.
    /// </summary>
    void IAwakeLinkPrefabListener.OnAwakeLinkPrefab(LinkPrefab linkPrefab) {
        linkPrefab.createCallback = OnCreateLinkPrefab;
    }
    //ヘルプ画面取り出し
    private void OnCreateLinkPrefab(LinkPrefab linkPrefab, GameObject gmo) {
        // Sets the help text, caches its CanvasGroup for fading, and marks it shown so the first
        // press fades it out.
        helpView = gmo.GetComponent<ApartmentHelpView>();
        helpView.text = AppTextData.GetText("Apartment", 1001);
        cgHelp = gmo.SafeGetComponent<CanvasGroup>();
        dispHelp = true;
    }


#endregion //IAwakeLinkPrefabListener

    /// <summary>
    /// Button wiring and the cached label Text components must exist before prep, which writes the
    /// name plate and the sort label.
    /// </summary>
    private void Awake() {
        decideButton.SetBtnInit(OnDecideButton);
        cancelButton.SetBtnInit(OnCancelButton);
        sortButton.SetBtnInit(OnSortButton);
        orderButton.SetBtnInit(OnSortOrderButton);
        mapButton.SetBtnInit(OnMapButton);
        removeButton.SetBtnInit(OnRemoveButton);
        nameText = gmoNamePlate.SafeGetComponentInChildren<Text>();
        sortLabelText = sortButton.SafeGetComponentInChildren<Text>();
    }

    /// <summary>
    /// Runs every frame the primary button is held; PlayHelpAnimation acts only while dispHelp is
    /// true.
    /// </summary>
    protected override void Update() {
        base.Update();
        if(Input.GetMouseButton(0)) {
            PlayHelpAnimation();
        }
    }

    /// <summary>
    /// Without a room argument, isError is set and ViewPreped is never called. Otherwise every
    /// room's tap action is cleared and only this room gets OnRoomButton.
    /// </summary>
    protected override void ViewActionPrep()
    {
        roomView = this.GetArgument<ApartmentRoomView>();

        if(null == roomView) {
            isError = true;
            return;
        }

        var roomViewList = ContentsBehaviour<ApartmentManager>.Instance.GetRoomViewList();

        foreach(var room in roomViewList) {
            room.tapAction = null;
        }

        roomView.tapAction = OnRoomButton;

        roomNumber = roomView.RoomNumber;

        if (roomView.CurrentResident == null) {
            gmoNamePlate.SafeActive(false);
        } else {
            gmoNamePlate.SafeActive(true);
            nameText.SetLabel(roomView.CurrentResident.charaName);
            preCharaId = roomView.CurrentResident.charaId;
        }

        // Game time stays stopped while the panel is open; ViewActionWillDisappear resumes it.
        if(!GameTimeManager.isStop) {
            GameTimeManager.Stop();
        }

        //昇降順の設定.
        IsAscOrder = AppKvsManager.user.CharaSelectListSortOrder;

        dispCharaList = FilterSorting(AppKvsManager.user.CharaSelectListSortType, AppKvsManager.user.CharaGroupFilter, AppKvsManager.user.CharaCharaFilter);

        MakeItemViewList(dispCharaList);

        removeButton.State = (null != roomView.CurrentResident);

        isDecide = false;

        page = PageManager.GetCurrentPage<ApartmentPageController>();

        ViewPreped();
    }

    /// <summary>
    /// Locks the apartment scroll while the panel is shown; ViewActionWillDisappear unlocks it.
    /// </summary>
    protected override void ViewActionWillApper() {
        ContentsBehaviour<ApartmentManager>.Instance.LockScroll(true);

        ViewDidApper();
    }

    protected override void ViewActionWillDisappear() {
        ContentsBehaviour<ApartmentManager>.Instance.LockScroll(false);
        GameTimeManager.Play();
        base.ViewActionWillDisappear();
    }

    /// <summary>
    /// Each list item gets its UserCharaData together with this panel's room number.
    /// </summary>
    protected override void InitItemDataView(PrefabBehaviour prefabComponent, object data) {
        var dataView = prefabComponent as CharaDataView;
        dataView.SetData((UserCharaData)data, roomView.RoomNumber);
        dataView.ViewWillApper();
    }
    

    /// <summary>
    /// Ignored during a drag, a pending step or after decide. A changed resident asks for
    /// confirmation first, and only "はい" closes the panel.
    /// </summary>
    public override void OnBack() {
        if(isDrag || isProcess || isDecide) {
            return;
        }

        int currentCharaId = roomView.CurrentResident != null ? roomView.CurrentResident.charaId : 0;

        if (preCharaId != currentCharaId) {
            OpenConfirmDialog(() => {
                Back();
            });
        }
        else {
            Back();
        }
    }

    private void Back() {
        // The reset coroutine runs on ApartmentManager, so it belongs to the manager's lifetime
        // rather than to this panel's.
        ContentsBehaviour<ApartmentManager>.Instance.StartCoroutine(ContentsBehaviour<ApartmentManager>.Instance.ResetRoom());
        // Navigates back only when no modal is open.
        if(!ModalMonoManager.IsExist) {
            PageManager.Back();
        }
    }

    public void OnRoomButton(ApartmentRoomView room) {
    }

    /// <summary>
    /// An unchanged resident just closes the panel and, if the resident has an empty State, calls
    /// Execute on it. A change, for example preCharaId 12 with the room now empty, sends
    /// RequestUpdateRoomAssign with 0 and closes only after the server callback and
    /// ConfilmedRoomAssign.
    /// </summary>
    public void OnDecideButton() {
        if( isDrag )
            return;

        if(null == roomView) {
            return;
        }

        if(isDecide) {
            return;
        }

        if(isProcess) {
            return;
        }

        int currentCharaId = roomView.CurrentResident != null ? roomView.CurrentResident.charaId : 0;

        if( preCharaId == currentCharaId ) {
            Back();
            if (roomView.CurrentResident != null
                && string.IsNullOrEmpty(roomView.CurrentResident.State)) {
                roomView.CurrentResident.Execute();
            }
        } else {
            ContentsBehaviour<ApartmentManager>.Instance.RequestUpdateRoomAssign(roomView.RoomNumber, currentCharaId, 
                () => {
                    isDecide = true;
                    StartCoroutine(ConfilmedRoomAssign(() => {
                        Back();
                    }));
                }
            );
            if (removeResidentList != null) {
                foreach (int charaId in removeResidentList) {
                    if (roomView.CurrentResident != null && charaId != roomView.CurrentResident.charaId) {
                        AppKvsManager.user.SetCharaRequest(charaId, 0);
                    }
                }
            }
        }
    }

    /// <summary>
    /// For an empty room the signboard is cleared. Otherwise it waits frame by frame until the
    /// resident's motion change ends, then starts it walking, and only then runs the callback.
    /// </summary>
    private IEnumerator ConfilmedRoomAssign(System.Action action) {
        var resident = roomView.CurrentResident;
        if (resident == null) {
            roomView.SetSignborad(null, true);
        } else {
            while (resident.isChangeMotion == true) {
                yield return null;
            }
            roomView.CurrentResident.Walk();
        }
        if (action != null) {
            action();
        }
    }

    public void OnCancelButton() {
        OnBack();
    }
    
    /// <summary>
    /// Flips the order and re-sorts the current list without filtering it again, then rebuilds the
    /// item views.
    /// </summary>
    private void OnSortOrderButton ()
	{	
        if(isDrag)
            return;
        
        if(isDecide) {
            return;
        }
        
        if(isProcess) {
            return;
        }
        
        IsAscOrder = !IsAscOrder;
        
        dispCharaList.Sort(SortCharaList);
       
        MakeItemViewList(dispCharaList);
	}

    private void OnSortButton() {
        if(isDrag)
            return;

        if(isDecide) {
            return;
        }

        if(isProcess) {
            return;
        }

        ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Common/SortFilterModal"), true, ReceiveLoadSortModal);
    }

    private void ReceiveLoadSortModal(ModalController modal) {
        // Only these two sort options and these two filter groups are offered in the modal.
        var filter = new[] { AppDefine.CARD_SORT.GET_NO, AppDefine.CARD_SORT.CHARA_NO };
        var enableFilter = new[] { CardFilterGroup.Element.Group, CardFilterGroup.Element.Chara };
    
        var sortFilterModal = modal as CardSortFilterModalController;
        if(null != sortFilterModal) {
            sortFilterModal.ButtonSetting(filter, enableFilter);

            // The modal starts from the saved sort type and filters, with attrRare fixed at 0.
            AppDefine.SortFilter.Card filterSortStruct = new AppDefine.SortFilter.Card();

            filterSortStruct.sortId = AppKvsManager.user.CharaSelectListSortType;
            filterSortStruct.attrRare = 0;
            filterSortStruct.group = AppKvsManager.user.CharaGroupFilter;
            filterSortStruct.charaList = AppKvsManager.user.CharaCharaFilter;

            sortFilterModal.SetData(filterSortStruct, OnDecideModalButton, 1, false, false);
        }
    }

    /// <summary>
    /// Saves the chosen sort and filters before rebuilding. SortCharaList reads the saved sort
    /// type, not the sortId passed on, so the saved value must be written first.
    /// </summary>
    private void OnDecideModalButton(AppDefine.SortFilter.Card sortFilterStruct) {
        AppKvsManager.user.CharaSelectListSortType = sortFilterStruct.sortId;
        AppKvsManager.user.CharaGroupFilter = sortFilterStruct.group;
        AppKvsManager.user.CharaCharaFilter = sortFilterStruct.charaList;

        dispCharaList.Clear();

        dispCharaList = FilterSorting(sortFilterStruct.sortId, sortFilterStruct.group, sortFilterStruct.charaList);

        MakeItemViewList(dispCharaList);
    }

    /// <summary>
    /// groupList and charaList are exclusion lists, so a character is dropped when its main group
    /// or its own id is listed. For example, groupList [3] hides every character with mainGroupId
    /// 3. Characters whose master data has isEnterApartment false are also dropped. sortId is used
    /// only for the label text.
    /// </summary>
    private List<UserCharaData> FilterSorting(int sortId, List<int> groupList, List<int> charaList) {
        List<UserCharaData> _sortCharaList = new List<UserCharaData>();

        foreach(KeyValuePair<int, UserCharaData> chara in Cache.user.chara) {
            MstCharaData mstChara = Cache.mst.chara[chara.Value.charaId];

            if(groupList.Contains(mstChara.mainGroupId)) {
                continue;
            }

            if(!mstChara.isEnterApartment) {
                continue;
            }

            if(charaList.Contains(chara.Value.charaId)) {
                continue;
            }

            _sortCharaList.Add(chara.Value);
        }
        _sortCharaList.Sort(SortCharaList);
        sortLabelText.SetLabel(AppUtility.GetSortString(sortId));
        return _sortCharaList;
    }

    private void OnMapButton() {
        if(isDrag)
            return;

        if(isDecide) {
            return;
        }

        if(isProcess) {
            return;
        }

        ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Apartment/RoomSimpleMapModal"), true, ReceiveLoadMapModal);
    }

    /// <summary>
    /// Only the first RemoveRoom result is kept in removeResidentList. Afterwards the room light is
    /// set on, the signboard cleared and the list refreshed, and the remove button stays enabled
    /// only while a resident remains.
    /// </summary>
    public void OnRemoveButton() {
        if(isDrag)
            return;

        if(isDecide) {
            return;
        }

        if(isProcess) {
            return;
        }

        if(roomView.CurrentResident == null) {
            return;
        }

        var residents = ContentsBehaviour<ApartmentManager>.Instance.RemoveRoom(roomView);
        if (removeResidentList == null) {
            removeResidentList = residents;
        }
        
        if(null != roomView) {
            if (roomView.CurrentResident == null) {
                gmoNamePlate.SafeActive(false);
            }
            roomView.SetLight(true);
            roomView.SetSignborad(null, false);
            if(null != itemDataViewList) {
                itemDataViewList.ViewUpdate();
            }

            removeButton.State = (null != roomView.CurrentResident);
        }
    }

    private void ReceiveLoadMapModal(ModalController modal) {
        var mapModalController = modal as RoomSimpleMapModalController;
        if(null != mapModalController) {
            // The map opens in view-only mode with every room view.
            mapModalController.SetData(ContentsBehaviour<ApartmentManager>.Instance.GetRoomViewList(), RoomSimpleMapModalController.ModalMode.ViewOnly);
        }
    }

    //ヘルプアニメーション設定
    private void PlayHelpAnimation() {
        // Clears the flag before starting the fade-out, so holding the button on later frames
        // doesn't start it again.
        if (dispHelp) {
            dispHelp = false;
            StartCoroutine(HelpAnimation(dispHelp));
        }
    }

    //アニメーション割り込み
    private IEnumerator HelpAnimation(bool enable) {

        var   start = cgHelp.alpha;
        float deltaTime = 0.0f;

        while (1.0f > deltaTime) {

            deltaTime += Time.deltaTime;
            
            if(enable) {
                if(!dispHelp) {
                    yield break;
                }
                cgHelp.alpha = Mathf.Lerp(start, 1.0f, deltaTime);
            }
            else {
                cgHelp.alpha = Mathf.Lerp(start, 0.0f, deltaTime);
            }

            yield return null;
        }

        if(!enable) {
            StartCoroutine(HelpWait(HELP_DISP_WAIT_TIME));
        }
    }

    //フェードイン前ウェイト
    private IEnumerator HelpWait(float time) {
        
        var   deltaTime = 0.0f;

        while (time > deltaTime) {
            deltaTime += Time.deltaTime;
            yield return null;
        }
        dispHelp = true;
        StartCoroutine(HelpAnimation(dispHelp));
    }

    #region ScrollRect Event

    /// <summary>
    /// Ignored while an item is already selected or a step is pending. When the base selects an
    /// item, decide, map and remove stay off until OnEndDrag turns them back on.
    /// </summary>
    protected override void OnBeginDrag(PointerEventData eventData)    {

        if(null != selItem) {
            return;
        }

        if(isProcess) {
            return;
        }

        base.OnBeginDrag(eventData);

        if(null != selItem) {
            decideButton.State = false;
            mapButton.State = false;
            removeButton.State = false;
        }
    }

    protected override void OnDrag(PointerEventData eventData)    {
        // Until a drag object exists, the pointer drag is forwarded to the layout group so the
        // list can still be scrolled.
        if(null == dragObject && null != layoutgroup) {
            layoutgroup.OnDrag(eventData);
        }
        
        if(null == selItem) {
            return;
        }
        
        var charView = selItem.GetComponent<CharaDataView>();

        if(null == charView) {
            return;
        }

		// 外出中
		if(charView.myData.isOuting) {
			return;
		}

        // 割り当て対象が入居中
        if(charView.myData.IsLivingRoom(roomView.RoomNumber)) {
            return;
        }
        
        // ドラッグしているオブジェクト生成（SD、エフェクト）
        if(null == dragObject) {
            // The drag object appears only after the pointer has moved right of the press point by
            // more than viewportHalfWidth. With 200, a press at x=100 and the pointer at x=350
            // give 250, which creates it.
            Vector2 dragVector = eventData.position - pressPosition;

            if(viewportHalfWidth < dragVector.x) {
                dragObject = ContentsBehaviour<ApartmentManager>.Instance.CreateDragObject(charView.myData);
                charView.OnAfterInstantiate();
                var dragCanvasGroup = dragObject.AddComponent<CanvasGroup>();
                // Without blocking raycasts, the drop raycast in OnEndDrag can reach the room
                // under the dragged object.
                dragCanvasGroup.blocksRaycasts = false;
				// Vertical scrolling is frozen and the content is put back at preContentPosition,
				// so the list doesn't move while a character is carried.
				itemDataViewList.scrollRect.StopMovement();
                itemDataViewList.scrollRect.vertical = false;
				itemDataViewList.scrollRect.content.anchoredPosition = preContentPosition;

                if(null != dragEffectPrefab) {
                    effectData = ApartmentManager.CreateEffect(dragEffectPrefab, dragObject.transform, Vector3.zero, Quaternion.identity);
                }
            }
        }

        if(null != dragObject) {
            dragObject.transform.position = ApartmentManager.ScreenToWorldPoint(eventData.position);
        }
    }
    /// <summary>
    /// Only a drop inside this panel's own room counts. A positive InSelectRoom result keeps the
    /// resident selected and puts its master name on the plate, or an empty string if there is no
    /// master data. Every other outcome ends with DeselectResident. A resident with no room in the
    /// user cache waves its hands.
    /// </summary>
    protected override void UseItem(GameObject target) {

        bool residentSelect = true;

        var targetRoomView = target.transform.FindParentComponent<ApartmentRoomView>();

        if(null != targetRoomView) {
            AppDebug.Log("Hit Room " + targetRoomView.RoomNumber, "Develop");

            if(roomNumber == targetRoomView.RoomNumber) {
                AppDebug.Log("Matching Room", "Develop");
                var charView = selItem.GetComponent<CharaDataView>();
                if(null != charView) {

                    if(0 < ContentsBehaviour<ApartmentManager>.Instance.InSelectRoom(roomView)) {
                        residentSelect = false;
                        var charData = Cache.mst.GetCharaData(charView.myData.charaId);
                        nameText.SetLabel((null != charData) ? charData.charaName : string.Empty);
                    }

                    itemDataViewList.ViewUpdate();
                }
                var res = roomView.CurrentResident;
                if (res != null && Cache.user.GetRoom(res.charaId) == null) {
                    res.WaveHands();
                }
            }
            else {
                ContentsBehaviour<ApartmentManager>.Instance.DeselectResident();
            }
        }

        if (residentSelect) {
            ContentsBehaviour<ApartmentManager>.Instance.DeselectResident();
        }
    }

    /// <summary>
    /// Detaching the effect before DestroyDragObject keeps it from being destroyed along with the
    /// drag object. A drop target is looked up only when a drag object exists, and a target inside
    /// a room starts the wait for its SD character.
    /// </summary>
    protected override void OnEndDrag(PointerEventData eventData)    {
        if(isProcess) {
            return;
        }

        if(effectData != null) {
            effectData.gameObject.transform.SetParent(null);
        }

        GameObject target = null;
        
        // ドラッグオブジェクト削除
        if(null != dragObject) {
            target = eventData.pointerCurrentRaycast.gameObject;

			if(null != target && target.CompareTag(targetTagName))
			{	// 対象を包括しているかどうかを調べる
				UseItem(target);
			}
			ContentsBehaviour<ApartmentManager>.Instance.DestroyDragObject();
			dragObject = null;
		}

        itemDataViewList.scrollRect.vertical = true;

        if(null != selItem) {

            var charView = selItem.GetComponent<CharaDataView>();

            if(null != charView) {
                charView.ViewUpdate();
            }
        }

        selItem = null;
        decideButton.State = true;
        mapButton.State = true;
        removeButton.State = (null != roomView.CurrentResident);

		if(target != null )
		{
			var createdRoomView = target.transform.FindParentComponent<ApartmentRoomView>();
			if(createdRoomView != null)
			{
				StartCoroutine(WaitForCreateSdChara(createdRoomView));
			}
		}
    }

	/// <summary>
	/// Raises the process count so that isProcess-guarded input waits until the room is empty or
	/// its resident has an SD character.
	/// </summary>
	private IEnumerator WaitForCreateSdChara(ApartmentRoomView room)
	{
		if (room == null) {
			yield break;
		}

		ProcessIncrement();

		// SD生成待ち
		yield return new WaitUntil(()=> { return room.CurrentResident == null || room.CurrentResident.sdChara != null; });

		ProcessDecrement();
	}

	///<summary>比較したキャラデータのソートをかける</summary>
	private int SortCharaList(UserCharaData a, UserCharaData b) {
        var sortID = AppKvsManager.user.CharaSelectListSortType;
        
        if(a.isLiving && !b.isLiving) {
            return (IsAscOrder) ? 1 : -1;
        }
        if (!a.isLiving && b.isLiving) {
            return (IsAscOrder) ? -1 : 1;
        }
        if (a.isLiving && b.isLiving) {
            if (sortID == 1) {
                return (IsAscOrder) ? (a.createTime).CompareTo(b.createTime) : (b.createTime).CompareTo(a.createTime);
            }

            return (IsAscOrder) ? (a.charaId - b.charaId) : (b.charaId - a.charaId);

        }
        
        if (!a.isLiving && !b.isLiving) {
            if (sortID == 1) {
                return (IsAscOrder) ? (a.createTime).CompareTo(b.createTime) : (b.createTime).CompareTo(a.createTime);
            }

            return (IsAscOrder) ? (a.charaId - b.charaId) : (b.charaId - a.charaId);
        }

        return 0;
    }

    /// <summary>
    /// "はい" runs the given action, and "いいえ" has no action.
    /// </summary>
    private void OpenConfirmDialog(System.Action decide) {
        ModalMonoManager.OpenMessageModal(AppTextData.GetText("Apartment", 1510)
            , AppTextData.GetText("Apartment", 1511)
            , BTN_TYPE.BOTH
            , new BtnOption("はい", 1, decide)
            , new BtnOption("いいえ", 2, null));
    }

    #endregion ScrollRect Event
}

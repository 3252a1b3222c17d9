/*
 * Runs the avatar dress-up panel. Preparation calls "avatar/top" and sorts the current outfit and
 * the owned parts into body, clothes, accessory and background lists, then fills one scroll view
 * per category plus a view of worn items. Part views report selects, deletes and long presses back
 * through the callbacks, which update the preview image, the worn lists and each item's isSelect
 * flag. The OK button sends the chosen item ids ("avatar/edit", or "tutorial/step/done" during the
 * tutorial) and stores a follow-up in doAction. Update runs that follow-up once the enter
 * animation stops, and every button handler ignores input while it is pending. OnBack compares the
 * outfit with initAvatar and asks before discarding changes.
 */
using UnityEngine;
using System.Collections.Generic;

//========================================
// アバター着せ替えパネルコントローラー
//========================================
public class AvatarCosChangePanelController : PanelController, ITutorial
{
    [SerializeField]
    [DisplayName("体ボタン")]
    ButtonComponent btnBody;

    [SerializeField]
    [DisplayName("服ボタン")]
    ButtonComponent btnClothes;

    [SerializeField]
    [DisplayName("アクセサリボタン")]
    ButtonComponent btnAcce;

    [SerializeField]
    [DisplayName("背景ボタン")]
    ButtonComponent btnBg;

    [SerializeField]
    [DisplayName("全部脱ぐボタン")]
    ButtonComponent btnTakeoff;

    [SerializeField]
    [DisplayName("決定ボタン")]
    ButtonComponent btnEnter;

    [SerializeField]
    [DisplayName("体ボタンタブ")]
    GameObject gmoBodyTab;

    [SerializeField]
    [DisplayName("服ボタンタブ")]
    GameObject gmoClothesTab;

    [SerializeField]
    [DisplayName("アクセサリボタンタブ")]
    GameObject gmoAcceTab;

    [SerializeField]
    [DisplayName("背景ボタンタブ")]
    GameObject gmoBgTab;

    [SerializeField]
    [DisplayName("体ビュー")]
    GameObject gmoBody;

    [SerializeField]
    [DisplayName("服ビュー")]
    GameObject gmoClothes;

    [SerializeField]
    [DisplayName("アクセサリビュー")]
    GameObject gmoAcce;

    [SerializeField]
    [DisplayName("背景ビュー")]
    GameObject gmoBg;

    [SerializeField]
    [DisplayName("体ビュー管理")]
    DataViewListScrollComponent dataViewBody;

    [SerializeField]
    [DisplayName("服ビュー管理")]
    DataViewListScrollComponent dataViewClothes;

    [SerializeField]
    [DisplayName("アクセサリビュー管理")]
    DataViewListScrollComponent dataViewAcce;

    [SerializeField]
    [DisplayName("背景ビュー管理")]
    DataViewListScrollComponent dataViewBg;

    [SerializeField]
    [DisplayName("装着ビュー管理")]
    DataViewListScrollComponent dataViewWear;

    [SerializeField]
    [DisplayName("アクセサリ表示項目がない場合の表示")]
    GameObject gmoAccePartsNoData;

    [SerializeField]
    [DisplayName("アバターイメージビュー親")]
    Transform tranAvatarImageDataViewParent;

    [SerializeField]
    [DisplayName("スクロールボタンコンポネ")]
    ScrollButtonComponent scrollButtonComponent;

    [SerializeField]
    [DisplayName("アクセサリー並び替えボタン")]
    ButtonComponent btnFilter;

    [SerializeField]
    [DisplayName("OKボタン押下演出")]
    Animation animEnterEffect;

    /// <summary>
    /// Outfit returned by the server when the panel was prepared, replaced after a successful save;
    /// OnBack and PageBackReturnCallBack treat it as the saved state.
    /// </summary>
    UserAvatarData initAvatar;

    /// <summary>
    /// Preview object, assigned only when the asynchronous prefab load completes; the select and
    /// delete callbacks draw parts through it.
    /// </summary>
    AvatarImageDataView avatarImageDataView;

    /// <summary>
    /// Clothes and accessories currently worn, in wearing order. Their combined count is checked
    /// against AppDefine.PARTS_SET_MAX, and ListSetNoSetting numbers them across both lists.
    /// </summary>
    List<AvatarItemData> clothesSetDataList = new List<AvatarItemData>();
    List<AvatarItemData> acceSetDataList = new List<AvatarItemData>();

    /// <summary>
    /// Only one body and one background can be worn, so each is kept in a single field rather than
    /// a list.
    /// </summary>
    AvatarItemData bodySetData;
    AvatarItemData bgSetData;

    /// <summary>
    /// Parts the user owns, grouped by category, that back the four selection scroll views.
    /// </summary>
    List<AvatarItemData> bodyPartsList = new List<AvatarItemData>();
    List<AvatarItemData> clothesPartsList = new List<AvatarItemData>();
    List<AvatarItemData> accePartsList = new List<AvatarItemData>();
    List<AvatarItemData> bgPartsList = new List<AvatarItemData>();

    /// <summary>
    /// Worn clothes and accessories in one list; body and background are never added, so the worn
    /// view and the wear count show only these two categories.
    /// </summary>
    List<AvatarItemData> wearPartsList = new List<AvatarItemData>();

    /// <summary>
    /// Deferred action that Update runs once animEnterEffect has stopped; while it is non-null,
    /// Update skips base.Update and the button handlers return early.
    /// </summary>
    System.Action doAction;

    // チュートリアル
    #region ITutorial
    public void TutorialViewActionPrep()
    {
        // Each tutorial hook forwards to the normal lifecycle step, so the panel loads the same
        // way during the tutorial.
        this.ViewActionPrep();
    }

    public void TutorialViewActionInstantiate()
    {
        this.ViewActionInstantiate();
    }

    public void TutorialViewActionWillApper()
    {
        // The tutorial sequence starts after the regular will-appear work, so the panel data is
        // already set up when the walkthrough begins.
        this.ViewActionWillApper();

        PlayTutorialStep();
    }

    public void TutorialViewActionDidApper()
    {
        this.ViewActionDidApper();
    }

    public void TutorialViewActionWillDisappear()
    {
        this.ViewActionWillDisappear();
    }
    #endregion

    private void PlayTutorialStep()
    {
        StartCoroutine(this.ITutorialAvatorDescription());
    }

    /// <summary>
    /// きせかえ画面解説
    /// </summary>
    private System.Collections.IEnumerator ITutorialAvatorDescription()
    {
        // 影を有効化
        TutorialManager.Instance.ShowShadow(TutorialManager.SHADOW_TYPE.WHITE);

        // Short pause after the shadow is shown and before the first navigation message.
        yield return new WaitForSeconds(0.5f);

        yield return StartCoroutine(PlayTutorialNaviMessage(AppTextData.GetText(AppTextData.PAGE_NAME.Tutorial, 1021), new Vector2(0.6f, 0.5f)));

        // 全て非表示
        TutorialManager.Instance.HideAll();

        // Rebinding btnEnter comes after the tutorial image finishes, which replaces the
        // OnBtnEnter binding made in ViewActionInstantiate, so OK now finishes the tutorial step
        // instead of doing a plain save.
        yield return StartCoroutine(PlaySubTutorialImage("TUTORIAL_AVATOR", false, true));

        // ボタンに機能設定
        this.btnEnter.SetBtnInit(TutorialOjButtonEnter);
    }

    // アバター変更OKボタン押下
    private void TutorialOjButtonEnter()
    {
        // Ignores repeat presses while a previous success is still waiting in doAction.
        if (doAction != null)
        {
            return;
        }

        // ロジック説明で使用されたアバター
        List<int> itemnIdlist = new List<int>();
        // Null entries, such as an unset body or background, are skipped so only real item ids are
        // sent.
        List<AvatarItemData> list = GetWearPartsBodyBgSetData();
        foreach (AvatarItemData data in list)
        {
            if (data != null)
            {
                itemnIdlist.Add(data.itemId);
            }
        }

        IDictionary<object, object> request = new Dictionary<object, object>()
        {
            { "step_no", AppDefine.TUTORIAL_STEP.AVATOR_EDIT },
            { "avatar_items", itemnIdlist }
        };

        // Unlike OnBtnEnter, this request also carries the tutorial step number, so one call both
        // records the step and saves the outfit.
        this.RequestApiAccess("tutorial/step/done", request, SuccessedTutorialAvatorEdit);
    }

    public void SuccessedTutorialAvatorEdit(ServerAccess access, AppData data)
    {
        AppAudioManager.PlaySE(AppDefine.SE_LIST.PositiveButton);

        // The enter animation is started here, and Update delays TutorialOnBack until it stops
        // playing.
        animEnterEffect.gameObject.SafeActive(true);
        animEnterEffect.Play();

        var action = data["action"];

        if (action.ContainsKey("avatar"))
        {
            Cache.user.UpdateAvatarData(action["avatar"]);
        }

        doAction = TutorialOnBack;
    }

    // きせかえ説明でアニメーションが終了したら次のページへ遷移
    private void TutorialOnBack()
    {
        Syrobex.PageManager.Open("USER_PROFILE");
    }

    protected override void Update()
    {
        // Nothing runs while a server access is in progress.
        if (AccessMonoManager.Instance.isProcess)
            return;

        if (doAction != null)
        {
            // The deferred action waits until the animation is no longer playing. Input is locked
            // first, and the action is cleared after one run so it cannot fire twice.
            if (animEnterEffect.isPlaying == false)
            {
                AppManager.LockInput(true);

                doAction();
                doAction = null;
            }
        }
        else
        {
            // Normal per-frame handling, including base.Update, happens only when no deferred
            // action is pending.
            base.Update();
        }
    }

    #region ViewActionPrep
    protected override void ViewActionPrep()
    {
        IDictionary<object, object> request = new Dictionary<object, object>()
        {
        };

        // The panel stays unprepared until ResponseSuccessScroungeTop calls ViewPreped after the
        // response arrives.
        this.RequestApiAccess("avatar/top", request, ResponseSuccessScroungeTop, null, null, Access.LOADER_TYPE.Normal);
    }

    private void ResponseSuccessScroungeTop(ServerAccess access = null, AppData data = null)
    {
        var action = data["action"];

        // The response's avatar becomes the reference outfit for the later change check in OnBack.
        initAvatar = new UserAvatarData(action["avatar"]);

        // 装着アバターイメージ　表示
        PrefabBehaviour.Load<AvatarImageDataView>("Prefabs/Other/Parts/AvatarImageDataView", tranAvatarImageDataViewParent, (avatarView => {
            avatarView.InitDataView(initAvatar, AppDefine.AVATAR_DISP_PATTERN.DEFAULT);
            avatarView.ViewWillApper();
            avatarImageDataView = avatarView;
        }));


        // Sorts the worn items into the per-category selections and marks each as selected. Ids
        // that have no master entry are skipped entirely.
        foreach (var wearingData in initAvatar.wearingDataList)
        {
            var avatarPartsData = Cache.mst.GetAvatrItemData(wearingData.itemId);

            if (avatarPartsData == null)
                continue;

            switch ((AppDefine.AVATAR_PARTS_CATEGORY)avatarPartsData.categoryId)
            {
                case AppDefine.AVATAR_PARTS_CATEGORY.BODY:
                    bodySetData = avatarPartsData;
                    break;
                case AppDefine.AVATAR_PARTS_CATEGORY.CLOTHES:
                    clothesSetDataList.Add(avatarPartsData);
                    wearPartsList.Add(avatarPartsData);
                    break;
                case AppDefine.AVATAR_PARTS_CATEGORY.ACCE:
                    acceSetDataList.Add(avatarPartsData);
                    wearPartsList.Add(avatarPartsData);
                    break;
                case AppDefine.AVATAR_PARTS_CATEGORY.BG:
                    bgSetData = avatarPartsData;
                    break;
            }

            avatarPartsData.isSelect = true;
        }

        // Builds the worn view from wearPartsList first, then ListSetNoSetting numbers the clothes
        // and then the accessories in order. For example, clothes [A, B] and accessory [C] get
        // setNo 1, 2 and 3.
        DataViewInitData();

        ListSetNoSetting();

        // 装着可能なパーツ
        bodyPartsList.Clear();
        clothesPartsList.Clear();
        accePartsList.Clear();
        bgPartsList.Clear();

        var avatarItems = action["avatar_items"];
        foreach (AppData partsId in avatarItems.getArray)
        {
            var avatarPartsData = Cache.mst.GetAvatrItemData((int)partsId);

            if (avatarPartsData == null)
                continue;

            switch ((AppDefine.AVATAR_PARTS_CATEGORY)avatarPartsData.categoryId)
            {
                case AppDefine.AVATAR_PARTS_CATEGORY.BODY:
                    bodyPartsList.Add(avatarPartsData);
                    break;
                case AppDefine.AVATAR_PARTS_CATEGORY.CLOTHES:
                    clothesPartsList.Add(avatarPartsData);
                    break;
                case AppDefine.AVATAR_PARTS_CATEGORY.ACCE:
                    accePartsList.Add(avatarPartsData);
                    break;
                case AppDefine.AVATAR_PARTS_CATEGORY.BG:
                    bgPartsList.Add(avatarPartsData);
                    break;
            }
        }

        // Accessories are ordered by ascending orderNo before filtering, so the filtered view
        // keeps that order.
        accePartsList.Sort((AvatarItemData a, AvatarItemData b) =>
        {
            return a.orderNo - b.orderNo;
        });

        // A category's view is initialised only when the user owns at least one part of it.
        if (bodyPartsList.Count > 0)
        {
            this.dataViewBody.InitData(bodyPartsList, DEFINE_PREFAB.PARTS.OTHER.OTHER_AVATAR_PARTS_VIEW, DataViewSetting);
        }

        if (clothesPartsList.Count > 0)
        {
            this.dataViewClothes.InitData(clothesPartsList, DEFINE_PREFAB.PARTS.OTHER.OTHER_AVATAR_PARTS_VIEW, DataViewSetting);
        }

        if (accePartsList.Count > 0)
        {
            List<AvatarItemData> filterList = new List<AvatarItemData>();
            // Applies the filter bits saved in AppKvsManager.user. The empty-state object appears
            // when the filter leaves nothing, even though accessories are owned.
            filterList = this.AccePartsFilter(accePartsList, AppKvsManager.user.AvatarSelectListFilterBit);

            this.dataViewAcce.InitData(filterList, DEFINE_PREFAB.PARTS.OTHER.OTHER_AVATAR_PARTS_VIEW, DataViewSetting);

            this.gmoAccePartsNoData.SafeActive(0 == filterList.Count);
        }

        if (bgPartsList.Count > 0)
        {
            this.dataViewBg.InitData(bgPartsList, DEFINE_PREFAB.PARTS.OTHER.OTHER_AVATAR_PARTS_VIEW, DataViewSetting);
        }

        // The panel always opens on the body category, with its view and tab shown.
        this.AllViewNotActive();

        this.AllButtonNotActive();

        this.gmoBody.SafeActive(true);

        this.gmoBodyTab.SafeActive(true);

        this.ViewPreped();
    }

    /// <summary>
    /// Keeps an accessory only when every bit of its sub-category value from AppDefine.CATEGORY_BIT
    /// is also set in acceFilter. With value 4 and filter 6, 4 &amp; 6 = 4, so it is kept; with
    /// filter 3, 4 &amp; 3 = 0, so it is dropped.
    /// </summary>
    private List<AvatarItemData> AccePartsFilter(List<AvatarItemData> acceList, int acceFilter)
    {
        List<AvatarItemData> returnList = new List<AvatarItemData>();

        foreach (AvatarItemData data in acceList)
        {
            int number = AppDefine.CATEGORY_BIT[(AppDefine.AVATAR_PARTS_ACCE_CATEGORY)data.subCategoryId];
            int xorValue = number & acceFilter;

            if (number == xorValue)
            {
                returnList.Add(data);
            }
        }

        return returnList;
    }

    /// <summary>
    /// Queues both the full image and the thumbnail of every owned part into the panel cache,
    /// skipping null entries, across all four categories.
    /// </summary>
    protected override void AddPreloadResource(ref ResourceDownLoad preDownloader)
    {
        foreach (AvatarItemData data in this.bodyPartsList)
        {
            if (data != null)
            {
                preDownloader.AddImage(data.GetAvatarPartsImage(), false, false, Cache.CACHE_TYPE.PANEL);
                preDownloader.AddImage(data.GetAvatarPartsThumbImage(), false, false, Cache.CACHE_TYPE.PANEL);
            }
        }

        foreach (AvatarItemData data in this.clothesPartsList)
        {
            if (data != null)
            {
                preDownloader.AddImage(data.GetAvatarPartsImage(), false, false, Cache.CACHE_TYPE.PANEL);
                preDownloader.AddImage(data.GetAvatarPartsThumbImage(), false, false, Cache.CACHE_TYPE.PANEL);
            }
        }

        foreach (AvatarItemData data in this.accePartsList)
        {
            if (data != null)
            {
                preDownloader.AddImage(data.GetAvatarPartsImage(), false, false, Cache.CACHE_TYPE.PANEL);
                preDownloader.AddImage(data.GetAvatarPartsThumbImage(), false, false, Cache.CACHE_TYPE.PANEL);
            }
        }

        foreach (AvatarItemData data in this.bgPartsList)
        {
            if (data != null)
            {
                preDownloader.AddImage(data.GetAvatarPartsImage(), false, false, Cache.CACHE_TYPE.PANEL);
                preDownloader.AddImage(data.GetAvatarPartsThumbImage(), false, false, Cache.CACHE_TYPE.PANEL);
            }
        }
    }

    /// <summary>
    /// アイテムデータの受け取り
    /// </summary>
    private void DataViewSetting(PrefabBehaviour prefabComponent, object data)
    {
        // Selection rows get all three callbacks: long press opens information, delete takes the
        // part off, and set puts it on.
        AvatarPartsDataView dataView = prefabComponent as AvatarPartsDataView;
        AvatarItemData avatarItem = data as AvatarItemData;
        dataView.InitDataView(avatarItem, PartsButtonHoldCallBack, SelectPartsDeleteCallBack, AvatarPartsSetCallBack);
        dataView.ViewWillApper();
    }
    #endregion

    protected override void ViewActionInstantiate()
    {
        this.btnBody.SetBtnInit(this.OnBtnBody);

        this.btnClothes.SetBtnInit(this.OnBtnClothes);

        this.btnAcce.SetBtnInit(this.OnBtnAcce);

        this.btnBg.SetBtnInit(this.OnBtnBg);

        this.btnTakeoff.SetBtnInit(this.WearPartsAllDelete);

        this.btnEnter.SetBtnInit(this.OnBtnEnter);

        this.btnFilter.SetBtnInit(this.OnFilterButton);

        // The panel's buttons are bound before the base instantiate step runs.
        base.ViewActionInstantiate();
    }

    /// <summary>
    /// きせかえ保存チェックモーダル表示
    /// </summary>
    private void OpenSaveCheckModal()
    {
        // Choosing yes discards the edits through PageBackReturnCallBack; choosing no keeps the
        // user on the panel.
        ModalMonoManager.OpenMessageModal
            (
                 AppTextData.GetText(AppTextData.PAGE_NAME.OtherPage, 1501),
                  AppTextData.GetText(AppTextData.PAGE_NAME.OtherPage, 1502),
                  BTN_TYPE.BOTH,
                  new BtnOption("はい", (int)BtnOption.BTNTAG.POSITIVE, () => { this.PageBackReturnCallBack(); }),
                  new BtnOption("いいえ", (int)BtnOption.BTNTAG.NEGATIVE),
                  TextAnchor.MiddleCenter
            );
    }

    /// <summary>
    /// Builds a new list of the worn clothes and accessories, then the body and background fields.
    /// Either of the last two may be null, which every caller must handle.
    /// </summary>
    private List<AvatarItemData> GetWearPartsBodyBgSetData()
    {
        List<AvatarItemData> returnList = new List<AvatarItemData>();

        foreach (AvatarItemData data in wearPartsList)
        {
            returnList.Add(data);
        }

        returnList.Add(bodySetData);
        returnList.Add(bgSetData);

        return returnList;
    }

    /// <summary>
    /// すべてのビューを隠す
    /// </summary>
    private void AllViewNotActive()
    {
        // Only the views and tabs change here; the list contents and selections are untouched.
        this.gmoClothes.SetActive(false);
        this.gmoBody.SetActive(false);
        this.gmoAcce.SetActive(false);
        this.gmoBg.SetActive(false);
    }

    /// <summary>
    /// すべてのボタンを隠す
    /// </summary>
    private void AllButtonNotActive()
    {
        this.gmoBodyTab.SafeActive(false);
        this.gmoClothesTab.SafeActive(false);
        this.gmoAcceTab.SafeActive(false);
        this.gmoBgTab.SafeActive(false);
    }

    /// <summary>
    /// アイテムの選択時
    /// </summary>
    private void AvatarPartsSetCallBack(AvatarItemData avatarItem, System.Action deselectAction)
    {
        bool showErrorModal = false;

        avatarItem.isSelect = true;

        switch ((AppDefine.AVATAR_PARTS_CATEGORY)avatarItem.categoryId)
        {
            case AppDefine.AVATAR_PARTS_CATEGORY.BODY:
                // The preview is updated before the old body is removed, so the new image replaces
                // the old one directly.
                avatarImageDataView.SetBodyParts(avatarItem.GetAvatarPartsImage());
                if (bodySetData != null)
                {
                    SelectPartsDeleteCallBack(bodySetData);
                    dataViewBody.ViewUpdate();
                }
                bodySetData = avatarItem;
                break;
            case AppDefine.AVATAR_PARTS_CATEGORY.CLOTHES:
                // Clothes and accessories share one limit. For example, with a limit of 5, three
                // clothes plus two accessories give 5 < 5, which is false, so the part is
                // rejected.
                if (clothesSetDataList.Count + acceSetDataList.Count < AppDefine.PARTS_SET_MAX)
                {
                    avatarImageDataView.SetClothesParts(avatarItem);
                    clothesSetDataList.Add(avatarItem);
                    // The new item is numbered one past the current total, so with 2 clothes and 1
                    // accessory a newly added cloth gets setNo 4.
                    avatarItem.setNo = clothesSetDataList.Count + acceSetDataList.Count;
                    dataViewClothes.ViewUpdate();
                    wearPartsList.Add(avatarItem);
                }
                else
                {
                    avatarItem.isSelect = false;
                    if (deselectAction != null)
                    {
                        deselectAction();
                    }
                    showErrorModal = true;
                }
            break;
            case AppDefine.AVATAR_PARTS_CATEGORY.ACCE:
                if (clothesSetDataList.Count + acceSetDataList.Count < AppDefine.PARTS_SET_MAX)
                {
                    avatarImageDataView.SetAcceParts(avatarItem);
                    acceSetDataList.Add(avatarItem);
                    avatarItem.setNo = clothesSetDataList.Count + acceSetDataList.Count;
                    dataViewAcce.ViewUpdate();
                    wearPartsList.Add(avatarItem);
                }
                else
                {
                    avatarItem.isSelect = false;
                    if (deselectAction != null)
                    {
                        deselectAction();
                    }
                    showErrorModal = true;
                }
                break;
            case AppDefine.AVATAR_PARTS_CATEGORY.BG:
                avatarImageDataView.SetBgParts(avatarItem.GetAvatarPartsImage());
                if (bgSetData != null)
                {
                    SelectPartsDeleteCallBack(bgSetData);
                    dataViewBg.ViewUpdate();
                }
                bgSetData = avatarItem;
                break;
        }

        if (showErrorModal)
        {
            ModalMonoManager.OpenMessageModal
            (
                string.Empty,
                "これ以上は身につけられません。\n何か脱いでください。",
                BTN_TYPE.CLOSE,
                null,
                new BtnOption("閉じる", (int)BtnOption.BTNTAG.OK),
                TextAnchor.MiddleCenter
            );
        }
        else
        {
            // The worn view is rebuilt only when something actually changed.
            DataViewInitData();
        }
    }

    /// <summary>
    /// 装着中のアイテムの表示
    /// </summary>
    private void DataViewInitData()
    {
        // Passes the worn count to the scroll buttons before the list is rebuilt.
        scrollButtonComponent.AvatarWearPartsCount(wearPartsList.Count);

        // Sorts a copy by ascending categoryId, which leaves wearPartsList in wearing order for
        // numbering and saving.
        var sortedWearPartsList = new List<AvatarItemData>(wearPartsList);

        sortedWearPartsList.Sort((a, b) => a.categoryId - b.categoryId);

        this.dataViewWear.InitData(sortedWearPartsList, DEFINE_PREFAB.PARTS.OTHER.OTHER_AVATAR_PARTS_VIEW, WearDataViewSetting);
    }

    /// <summary>
    /// アイテムデータの受け取り
    /// </summary>
    private void WearDataViewSetting(PrefabBehaviour prefabComponent, object data)
    {
        AvatarPartsDataView dataView = prefabComponent as AvatarPartsDataView;
        AvatarItemData avatarItem = data as AvatarItemData;
        // Worn rows get no set callback, so from this view an item can only be inspected or taken
        // off.
        dataView.InitDataView(avatarItem, PartsButtonHoldCallBack,SelectPartsDeleteCallBack,null);
        dataView.ViewWillApper();
    }

    /// <summary>
    /// アイテムデータの受け取り
    /// </summary>
    private void SetDataViewSetting(PrefabBehaviour prefabComponent, object data)
    {
        AvatarPartsSetDataView dataView = prefabComponent as AvatarPartsSetDataView;
        AvatarItemData avatarItem = data as AvatarItemData;
        dataView.InitDataView(avatarItem, null);
        dataView.ViewWillApper();
    }

    /// <summary>
    /// 着せかえから削除
    /// </summary>
    public void SelectPartsDeleteCallBack(AvatarItemData avatarItem)
    {
        // Clothes and accessories are removed from the preview and the worn list, and the
        // remaining ones are renumbered. Body and background only have their flag cleared and
        // their view refreshed; the bodySetData and bgSetData fields keep the item.
        avatarItem.isSelect = false;
        switch ((AppDefine.AVATAR_PARTS_CATEGORY)avatarItem.categoryId)
        {
            case AppDefine.AVATAR_PARTS_CATEGORY.BODY:
                {
                    dataViewBody.ViewUpdate();
                }
                break;
            case AppDefine.AVATAR_PARTS_CATEGORY.CLOTHES:
                {
                    avatarImageDataView.DeleteClothesParts(avatarItem.itemId);
                    clothesSetDataList.Remove(avatarItem);
                    ListSetNoSetting();
                }
                break;
            case AppDefine.AVATAR_PARTS_CATEGORY.ACCE:
                {
                    avatarImageDataView.DeleteAcceParts(avatarItem.itemId);
                    acceSetDataList.Remove(avatarItem);
                    ListSetNoSetting();
                }
                break;
            case AppDefine.AVATAR_PARTS_CATEGORY.BG:
                {
                    dataViewBg.ViewUpdate();
                }
                break;
        }
        // The worn view is rebuilt on every call. The removal does nothing for body or background
        // items, which are never in wearPartsList.
        wearPartsList.Remove(avatarItem);
        DataViewInitData();
    }

    /// <summary>
    /// 全部脱ぐ
    /// </summary>
    private void WearPartsAllDelete()
    {
        // Iterates over a copy because SelectPartsDeleteCallBack removes entries from
        // wearPartsList during the loop.
        var baffer = new List<AvatarItemData>(wearPartsList);

        foreach (AvatarItemData data in baffer)
        {
            // Body and background stay on, so "take everything off" removes only clothes and
            // accessories.
            if (data.categoryId != (int)AppDefine.AVATAR_PARTS_CATEGORY.BODY && data.categoryId != (int)AppDefine.AVATAR_PARTS_CATEGORY.BG)
            {
                data.isSelect = false;
                SelectPartsDeleteCallBack(data);
            }
        }

        // All four selection views are refreshed so their rows show the cleared flags.
        dataViewBody.ViewUpdate();
        dataViewClothes.ViewUpdate();
        dataViewAcce.ViewUpdate();
        dataViewBg.ViewUpdate();
    }

    /// <summary>
    /// Hides all four views and tabs, then shows the pair for the requested category; any other
    /// value leaves everything hidden.
    /// </summary>
    private void DispViewChange(AppDefine.AVATAR_PARTS_CATEGORY category)
    {
        this.AllViewNotActive();

        this.AllButtonNotActive();

        switch (category)
        {
            case AppDefine.AVATAR_PARTS_CATEGORY.BODY: // 体
                this.gmoBody.SafeActive(true);
                this.gmoBodyTab.SafeActive(true);
                break;
            case AppDefine.AVATAR_PARTS_CATEGORY.CLOTHES: // 服
                this.gmoClothes.SafeActive(true);
                this.gmoClothesTab.SafeActive(true);
                break;
            case AppDefine.AVATAR_PARTS_CATEGORY.ACCE: // アクセサリー
                this.gmoAcce.SafeActive(true);
                this.gmoAcceTab.SafeActive(true);
                break;
            case AppDefine.AVATAR_PARTS_CATEGORY.BG: // 背景
                this.gmoBg.SafeActive(true);
                this.gmoBgTab.SafeActive(true);
                break;
        }
    }

    /// <summary>
    /// Gives clothes and then accessories consecutive setNo values starting at 1, following their
    /// order in the lists, so the numbers stay gap-free after a removal. The views refresh to show
    /// them.
    /// </summary>
    private void ListSetNoSetting()
    {
        int setCount = 1;

        foreach (AvatarItemData data in clothesSetDataList)
        {
            data.setNo = setCount;
            setCount++;
        }
        clothesSetDataList.Sort((AvatarItemData a, AvatarItemData b) =>
        {
            return a.setNo - b.setNo;
        });

        foreach (AvatarItemData data in acceSetDataList)
        {
            data.setNo = setCount;
            setCount++;
        }
        acceSetDataList.Sort((AvatarItemData a, AvatarItemData b) =>
        {
            return a.setNo - b.setNo;
        });

        dataViewClothes.ViewUpdate();

        dataViewAcce.ViewUpdate();
    }

    /// <summary>
    /// The outfit counts as unchanged only when initAvatar and the current list, which includes the
    /// body and background entries, have the same count and every initial item id is found among
    /// the non-null current entries. For example, an initial [10, 20, 30] against a current [10,
    /// 20, null] fails on 30, so the save prompt opens.
    /// </summary>
    public override void OnBack()
    {
        var currentWearlist = GetWearPartsBodyBgSetData();

        if (initAvatar.wearingDataList.Count == currentWearlist.Count)
        {
            bool match = true;

            foreach (var wearingData in initAvatar.wearingDataList)
            {
                bool found = false;

                foreach (var currentWearlistData in currentWearlist)
                {
                    if (currentWearlistData != null && wearingData.itemId == currentWearlistData.itemId)
                    {
                        found = true;
                        break;
                    }

                }

                if (!found)
                {
                    match = false;
                    break;
                }
            }

            if (match)
            {
                base.OnBack();
            }
            else
            {
                OpenSaveCheckModal();
            }
        }
        else
        {
            OpenSaveCheckModal();
        }
    }

    # region ボタンコールバック
    private void OnBtnClothes()
    {
        if (doAction != null)
            return;

        DispViewChange(AppDefine.AVATAR_PARTS_CATEGORY.CLOTHES);
    }

    private void OnBtnBody()
    {
        if (doAction != null)
            return;

        DispViewChange(AppDefine.AVATAR_PARTS_CATEGORY.BODY);
    }
    private void OnBtnAcce()
    {
        if (doAction != null)
            return;

        DispViewChange(AppDefine.AVATAR_PARTS_CATEGORY.ACCE);
    }
    private void OnBtnBg()
    {
        if (doAction != null)
            return;

        DispViewChange(AppDefine.AVATAR_PARTS_CATEGORY.BG);
    }

    /// <summary>
    /// The modal receives the full sorted accessory list and rebuilds the accessory view and its
    /// empty-state object from whatever list it returns.
    /// </summary>
    private void OnFilterButton()
    {
        if (doAction != null)
            return;

        ModalMonoManager.Open(new DisplayOption(DEFINE_PREFAB.MODAL.OTHER.ACCE_FILTER_MODAL), true, (modal =>
        {
            AcceFilterModalController filterController = modal as AcceFilterModalController;
            if (null != filterController)
            {
                filterController.InitModal(this.accePartsList, (list) =>
                {
                    this.dataViewAcce.InitData(list, DEFINE_PREFAB.PARTS.OTHER.OTHER_AVATAR_PARTS_VIEW, DataViewSetting);
                    this.gmoAccePartsNoData.SafeActive(0 == list.Count);
                });
            }
        }));
    }

    private void OnBtnEnter()
    {
        if (doAction != null)
            return;

        // Sends the worn clothes and accessories plus body and background, skipping null entries.
        var itemnIdlist = new List<int>();
        var list = GetWearPartsBodyBgSetData();
        foreach (AvatarItemData data in list)
        {
            if (data != null)
            {
                itemnIdlist.Add(data.itemId);
            }
        }
        IDictionary<object, object> request = new Dictionary<object, object>()
        {
            { "avatar_items", itemnIdlist }
        };

        this.RequestApiAccess("avatar/edit", request, ResponceSuccessAvatarEdit);
    }

    private void ResponceSuccessAvatarEdit(ServerAccess access, AppData data)
    {
        AppAudioManager.PlaySE(AppDefine.SE_LIST.PositiveButton);

        // モーダル演出
        ModalMonoManager.OpenMessageModal(
                    string.Empty,
                    AppTextData.GetText(AppTextData.PAGE_NAME.OtherPage, 1500),
                    BTN_TYPE.CLOSE,
                    null,
                    new BtnOption("閉じる", (int)BtnOption.BTNTAG.OK),
                    TextAnchor.MiddleCenter);

        var action = data["action"];

        var avatarData = new UserAvatarData(data["action"]["avatar"]);

        // Replacing initAvatar makes the saved outfit the new reference for later OnBack
        // comparisons.
        initAvatar = avatarData;

        if (action.ContainsKey("avatar"))
        {
            Cache.user.UpdateAvatarData(action["avatar"]);
        }

        // The page goes back through Update on a later frame rather than immediately, which lets
        // the message modal open first.
        doAction = base.OnBack;
    }

    #endregion

    #region　画面遷移のコールバック

    /// <summary>
    /// Undoes the session's selection flags before leaving: it clears the flags of worn clothes and
    /// accessories, then re-marks the items of initAvatar. The last step clears the current body
    /// and background flags, even when the re-mark loop had set them.
    /// </summary>
    public void PageBackReturnCallBack()
    {
        foreach (AvatarItemData data in wearPartsList)
        {
            data.isSelect = false;
        }

        foreach (UserAvatarWearingData wearingData in initAvatar.wearingDataList)
        {
            var data = Cache.mst.GetAvatrItemData(wearingData.itemId);
            if (data != null)
            {
                // 装着状態を保全
                data.isSelect = true;
            }
        }

        if (bodySetData != null)
            bodySetData.isSelect = false;
        if (bgSetData != null)
            bgSetData.isSelect = false;

        // 画面遷移
        Syrobex.PageManager.Back(this.backFadeTransition);
    }
    #endregion

    /// <summary>
    /// A long press on any part row opens the information modal for that item.
    /// </summary>
    private void PartsButtonHoldCallBack(AvatarItemData avatarItem)
    {

        ModalMonoManager.Open(new DisplayOption(DEFINE_PREFAB.MODAL.OTHER.OTHER_AVATAR_PARTS_INFORMATION_MODAL), true, (modal =>
        {
            AvatarPartsInformationModalController informationModalController = modal as AvatarPartsInformationModalController;
            if (null != informationModalController)
            {
                informationModalController.SetData(avatarItem);
            }
        }));
    }
}

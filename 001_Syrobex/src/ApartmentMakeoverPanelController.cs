/*
 * Lets the player preview and save an interior item for one apartment room. Preparation opens that
 * room's curtain, remembering its earlier state, finds the room's user data and current interior,
 * and on the first display fetches owned interior ids into Cache.user.itemInterior before
 * continuing through ViewPreped. Dropping a list item on the edited room samples its image there;
 * decide sends it to the server, whose success fixes the image and leaves the page. Cancel, back
 * and the confirmation dialog reset or save the sample, and closing restores the curtain and
 * unlocks scrolling.
 */
using UnityEngine;
using Syrobex;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// アパート部屋模様替えパネルコントローラー.
/// </summary>
public class ApartmentMakeoverPanelController : DragListItemPanelController, IAwakeLinkPrefabListener
{
    [SerializeField, DisplayName("決定ボタン")]
    ButtonComponent decideButton = null;

    [SerializeField, DisplayName("キャンセルボタン")]
    ButtonComponent cancelButton = null;

    [SerializeField, DisplayName("表示切替ボタン")]
    ButtonComponent switchButton = null;

    [SerializeField, DisplayName("Info")]
    GameObject gmoInfo = null;

    int roomNumber = 0;
    /// <summary>
    /// Room data found by room number in ViewActionPrep; stays null when no match exists, which
    /// disables the switch button.
    /// </summary>
    UserApartmentRoomData roomData = null;

    /// <summary>
    /// Interior item applied at open, used to mark the starting selection and to tell whether back
    /// should ask before leaving; set to the saved item after a save.
    /// </summary>
    int selItemId = 0;
    /// <summary>
    /// Selected list item, set by InitItemDataView for the starting item or by a drop in UseItem;
    /// the decide button does nothing while it is null.
    /// </summary>
    InteriorItemDataView selItemView = null;

    protected override string itemPrefabPath { get { return "Prefabs/Apartment/Parts/InteriorItemDataView"; } }
    protected override string targetTagName { get { return "Room"; } }

    InRoomView inRoomView = null;
    ApartmentRoomView roomView = null;

    /// <summary>
    /// Curtain state before opening, restored on close.
    /// </summary>
    bool preCurtain = false;

    ApartmentHelpView helpView = null;
    Text infoText = null;

    #region PrefabLinkComponent Event

    void IAwakeLinkPrefabListener.OnAwakeLinkPrefab(LinkPrefab linkPrefab)
    {
        linkPrefab.createCallback = OnCreateLinkPrefab;
    }

    private void OnCreateLinkPrefab(LinkPrefab linkPrefab, GameObject gmo)
    {
        helpView = gmo.GetComponent<ApartmentHelpView>();
    }

    #endregion

    private void Awake()
    {
        decideButton.SetBtnInit(new BtnOption(
            "決定",
            1,
            OnDecideButton
        ), true);

        cancelButton.SetBtnInit(new BtnOption(
            "キャンセル",
            2,
            OnCancelButton
        ), true);

        switchButton.SetBtnInit(OnChangeButton, ButtonComponent.Trigger.OnClick, true);

        infoText = gmoInfo.SafeGetComponentInChildren<Text>();

        // The info panel stays hidden until an item is selected or pressed.
        gmoInfo.SafeActive(false);
    }

    /// <summary>
    /// 画面を開く前の処理
    /// </summary>
    protected override void ViewActionPrep()
    {
        // Without a room argument preparation stops here.
        roomView = GetArgument<ApartmentRoomView>();
        if (roomView == null)
        {
            return;
        }

        // 指定した部屋の模様替えのみ
        preCurtain = roomView.SetCurtain(false);

        roomNumber = roomView.RoomNumber;

        // Linear scan for the room's user data; the first match wins.
        foreach (var userData in Cache.user.apartmentRoom)
        {
            if (userData.Value.roomNo == roomNumber)
            {
                roomData = userData.Value;

                break;
            }
        }

        // 0 means no interior is applied, which ViewActionWillApper replaces with the first owned
        // item.
        selItemId = roomData != null ? roomData.interiorItemId : 0;

        // Once displayed, the cached items are reused and no fetch is made.
        if (displayed)
        {
            ViewPreped();
        }
        else
        {
            RequestGetInterior();
        }
    }

    /// <summary>
    /// 画面が開かれる直前の処理
    /// </summary>
    protected override void ViewActionWillApper()
    {
        helpView.text = AppTextData.GetText("Apartment", 1502);

        // クリエイトするケースに合わせてリストにする
        var createList = new List<UserItemDataBase>();

        // Lists every owned interior item in dictionary order, without sorting.
        foreach (var item in Cache.user.itemInterior)
        {
            createList.Add(item.Value);
        }

        // Example: with no applied interior and owned items 501 and 502, selItemId becomes 501 so
        // that entry starts selected.
        if (selItemId <= 0 && createList.Count > 0)
        {
            MstItemData itemData = Cache.mst.GetItemData(createList[0].itemId);
            selItemId = itemData.itemId;
        }

        if (0 >= createList.Count)
        {
            // 所持アイテムなし
            helpView.text = AppTextData.GetText("Apartment", 1501);
        }

        MakeItemViewList<UserItemDataBase>(createList);

        // 移動禁止
        ContentsBehaviour<ApartmentManager>.Instance.LockScroll(true);

        ViewDidApper();
    }

    /// <summary>
    /// 画面が閉じる直前の処理
    /// </summary>
    protected override void ViewActionWillDisappear()
    {
        // 移動可能に
        ContentsBehaviour<ApartmentManager>.Instance.LockScroll(false);

        // ギミック
        roomView.SetCurtain(preCurtain);

        base.ViewActionWillDisappear();
    }

    /// <summary>
    /// リストのアイテムの初期化
    /// </summary>
    protected override void InitItemDataView(PrefabBehaviour prefabComponent, object data)
    {
        var view = prefabComponent as InteriorItemDataView;
        var interiorData = data as UserItemDataBase;
        bool selected = false;
        
        // Entries that are not UserItemDataBase look up item id 0.
        var item = Cache.mst.GetItemData(interiorData != null ? interiorData.itemId : 0);
        if (item != null && item.itemId == selItemId)
        {
            selected = true;
            selItemView = view;
            gmoInfo.SafeActive(true);
            infoText.SetLabel(interiorData.itemData.itemName);
        }

        view.Init(interiorData, selected, OnItemButton);
        view.ViewWillApper();
    }

    /// <summary>
    /// 模様替えアイテムのボタンを押した時の処理
    /// </summary>
    /// <param name="view">対象のアイテム</param>
    private void OnItemButton(InteriorItemDataView view)
    {
        gmoInfo.SafeActive(true);
        infoText.SetLabel(view.itemData.itemName);
    }

    /// <summary>
    /// 戻る
    /// </summary>
    public override void OnBack()
    {
        // Back is ignored while a request runs or a modal is open.
        if (isProcess)
        {
            return;
        }

        if (ModalMonoManager.IsExist)
        {
            // モーダルを閉じてからにする
            return;
        }

        // Starts as the applied item, so with no selection the comparison below counts as
        // unchanged.
        int currentItemId = selItemId;

        // キープしてる位置壁紙、または家具と違うかどうかを判定する
        if (null != selItemView && null != selItemView.itemData)
        {
            currentItemId = selItemView.itemData.itemId;
        }

        // Unchanged selection: any sampled image differing from the room's interior is discarded
        // and the page is left without asking.
        if (selItemId == currentItemId)
        {
            // キープしている画像を崩壊
            if (null != roomView && roomView.interiorId != currentItemId)
            {
                roomView.ResetRoomImage();
            }

            PageManager.Back();
        }
        else // 決定確認ダイアログ
        {
            // The selection differs from the applied item, so the player is asked whether to save
            // it.
            OpenConfirmDialog();
        }
    }

    /// <summary>
    /// 決定ボタン
    /// </summary>
    public void OnDecideButton()
    {
        if (null != selItemView)
        {
            // Sends the selected item; the success handler fixes the image and leaves the page.
            RequestUpdateInterior(roomNumber, selItemView.itemData.itemId);
        }
    }

    /// <summary>
    /// キャンセルボタン
    /// </summary>
    public void OnCancelButton()
    {
        // キープしている画像を崩壊
        if (null != roomView)
        {
            // Discards any sampled image before leaving.
            roomView.ResetRoomImage();
        }

        PageManager.Back();
    }

    /// <summary>
    /// 表示切替ボタン
    /// </summary>
    public void OnChangeButton()
    {
        AppDebug.Log("OnChangeButton", "Develop");
        if (roomData == null)
        {
            return;
        }

        if (null == inRoomView)
        {
            inRoomView = InRoomView.Create(transform);
        }

        // Previews the selected item's resource rather than the saved interior, so nothing is
        // shown until an item is selected.
        if (null != inRoomView && null != selItemView)
        {
            Resident resident = roomView.CurrentResident;
            inRoomView.Init(resident != null ? resident.costumeId : 0, selItemView.itemData.resourceId);
            inRoomView.ViewWillApper();
        }
    }

    /// <summary>
    /// 選択状態のアイテムを使う対象がクリックした時の処理
    /// </summary>
    /// <param name="target">クリックしたオブジェクト</param>
    protected override void UseItem(GameObject target)
    {
        // Walks up from the drop target to its room view.
        ApartmentRoomView hitRoom = target.transform.FindParentComponent<ApartmentRoomView>();
        if (null != hitRoom)
        {
            AppDebug.Log("Hit Room " + hitRoom.RoomNumber, "Develop");
            if (roomNumber == hitRoom.RoomNumber)
            {
                AppDebug.Log("Matching Room", "Develop");

                // 部屋模様替え
                InteriorItemDataView interiorView = selItem.GetComponent<InteriorItemDataView>();
                // Dropping the item already selected changes nothing.
                if (null != interiorView && !interiorView.isSelect)
                {
                    // 前の選択を解除
                    if (null != selItemView)
                    {
                        selItemView.Selected(false);
                    }

                    interiorView.Selected(true);
                    selItemView = interiorView;

                    // Only samples the image on the room; nothing is saved until decide succeeds.
                    hitRoom.SampleRoomImage(selItemView.itemData);
                }
            }
        }
    }

    /// <summary>
    /// 決定確認ダイアログを出す
    /// </summary>
    private void OpenConfirmDialog()
    {
        ModalMonoManager.OpenMessageModal(
            AppTextData.GetText("Apartment", 1510),
            AppTextData.GetText("Apartment", 1511),
            BTN_TYPE.BOTH,
            new BtnOption("はい", 1, OnDialogDecideButton),
            new BtnOption("いいえ", 2, OnDialogCancelButton),
            TextAnchor.MiddleCenter
        );
    }

    /// <summary>
    /// 決定確認ダイアログの決定
    /// </summary>
    private void OnDialogDecideButton()
    {
        // With a selection, yes saves it; otherwise the sampled image is reset and the page is
        // left.
        if (null != selItemView)
        {
            OnDecideButton();
            return;
        }

        // キープしている画像を崩壊
        if (null != roomView)
        {
            roomView.ResetRoomImage();
        }

        PageManager.Back();
    }

    /// <summary>
    /// 決定確認ダイアログのキャンセル
    /// </summary>
    private void OnDialogCancelButton()
    { }

    #region Access

    /// <summary>
    /// 所持している模様替えアイテムを取得する
    /// </summary>
    private void RequestGetInterior()
    {
        // No parameters are sent; all three outcome handlers continue preparation, so a failure
        // still opens the panel with the cache.
        RequestApiAccess("dormitory/get/interior",
                            null,
                            ResponseSuccessGetInterior,
                            ResponseGiveupGetInterior,
                            ResponseErrorGetInterior,
                            Access.LOADER_TYPE.Normal
                         );
    }

    /// <summary>
    /// 模様替えアイテムの取得成功
    /// </summary>
    private void ResponseSuccessGetInterior(ServerAccess access = null, AppData data = null)
    {
        if (data != null && data.ContainsKey("action"))
        {
            AppData appData = data["action"];

            if (appData.ContainsKey("interior_item_ids"))
            {
                foreach (AppData interirDataId in appData["interior_item_ids"])
                {
                    if (!Cache.user.itemInterior.ContainsKey((int)interirDataId))
                    {
                        MstItemData itemData = Cache.mst.GetItemData((int)interirDataId);
                        // Items that are missing master data or are share-room interiors are not
                        // added, so they never appear in this list.
                        if (itemData != null && itemData.itemType != AppDefine.ITEM_TYPE.APART_SHAREROOM_INTERIOR)
                        {
                            // Each newly added item is stored with a count of 1.
                            Cache.user.itemInterior.Add((int)interirDataId, new UserItemDataBase((int)interirDataId, 1));
                        }
                    }
                }
            }
        }

        ViewPreped();
    }
	
	/// <summary>
	/// 模様替えアイテムの取得失敗
	/// </summary>
	private void ResponseGiveupGetInterior( Access access )
	{
		// Giving up still opens the panel with the cached items.
		ViewPreped();
	}
	
	/// <summary>
	/// 模様替えアイテムの取得エラー
	/// </summary>
	private void ResponseErrorGetInterior( ServerAccess access , AppData data )
	{
		// An error response also opens the panel with the cached items.
		ViewPreped();
	}

    /// <summary>
    /// 部屋模様替えを変更する
    /// </summary>
    /// <param name="room_no">部屋番号</param>
    /// <param name="item_id">模様替えアイテムID</param>
    private void RequestUpdateInterior(int room_no, int item_id)
    {
        var param = new Dictionary<object, object>();
        param.Add("room_no", room_no);
        param.Add("item_id", item_id);
        // Only success is handled; no give-up or error callback is passed.
        RequestApiAccess("dormitory/room/setInterior",
                            param,
                            ResponseSuccessUpdateInterior,
                            null,
                            null,
                            Access.LOADER_TYPE.Normal
                         );
    }

    private void ResponseSuccessUpdateInterior(ServerAccess access = null, AppData data = null)
    {
        if (data != null && data.ContainsKey("action"))
        {
            AppData appData = data["action"];

            if (appData.ContainsKey("dormitory"))
            {
                AppData dormitoryData = appData["dormitory"];
                // The returned dormitory data updates the cached user data.
                Cache.user.UpdateUserData(dormitoryData);
            }
        }

        // Recording the saved item keeps a later comparison against selItemId from treating it as
        // a pending change.
        selItemId = selItemView.itemData.itemId;

        // 画像を決定の扱いにする
        if (null != roomView)
        {
            // Commits the sampled image on the room before leaving the page.
            roomView.FixRoomImage(selItemView.itemData);
        }

        PageManager.Back();
    }

    #endregion

}

/*
 * Lets the player preview and save a costume for the resident of one apartment room. Preparation
 * stops game time and asks the server for the character's owned and NEW costume ids, merging them
 * into Cache.user.itemCostume; each of the three response handlers calls ViewPreped, so the panel
 * opens whatever the outcome. Dropping a list item on the edited room dresses the resident in it,
 * plays a matching voice and records any NEW badge it cleared. Decide saves through the server and
 * fixes the preview, while cancel and back discard it, asking first if the selection changed.
 * Closing restores the resident and, when NEW badges were cleared, waits for a read request before
 * finishing.
 */
using UnityEngine;
using Syrobex;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// アパート衣装着せ替えパネルコントローラー.
/// </summary>
public class ApartmentCostumePanelController : DragListItemPanelController, IAwakeLinkPrefabListener
{
    [SerializeField, DisplayName("決定ボタン")]
    ButtonComponent decideButton = null;

    [SerializeField, DisplayName("キャンセルボタン")]
    ButtonComponent cancelButton = null;

    [SerializeField, DisplayName("表示切替ボタン")]
    ButtonComponent switchButton = null;

    [SerializeField, DisplayName("Info")]
    GameObject gmoInfo = null;

    /// <summary>
    /// Room number copied from roomView in ViewActionPrep; UseItem ignores drops on any other room.
    /// </summary>
    int roomNumber = 0;

    /// <summary>
    /// Costume id worn when the panel opened, compared with the selected view's costume id to tell
    /// whether the selection has changed.
    /// </summary>
    int selCostumeId = 0;
    /// <summary>
    /// List item currently marked selected, set by InitItemDataView for the worn costume or by
    /// UseItem on a drop; stays null when no entry matches.
    /// </summary>
    CostumeListView selCostumeView = null;

    protected override string itemPrefabPath { get { return "Prefabs/Apartment/Parts/CostumeListView"; } }

    protected override string targetTagName { get { return "Room"; } }

    /// <summary>
    /// Created on the first press of the switch button and reused afterwards.
    /// </summary>
    InRoomView inRoomView = null;
    ApartmentRoomView roomView = null;
    BalloonView balloonView = null;

    /// <summary>
    /// Assigned by OnCreateLinkPrefab when the linked help prefab is created, not in Awake.
    /// </summary>
    ApartmentHelpView helpView = null;
    Text infoText = null;

    /// <summary>
    /// Set by the save response when the saved costume differs from the one worn at open; on close
    /// it selects ChangeClothes over restoring the resident's state, and is reset there.
    /// </summary>
    bool isFixCostume = false;

    /// <summary>
    /// Costume ids whose NEW badge a drop cleared during this opening; a non-empty list makes
    /// closing send a read request before finishing.
    /// </summary>
    List<int> newCostumeIds = new List<int>();

    /// <summary>
    /// Voice source of the last preview, kept so the next preview can stop it and voices do not
    /// overlap.
    /// </summary>
    AppAudioSourceBase audioSource = null;

    /// <summary>
    /// Page used to show and hide the wait screen while a costume is applied; the calls are skipped
    /// when it is null.
    /// </summary>
    ApartmentPageController page = null;

    #region PrefabLinkComponent Event

    /// <summary>
    /// Registers the create callback so the help view reference is captured once the linked prefab
    /// exists.
    /// </summary>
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
        // Binds decide and cancel with their labels; both buttons lead out of the panel.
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

        // Label inside the Info object that shows the name of the selected or pressed costume.
        infoText = gmoInfo.SafeGetComponentInChildren<Text>();
    }

    /// <summary>
    /// 画面を開く前の処理
    /// </summary>
    protected override void ViewActionPrep()
    {
        // The room to edit comes in as the page argument; without it the method returns before any
        // request is sent.
        roomView = GetArgument<ApartmentRoomView>();
        if (roomView == null)
        {
            AppDebug.LogError("指定した部屋がありません", "Develop");
            return;
        }

        // Game time stays stopped while the panel is open and is resumed in
        // ViewActionWillDisappear.
        if (!GameTimeManager.isStop)
        {
            GameTimeManager.Stop();
        }

        roomNumber = roomView.RoomNumber;

        // Cleared so NEW ids recorded during an earlier opening cannot trigger a read request on
        // this close.
        newCostumeIds.Clear();

        page = PageManager.GetCurrentPage<ApartmentPageController>();

        // Uses chara id 0 when the room has no resident; the response handlers continue
        // preparation through ViewPreped.
        RequestGetCostume(roomView.CurrentResident != null ? roomView.CurrentResident.charaId : 0);
    }
    protected override void AddPreloadResource(ref ResourceDownLoad downloader)
    {
        if (null != roomView.CurrentResident)
        {
            // The costume voice is preloaded only when a resident is present, since the voice is
            // chosen per character.
            downloader.AddVoiceResource(roomView.CurrentResident.charaId, AppDefine.VOICE_FILE_TYPE.GetUseFileId(VOICE_ACTION.COSTUME), true, AppCriAtom.BIND_TYPE.TEMP);
        }
   }

    /// <summary>
    /// 画面が開かれる直前の処理
    /// </summary>
    protected override void ViewActionWillApper()
    {
        var charaId = roomView.CurrentResident != null ? roomView.CurrentResident.charaId : 0;

        helpView.text = AppTextData.GetText("Apartment", 1302);

        // With no resident the id is 0; if GetUserChara finds no data the list is not built, and
        // only the help text and scroll lock are applied.
        var charaData = Cache.user.GetUserChara(charaId);

        if (charaData != null)
        {
            // 対象キャラの持っている衣装を取得
            var costumes = new List<UserCostumeData>();

            // Keeps only owned costumes whose master data belongs to this character; entries
            // without master data are skipped.
            foreach (var cos in Cache.user.itemCostume)
            {
                var costumeMater = Cache.mst.GetCostumeData(cos.Value.itemId);
                if (costumeMater != null && costumeMater.charaId == charaData.charaId)
                {
                    costumes.Add(cos.Value);
                }
            }

            // Each open starts from the costume the character is wearing.
            selCostumeId = charaData.costumeId;
            selCostumeView = null;

            // With no owned costumes the help text switches to the empty-list message, and an
            // empty list is still built below.
            if (costumes.Count <= 0)
            {
                // 所持衣装なし
                helpView.text = AppTextData.GetText("Apartment", 1301);
            }
            else
            {
                // 現在着衣しているものが先頭
                costumes.Sort((UserCostumeData x, UserCostumeData y) =>
                {
                    // 同じもの
                    if (x.itemId == y.itemId)
                    {
                        // Returning 0 for equal ids keeps the comparer consistent when Sort
                        // compares an element with itself.
                        return 0;
                    }

                    // 着ているもの
                    if (x.itemId == selCostumeId)
                    {
                        // The costume currently worn always sorts first, from either side of the
                        // comparison.
                        return -1;
                    }

                    if (y.itemId == selCostumeId)
                    {
                        return 1;
                    }

                    // NEW costumes come next, then the rest by descending orderNo; for example
                    // worn 10, then 11 (NEW, order 5), 12 (order 9) and 13 (order 3) gives 10, 11,
                    // 12, 13, since -(9 - 3) is negative and puts 12 before 13.
                    if (x.isNew != y.isNew)
                    {
                        // NEWが優先
                        if (x.isNew)
                        {
                            return -1;
                        }
                        else
                        {
                            return 1;
                        }
                    }

                    // 入手順
                    return -(x.cosData.orderNo - y.cosData.orderNo);
                });
            }

            // Builds the drag list from the sorted costumes.
            MakeItemViewList<UserCostumeData>(costumes);
        }

        // 移動禁止
        ContentsBehaviour<ApartmentManager>.Instance.LockScroll(true);

        // Scroll is locked before the view is reported as shown, so the room cannot move while
        // costumes are dragged.
        ViewDidApper();
    }

    /// <summary>
    /// 画面が閉じる直前の処理
    /// </summary>
    protected override void ViewActionWillDisappear()
    {
        // 移動可能に
        ContentsBehaviour<ApartmentManager>.Instance.LockScroll(false);

        // 服の変更をキャンセルしてデフォルトに戻す
        Resident resident = roomView.CurrentResident;
        // If a different costume was saved, ChangeClothes applies it; otherwise the resident
        // resumes its saved state, or walks when it has none.
        if (resident != null)
        {
            if (isFixCostume)
            {
                resident.ChangeClothes();
                isFixCostume = false;
            }
            else
            {
                if (!string.IsNullOrEmpty(resident.State)) resident.ChangeState(resident.State);
                else resident.Walk();
            }
        }

        if (null != balloonView)
        {
            Destroy(balloonView.gameObject);
        }

        // Resumes the game time stopped in ViewActionPrep.
        GameTimeManager.Play();

        // 選択した衣装のNEWを消すAPIを叩く
        if (newCostumeIds.Count > 0)
        {
            // Closing is finished by ResponseSuccessCostumeRead, which calls the base method after
            // clearing the NEW flags.
            RequestCostumeRead(roomView.CurrentResident.charaId);
        }
        else
        {
            // No NEW badge was cleared, so the close completes at once.
            base.ViewActionWillDisappear();
        }
    }

    /// <summary>
    /// リストのアイテムの初期化
    /// </summary>
    protected override void InitItemDataView(PrefabBehaviour prefabComponent, object data)
    {
        var view = prefabComponent as CostumeListView;
        var costumeData = data as UserCostumeData;
        bool selected = false;
        // Only the entry whose costume id matches the one worn at open starts selected; its name
        // fills the info label.
        if (costumeData != null && costumeData.cosData.costumeId == selCostumeId)
        {
            selected = true;
            selCostumeView = view;
            infoText.SetLabel(costumeData.cosData.itemName);
        }

        // Pressing an entry later calls OnItemButton, which only updates the label; wearing
        // happens through a drop in UseItem.
        view.Init(costumeData, selected, OnItemButton);
        view.ViewWillApper();
    }

    /// <summary>
    /// 衣装アイテムのボタンを押した時の処理
    /// </summary>
    /// <param name="view">対象のアイテム</param>
    private void OnItemButton(CostumeListView view)
    {
        infoText.SetLabel(view.itemData.costumeName);
    }

    /// <summary>
    /// 戻る
    /// </summary>
    public override void OnBack()
    {
        // Ignored while this panel or a server access is busy, so back cannot interrupt a save.
        if (isProcess || ContentsBehaviour<AccessMonoManager>.Instance.isProcess)
        {
            return;
        }

        // Nothing selected, or the selection equals the costume worn at open: the preview is reset
        // and the page is left without asking.
        if (null == selCostumeView || selCostumeId == selCostumeView.itemData.costumeId)
        {
            if (roomView.CurrentResident != null)
            {
                roomView.CurrentResident.ResetSampleCostume();
            }

            PageManager.Back();
        }
        else // 決定確認ダイアログ
        {
            // The selection differs, so a yes/no dialog asks whether to save it first.
            OpenConfirmDialog();
        }
    }

    /// <summary>
    /// 決定ボタン
    /// </summary>
    public void OnDecideButton()
    {
        AppDebug.Log("OnDecideButton", "Develop");

        // A second press while a request is running is ignored.
        if (isProcess)
        {
            return;
        }

        if (roomView.CurrentResident != null)
        {
            // Sends the resident's current costumeId; the success handler fixes the preview and
            // leaves the page.
            RequestCharaCostumeChange(roomView.CurrentResident.charaId, roomView.CurrentResident.costumeId);
        }
        else
        {
            // Without a resident there is nothing to save, so the page is simply left.
            PageManager.Back();
        }
    }

    /// <summary>
    /// キャンセルボタン
    /// </summary>
    public void OnCancelButton()
    {
        AppDebug.Log("OnCancelButton", "Develop");

        if (roomView.CurrentResident != null)
        {
            // Discards the previewed costume before leaving.
            roomView.CurrentResident.ResetSampleCostume();
        }

        PageManager.Back();
    }

    /// <summary>
    /// 表示切替ボタン
    /// </summary>
    public void OnChangeButton()
    {
        // The room's user data supplies the interior resource shown in the preview; without it the
        // button does nothing.
        UserApartmentRoomData roomData = Cache.user.GetUserRoomDataByNumber(roomNumber);
        if (roomData == null)
        {
            return;
        }

        if (null == inRoomView)
        {
            inRoomView = InRoomView.Create(transform);
        }

        // Checked again because Create may not return a view.
        if (null != inRoomView)
        {
            Resident resident = roomView.CurrentResident;
            // Shows the resident's current costume, or costume 0 when the room is empty, against
            // the room's saved interior.
            inRoomView.Init(resident != null ? resident.costumeId : 0, roomData.interiorResourceID);
            inRoomView.ViewWillApper();
        }
    }

    /// <summary>
    /// 選択状態のアイテムを使う対象がクリックした時の処理
    /// </summary>
    /// <param name="target">クリックしたオブジェクト</param>
    protected override void UseItem(GameObject target)
    {
        // Walks up from the drop target to find the room view it belongs to.
        ApartmentRoomView hitRoom = target.transform.FindParentComponent<ApartmentRoomView>();
        if (null != hitRoom)
        {
            AppDebug.Log("Hit Room " + hitRoom.RoomNumber, "Develop");
            // Only drops on the room being edited take effect.
            if (roomNumber == hitRoom.RoomNumber)
            {
                AppDebug.Log("Matching Room", "Develop");

                // キャラ着せ替え
                CostumeListView costumeView = selItem.GetComponent<CostumeListView>();
                // Dropping the entry that is already selected changes nothing.
                if (null != costumeView && !costumeView.isSelect)
                {
                    // 前の選択を解除
                    if (null != selCostumeView)
                    {
                        selCostumeView.Selected(false);
                    }

                    costumeView.Selected(true);
                    selCostumeView = costumeView;

                    // 着せる
                    Resident resident = roomView.CurrentResident;
                    // Default text passed by reference to AppTextData.SetText, which may replace
                    // it with table entry 1432 for the wait screen.
                    string text = "きがえ中だよ\nちょっとまってね";
                    AppTextData.SetText(ref text, "Apartment", 1432);

                    if (null != page)
                    {
                        // The wait screen stays up until the SampleCostume callback hides it.
                        page.ActiveWaitScreen(true, text);
                    }

                    // 服を着せてボイスを再生する
                    resident.SampleCostume(
                        costumeView.itemData,
                        (charaView) =>
                        {
                            // Random.Range with integers excludes the upper bound, so the index is
                            // between 0 and Count - 1; with 3 voices it is 0, 1 or 2.
                            List<MstVoiceCostumeData> voice = Cache.mst.GetVoiceCostume(resident.charaId, costumeView.itemData.costumeId);
                            if (0 < voice.Count)
                            {
                                int index = UnityEngine.Random.Range(0, voice.Count);
                                charaView.Speak(voice[index].text, null, 0, 3f);
                                // The previous preview's voice is stopped and forgotten before a
                                // new one starts.
                                if (null != audioSource)
                                {
                                    ContentsBehaviour<AppAudioManager>.Instance.StopVoice(audioSource);
                                    audioSource = null;
                                }
                                // The playing source arrives through the callback and is stored
                                // for the next preview to stop.
                                AppAudioManager.PlayVoice(voice[index].chara,
                                    voice[index].resourceId,
                                    null,
                                    (source) => { audioSource = source; }
                                );
                            }

                            // The wait screen is hidden whether or not a voice was found.
                            if (null != page)
                            {
                                page.ActiveWaitScreen(false, string.Empty);
                            }
                        });

                    // New表記消す
                    int costumeId = costumeView.itemData.costumeId;
                    // The NEW badge is cleared on the view and in the cache at once, and the id is
                    // kept for the read request sent on close.
                    if (costumeView.userData.isNew)
                    {
                        costumeView.SetNewBadge(false);

                        newCostumeIds.Add(costumeId);

                        // Checked first because the dictionary indexer throws on a missing key.
                        if (Cache.user.itemCostume.ContainsKey(costumeId))
                        {
                            Cache.user.itemCostume[costumeId].isNew = false;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 決定確認ダイアログを出す
    /// </summary>
    private void OpenConfirmDialog()
    {
        // Yes saves the selection; no does nothing and leaves the panel open.
        ModalMonoManager.OpenMessageModal(
            AppTextData.GetText("Apartment", 1310),
            AppTextData.GetText("Apartment", 1311),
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
        // Answering yes saves the preview through the same path as the decide button.
        OnDecideButton();
    }

    /// <summary>
    /// 決定確認ダイアログのキャンセル
    /// </summary>
    private void OnDialogCancelButton()
    { }

    #region Access

    /// <summary>
    /// 指定したキャラの衣装を取得する
    /// </summary>
    /// <param name="charaId">キャラID</param>
    private void RequestGetCostume(int charaId)
    {
        var param = new Dictionary<object, object>();
        param.Add("chara_id", charaId);
        // All three outcome handlers call ViewPreped, so a failed request still opens the panel
        // with the cached costumes.
        RequestApiAccess("chara/costume",
                            param,
                            ResponseSuccessGetCostume,
                            ResponseGiveupGetCostume,
                            ResponseErrorGetCostume,
                            Access.LOADER_TYPE.Normal
                         );
    }

    /// <summary>
    /// 衣装取得成功
    /// </summary>
    private void ResponseSuccessGetCostume(ServerAccess access = null, AppData data = null)
    {
        // Handles costume_ids before new_costume_ids, so a costume added here can be flagged NEW
        // in the same response; NEW ids not in the cache are ignored.
        if (data != null && data.ContainsKey("action"))
        {
            AppData appData = data["action"];

            if (appData.ContainsKey("costume_ids"))
            {
                foreach (AppData costumeId in appData["costume_ids"])
                {
                    // Only missing ids are added, so costumes already cached keep their existing
                    // data.
                    if (!Cache.user.itemCostume.ContainsKey((int)costumeId))
                    {
                        Cache.user.itemCostume.Add((int)costumeId, new UserCostumeData((int)costumeId));
                    }
                }
            }

            if (appData.ContainsKey("new_costume_ids"))
            {
                foreach (AppData costumeId in appData["new_costume_ids"])
                {
                    if (Cache.user.itemCostume.ContainsKey((int)costumeId))
                    {
                        Cache.user.itemCostume[(int)costumeId].isNew = true;
                    }
                }
            }
        }

        ViewPreped();
    }
    
        /// <summary>
        /// 衣装取得失敗
        /// </summary>
        /// <param name="access">アクセス.</param>
        private void ResponseGiveupGetCostume( Access access )
        {
            // Giving up still finishes preparation using whatever the cache holds.
            ViewPreped();
        }
        
        
        /// <summary>
        /// 衣装取得エラー
        /// </summary>
        private void ResponseErrorGetCostume( ServerAccess access , AppData data )
        {
            // An error response also finishes preparation from the cache.
            ViewPreped();
        }

    /// <summary>
    /// キャラの衣装を変更する
    /// </summary>
    /// <param name="charaId">キャラID</param>
    /// <param name="costumeId">衣装ID</param>
    public void RequestCharaCostumeChange(int charaId, int costumeId)
    {
        var param = new Dictionary<object, object>();
        param.Add("chara_id", charaId);
        param.Add("costume_id", costumeId);
        // No give-up or error handler is passed, so only success marks the costume fixed and
        // leaves the page.
        RequestApiAccess("chara/costume/change",
                            param,
                            ResponseSuccessCharaCostumeChange,
                            null,
                            null,
                            Access.LOADER_TYPE.Normal
                         );
    }

    private void ResponseSuccessCharaCostumeChange(ServerAccess access, AppData data)
    {
        // Marks the save as a real change only when the selected costume differs from the one worn
        // at open.
        if (null != selCostumeView && selCostumeId != selCostumeView.itemData.costumeId)
        {
            isFixCostume = true;
        }

        // サイドストーリー開放
        if (data != null && data.ContainsKey("action"))
        {
            AppData appData = data["action"];

            if (appData.ContainsKey("released_side_story_ids"))
            {
                // Side stories released by this costume change are passed on to the apartment
                // manager.
                ContentsBehaviour<ApartmentManager>.Instance.AddOpenSideStory(appData["released_side_story_ids"]);
            }
        }

        // Commits the previewed costume on the resident before leaving the page.
        roomView.CurrentResident.FixSampleCostume();

        PageManager.Back();
    }

    /// <summary>
    /// キャラの衣装を見た事にする
    /// </summary>
    /// <param name="charaId">キャラID</param>
    public void RequestCostumeRead(int charaId)
    {
        var param = new Dictionary<object, object>();
        param.Add("chara_id", charaId);
        RequestApiAccess("chara/costume/read",
                            param,
                            ResponseSuccessCostumeRead,
                            null,
                            null,
                            Access.LOADER_TYPE.Normal
                         );
    }

    private void ResponseSuccessCostumeRead(ServerAccess access, AppData data)
    {
        // Read from the resident again because this runs after the close has begun.
        int charaId = roomView.CurrentResident.charaId;

        // 新規フラグ全消去
        foreach (var cos in Cache.user.itemCostume)
        {
            // Clears the NEW flag on every cached costume of this character, not only the ones
            // recorded during this opening.
            if (cos.Value.cosData.charaId == charaId)
            {
                if (cos.Value.isNew)
                {
                    cos.Value.isNew = false;
                }
            }
        }

        Cache.user.RemoveNewCosCharaId(charaId);

        // Finishes the close that ViewActionWillDisappear deferred until this response.
        base.ViewActionWillDisappear();
    }

    #endregion

}

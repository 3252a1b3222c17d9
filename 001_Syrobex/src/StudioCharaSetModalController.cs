/*
 * Lists the studio's saved character sets and lets the user rename a set, load it, save the
 * current studio characters into it, or delete it, keeping the list's scroll position across
 * reopenings. ViewActionPrep fetches the list from the server and continues the base preparation
 * only from the response callbacks; ViewActionWillApper then sorts the sets and shows them. Each
 * action hides this modal, opens a confirmation or message modal, and ends by reopening a fresh
 * copy of this modal through ReLoadModal. Save and delete share one server endpoint and one
 * success handler, told apart by the isOverwrite and isDelete flags and the stored currentSetName.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class StudioCharaSetModalController : ModalController
{
    #region インスペクター

    [SerializeField]
    private DataViewListScrollComponent scrollView;

    [SerializeField]
    [DisplayName("登録件数テキスト")]
    private Text txtRegister;

    #endregion

    private ApiAccessRapper rapper = new ApiAccessRapper();
    /// <summary>
    /// Callback run when a set is chosen for loading; it is passed along on every reopening, so the
    /// caller's handler survives the modal being recreated.
    /// </summary>
    private Action<StudioCharaSetView.Data> actLoadSet;

    private List<StudioCharaSetView.Data> charaSetList;
    /// <summary>
    /// Both flags are set while an action is being confirmed; SuccessedSaveCharaSet clears the flag
    /// of the branch it takes once its message has been composed.
    /// </summary>
    private bool isOverwrite = false;
    private string currentSetName;
    private bool isDelete = false;

    private int cntRegister;

    /// <summary>
    /// Static, so it outlives each modal instance; it holds the ScrollRect's normalized vertical
    /// position, where 1 is the top, saved on disappear and restored on appear.
    /// </summary>
    private static float lastScrollPosition = 1f;

    /// <summary>
    /// Callers opening the list afresh leave keepLastScrollPos false, so the list starts at the
    /// top; ReLoadModal passes true to keep the position saved when the old instance disappeared.
    /// </summary>
    public void SetData(Action<StudioCharaSetView.Data> _actLoadSet, bool keepLastScrollPos = false)
    {
        actLoadSet = _actLoadSet;
        if (!keepLastScrollPos)
        {
            lastScrollPosition = 1.0f;
        }
    }

    protected override void ViewActionPrep()
    {
        // The base preparation is deferred to the success and failure callbacks, so the modal
        // proceeds only once the list request has finished.
        rapper.RequestApiAccess("studio/chara/set/list", null, SuccessedGetList, true, null, FailedGetList);
    }

    private void SuccessedGetList(ServerAccess access, AppData data)
    {
        AppData action = data["action"];
        charaSetList = new List<StudioCharaSetView.Data>();
        // A response without chara_set_list leaves an empty list rather than null, which the loop
        // in ViewActionWillApper relies on.
        if (action.ContainsKey("chara_set_list"))
        {
            foreach (AppData charaSet in action["chara_set_list"])
            {
                StudioCharaSetView.Data _charaData = new StudioCharaSetView.Data();
                _charaData.UpdateData(charaSet);
                charaSetList.Add(_charaData);
            }
        }
        base.ViewActionPrep();
    }

    private void FailedGetList(ServerAccess access, AppData data)
    {
        access.DoneStatusErrorDefault();

        // On failure the list is still set to empty, so the modal can open showing no sets.
        charaSetList = new List<StudioCharaSetView.Data>();

        base.ViewActionPrep();
    }

    protected override void ViewActionWillApper()
    {
        base.ViewActionWillApper();

        List<StudioCharaSetView.Data> list = new List<StudioCharaSetView.Data>();

        // Empty sets are still listed, but only non-empty ones count as registered; for example,
        // five sets of which three hold characters give the label "3/5".
        foreach (var setData in charaSetList)
        {
            if (!setData.isEmpty)
            {
                cntRegister++;
            }
            list.Add(setData);
        }

        // Ascending by setNo, so set 1 comes first whatever order the server sent.
        list.Sort(
            (x, y) =>
            {
                return x.setNo - y.setNo;
            });

        scrollView.InitData(list, "Prefabs/Studio/Parts/StudioCharaSetView", this.InitCharaSetView);
        txtRegister.SetLabel(string.Format("{0}/{1}", cntRegister, list.Count));

        // A saved value of 1 is the top, where the list already starts, so only lower positions
        // are applied.
        if (scrollView != null && scrollView.scrollRect != null && lastScrollPosition < 1f)
        {
            Vector2 pos = scrollView.scrollRect.normalizedPosition;
            pos.y = lastScrollPosition;
            scrollView.scrollRect.normalizedPosition = pos;
        }
    }

    private void InitCharaSetView(PrefabBehaviour prefabComponent, object data)
    {
        StudioCharaSetView charaSetView = prefabComponent as StudioCharaSetView;
        charaSetView.SetData(data as StudioCharaSetView.Data, OnSelectChangeSetName, OnSelectSaveCharaSet, OnSelectLoadCharaSet, OnSelectRemoveCharaSet);
        charaSetView.ViewWillApper();
    }

    protected override void ViewActionWillDisappear()
    {
        base.ViewActionWillDisappear();
        if (scrollView != null && scrollView.scrollRect != null)
        {
            // Saved here so that the next instance, opened through ReLoadModal, can scroll back to
            // the same place.
            lastScrollPosition = scrollView.scrollRect.normalizedPosition.y;
        }
    }

    private void OpenConfilmModal(string title, string text, StudioCharaSetView.Data charaData, StudioCharaSetView.Data preCharaData, Action<StudioCharaSetView.Data> decide)
    {
        // This modal is hidden first, and the confirmation modal is opened only in the hide
        // callback; ReLoadModal is handed to the confirmation as one of its callbacks.
        this.HideModal(() =>
        {
            ModalMonoManager.Open("Prefabs/Modal/Studio/StudioCharaSetConfilmModal", true, (_mdl) =>
            {
                var confilm = _mdl as StudioCharaSetConfilmModalController;
                if (confilm != null)
                {
                    confilm.SetData(charaData, preCharaData, decide, ReLoadModal);

                    AppData data = TreeData.Map;
                    data["title"] = title;
                    data["message"] = text;
                    confilm.DisplaySetting(data);
                }
            });
        });
    }

    private void OnSelectChangeSetName(StudioCharaSetView.Data setData , string newName)
    {
        // No failure handler is passed, so only a successful rename reopens the list.
        var param = new Dictionary<object, object>()
        {
            { "set_no"  , setData.setNo },
            { "name"    , newName },
        };
        rapper.RequestApiAccess("studio/chara/set/name", param, SuccessedChangeName, true);
    }

    private void SuccessedChangeName(ServerAccess access, AppData data)
    {
        ReLoadModal(actLoadSet);
    }


    private void OnSelectLoadCharaSet(StudioCharaSetView.Data setData)
    {
        string title = "キャラセット配置確認";
        string text = AppTextData.GetText("Studio", 1305);
        if (string.IsNullOrEmpty(text))
        {
            text = "下記のキャラをスタジオに配置します";
        }

        OpenConfilmModal(title, text, setData, null, actLoadSet);
    }

    private void OnSelectSaveCharaSet(StudioCharaSetView.Data setData)
    {
        // Saving goes ahead only when the studio holds characters; otherwise a message modal is
        // shown whose close button reopens the list.
        if (StudioManager.instance.GetStudioCharaList().Count != 0)
        {
            // A target set that already holds characters means the save overwrites it, which
            // switches the confirmation and result texts.
            if (setData.charaIds.Count != 0)
            {
                isOverwrite = true;
            }

            #region 確認モーダル表示用設定

            // Preview for the confirmation: the target set's number and name with the ids of the
            // characters now in the studio, shown beside the existing set passed as preCharaData.
            StudioCharaSetView.Data saveCharaSetData = new StudioCharaSetView.Data();
            List<int> saveCharaIds = new List<int>();

            foreach (var data in StudioManager.instance.GetStudioCharaList())
            {
                saveCharaIds.Add(data.mChara.charaId);
            }

            saveCharaSetData.UpdateSetNo(setData.setNo);
            saveCharaSetData.UpdateName(setData.setName);
            saveCharaSetData.UpdateCharaIds(saveCharaIds);

            // Kept for the result message, because SuccessedSaveCharaSet receives only the server
            // response.
            this.currentSetName = setData.setName;

            string title = "キャラセット登録確認";
            string text = string.Empty;

            if (isOverwrite)
            {
                text = AppTextData.GetText("Studio", 1306);
                if (string.IsNullOrEmpty(text))
                {
                    text = "下記のキャラをキャラセットに上書き登録します";
                }
            }
            else
            {
                text = AppTextData.GetText("Studio", 1307);
                if (string.IsNullOrEmpty(text))
                {
                    text = "下記のキャラをキャラセットに登録します";
                }
            }

            OpenConfilmModal(title, text, saveCharaSetData, setData, ExecSaveCharaSet);

            #endregion
        }
        else
        {
            this.HideModal(() =>
            {
                ModalMonoManager.OpenMessageModal(string.Empty
                                                  , "撮影スタジオにキャラが配置されていません。"
                                                  , BTN_TYPE.CLOSE
                                                  , null
                                                  , new BtnOption("閉じる", BtnOption.BTNTAG.NEGATIVE, ReLoadModal));
            });
        }
    }

    private void ExecSaveCharaSet(StudioCharaSetView.Data setData)
    {
        // The studio list is read again when the save is confirmed, and each character is sent
        // with its id, costume id and photo motion id; of the passed set data, only setNo is used.
        var saveCharaIds = new List<Dictionary<string, int>>();

        foreach (var data in StudioManager.instance.GetStudioCharaList())
        {
            Dictionary<string, int> charaData = new Dictionary<string, int>();
            charaData.Add("chara_id", data.mChara.charaId);
            charaData.Add("costume_item_id", data.mCostume.costumeId);
            charaData.Add("motion_id", data.photoMotionId);

            saveCharaIds.Add(charaData);
        }

        var param = new Dictionary<object, object>()
        {
            { "set_no"  , setData.setNo },
            { "charas"  , saveCharaIds },
        };

        rapper.RequestApiAccess("studio/chara/set/save", param, SuccessedSaveCharaSet, true);
    }

    private void SuccessedSaveCharaSet(ServerAccess access, AppData data)
    {
        string text;
        // Save and delete both end here, so isDelete decides the message; each branch clears its
        // own flag so the next action does not inherit it.
        if (!this.isDelete)
        {
            text = isOverwrite ?
            string.Format("「{0}」に\n上書き登録しました。", this.currentSetName) : string.Format("「{0}」に\n登録しました。", this.currentSetName);
            this.isOverwrite = false;
        }
        else
        {
            text = string.Format("「{0}」を\n削除しました。", this.currentSetName);
            this.isDelete = false;
        }
       
        // Closing the message reopens the list, which fetches the updated sets from the server
        // again.
        ModalMonoManager.OpenMessageModal(string.Empty
                                          , text
                                          , BTN_TYPE.CLOSE
                                          , null
                                          , new BtnOption("閉じる", BtnOption.BTNTAG.NEGATIVE, ReLoadModal));
    }

    private void OnSelectRemoveCharaSet(StudioCharaSetView.Data setData)
    {
        string title = "キャラセット削除確認";
        string text = AppTextData.GetText("Studio", 1308);
        if (string.IsNullOrEmpty(text))
        {
            text = "下記のキャラセットを削除します";
        }
        // Stored for the deletion result message.
        this.currentSetName = setData.setName;

        OpenConfilmModal(title, text, setData, null, ExecRemoveCharaSet);
    }

    private void ExecRemoveCharaSet(StudioCharaSetView.Data setData)
    {
        // Deleting is a save with an empty character list and the name reset to the default form;
        // for example, set 3 becomes "キャラセット3".
        var saveCharaIds = new List<Dictionary<string, int>>();

        var param = new Dictionary<object, object>()
        {
            { "set_no"  , setData.setNo },
            { "name"    , "キャラセット"+setData.setNo },
            { "charas"   , saveCharaIds},
        };

        // Set before the request, so the shared success handler shows the deletion message.
        isDelete = true;
        rapper.RequestApiAccess("studio/chara/set/save", param, SuccessedSaveCharaSet, true);
    }

    /// <summary>
    /// Parameterless form for button and modal callbacks; it reopens with the current load
    /// callback.
    /// </summary>
    private void ReLoadModal()
    {
        ReLoadModal(actLoadSet);
    }

    private void ReLoadModal(Action<StudioCharaSetView.Data> _actLoadCharaset)
    {
        // The current instance is hidden, then a new instance is opened and given the same load
        // callback with keepLastScrollPos true, so the position saved on disappear is restored.
        this.HideModal(() =>
            {
                ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Studio/StudioCharaSetModal"), true,
                    (_modal) =>
                    {
                        var setModal = _modal as StudioCharaSetModalController;
                        if (setModal != null)
                        {
                            setModal.SetData(_actLoadCharaset, true);
                        }
                    });
            });
    }
}

/*
 * Shows one character's costumes as a list next to a preview model, lets the user change the
 * costume and the motion, and saves the changes to the server. ViewActionPrep reads the costume
 * and motion passed in, fetches the owned costumes into Cache.user.itemCostume, and then marks the
 * view prepared. ViewActionWillApper puts the costume on the model and builds the sorted list.
 * UseItem and SelectMotion change the preview through ChangeCostume and ChangeMotion, and these
 * share nowMotionId and nowMotionData. The decide button sends the costume and motion edits one
 * after the other, and then DecideCore updates StudioManager and goes back.
 */
using System;
using System.Collections.Generic;
using Syrobex;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Studioのキャラ詳細View
/// </summary>
public class StudioCharaDetailPanelController : DragListItemPanelController, IAwakeLinkPrefabListener
{
    //ーーーーーーーーーーーーーーーーーーーーー
    // CharaDetail
    //ーーーーーーーーーーーーーーーーーーーーー
    [HeaderAttribute("==== CharaDetail ====")]
    [SerializeField, DisplayName("Info")]
    private GameObject gmoCostumeInfo = null;

    //ーーーーーーーーーーーーーーーーーーーーー
    // MotionChange
    //ーーーーーーーーーーーーーーーーーーーーー
    [HeaderAttribute("==== MotionChange ====")]
    //表示中な衣装とモーションの情報を持っているクラス
    [SerializeField]
    private StudioChara studioChara = null;
    //モーションを決定している際のモーションアイコン
    [SerializeField]
    private StudioMotionIconView motionView = null;
    //モーション決定ボタン
    [SerializeField]
    private ButtonComponent motionChangeButton = null;
    //再生するモーションのモーションタイム
    [SerializeField]
    private float playMotionTime = 4f;
    //決定ボタン
    [SerializeField]
    private ButtonComponent decideCharaButton = null;
    //アパートのヘルプView
    private ApartmentHelpView helpView = null;

    /// <summary>
    /// Label found under gmoCostumeInfo in Awake. It shows the name of the selected costume or of
    /// the costume last tapped.
    /// </summary>
    private Text infoText = null;

    //選択中の衣装のView
    private CostumeListView selCostumeView = null;
    //選択中の衣装
    private int selCostumeId = 0;

    //ーーーーーーーーーーーーーーーーーーーーー
    // 遷移時の引数データ
    //ーーーーーーーーーーーーーーーーーーーーー
    MstCostumeData defaultCostume = null;
    /// <summary>
    /// Together with defaultCostume, holds the transition arguments. They are never changed
    /// afterwards, so the decide step compares the current choices with them to decide which edit
    /// requests to send.
    /// </summary>
    MstMotionData defaultMotion = null;

    /// <summary>
    /// Motion the preview returns to. It starts as defaultMotion and is replaced by the reset in
    /// ChangeCostume or by SelectMotion.
    /// </summary>
    MstMotionData nowMotionData = null;


    /// <summary>
    /// Set only in ChangeMotion. Once it is true, each costume change with animation schedules a
    /// replay of nowMotionData.
    /// </summary>
    bool isPlayingMotion = false;
    /// <summary>
    /// When true, Update counts nowTime up to playMotionTime and then replays nowMotionData.
    /// </summary>
    bool isReserveChangeMotion = false;
    float nowTime = 0f;

    /// <summary>
    /// Id of the motion shown in the preview. InitMotionView updates it only for non-null data, so
    /// it keeps its last value (0 at first) when null is passed.
    /// </summary>
    int nowMotionId = 0;

    protected override string itemPrefabPath { get { return "Prefabs/Apartment/Parts/CostumeListView"; } }
    protected override string targetTagName { get { return "Room"; } }

    private void Awake()
    {
        // gmoCostumeInfo must have a Text child. Both buttons are wired here once.
        infoText = gmoCostumeInfo.SafeGetComponentInChildren<Text>();
        decideCharaButton.SetBtnInit(OnDecideCharaDetailButton);
        motionChangeButton.SetBtnInit(OnMotionButton);
    }

    #region LinkPrefab

    void IAwakeLinkPrefabListener.OnAwakeLinkPrefab(LinkPrefab linkPrefab)
    {
        // The help view is filled in only when the linked prefab is created, through
        // OnCreateLinkPrefab.
        linkPrefab.createCallback = OnCreateLinkPrefab;
    }

    void OnCreateLinkPrefab(LinkPrefab linkPrefab, GameObject gmo)
    {
        // helpView is assigned only here. InitCostumeItemList writes to it when the list is empty,
        // so the linked prefab must exist by then.
        helpView = gmo.GetComponent<ApartmentHelpView>();
        helpView.text = AppTextData.GetText("Apartment", 1302);
    }

    #endregion

    #region 遷移周り

    //[override]

    protected override void ViewActionPrep()
    {
        // Arguments are fetched by type, and either may be null. Without a costume there is no
        // server request and no list.
        defaultCostume = this.GetArgument<MstCostumeData>();
        defaultMotion = this.GetArgument<MstMotionData>();
        nowMotionData = defaultMotion;

        // Run before any costume change, so nowMotionId starts as the default motion's id.
        InitMotionView(nowMotionData);

        if (defaultCostume != null)
        {
            this.selCostumeId = defaultCostume.costumeId;
            IDictionary<object, object> reqParam = new Dictionary<object, object>()
                    {
                        {"chara_id", defaultCostume.charaId}
                    };

            // The response handler updates the cache and then calls ViewPreped, so the list built
            // later includes costumes the server reports.
            RequestApiAccess("chara/costume", reqParam, ResponseSuccessGetCostume);
        }
        else
        {
            // With no costume to load, the view is marked prepared at once.
            this.ViewPreped();
        }
    }

    /// <summary>
    /// Merges the server's costume ids into Cache.user.itemCostume. ViewPreped is still reached
    /// when data is null or has no "action", so the view never waits forever on a bad response.
    /// </summary>
    void ResponseSuccessGetCostume(ServerAccess access = null, AppData data = null)
    {
        if (data != null && data.ContainsKey("action"))
        {
            AppData dataAction = data["action"];
            if (dataAction.ContainsKey("costume_ids"))
            {
                foreach (AppData costumeIds in dataAction["costume_ids"])
                {
                    // Only ids missing from the cache are added, so existing entries keep their
                    // state.
                    if (!Cache.user.itemCostume.ContainsKey((int)costumeIds))
                    {
                        Cache.user.itemCostume.Add((int)costumeIds, new UserCostumeData((int)costumeIds));
                    }
                }
            }

            // Runs after the additions, so an id listed in both costume_ids and new_costume_ids is
            // already in the cache and gets flagged. Ids not in the cache are ignored.
            if (dataAction.ContainsKey("new_costume_ids"))
            {
                foreach (AppData newCostumeIds in dataAction["new_costume_ids"])
                {
                    if (Cache.user.itemCostume.ContainsKey((int)newCostumeIds))
                    {
                        Cache.user.itemCostume[(int)newCostumeIds].isNew = true;
                    }
                }
            }
        }

        this.ViewPreped();
    }

    //[override]
    protected override void ViewActionWillApper()
    {
        if (defaultCostume != null)
        {
            // playAnimation is false, so opening the view does not play the change-clothes motion.
            ChangeCostume(defaultCostume, false);
            InitCostumeItemList(defaultCostume.charaData);
        }
        base.ViewActionWillApper();
    }

    #endregion

    #region CharaDetailPanel

    /// <summary>
    /// キャラのItemリストの初期化
    /// </summary>
    void InitCostumeItemList(MstCharaData targetChara)
    {
        if (targetChara != null)
        {
            UserCharaData userChara = Cache.user.GetUserChara(targetChara.charaId);
            List<UserCostumeData> lstCostume = new List<UserCostumeData>();

            // Keeps only owned costumes whose master data belongs to this character. Entries with
            // no master data are dropped.
            foreach (var v in Cache.user.itemCostume)
            {
                MstCostumeData costumeData = Cache.mst.GetCostumeData(v.Value.itemId);
                if (costumeData != null && costumeData.charaId == targetChara.charaId)
                {
                    lstCostume.Add(v.Value);
                }
            }

            // Fallback when no costume id is set: first the user's current costume for the
            // character, otherwise the character's default.
            if (0 >= selCostumeId)
            {
                if (userChara != null)
                {
                    selCostumeId = userChara.costumeId;
                }
                else
                {
                    selCostumeId = targetChara.defaultCostumeId;
                }
            }

            if (0 >= lstCostume.Count)
            {
                // An empty list swaps the help text from 1302 to 1301. MakeItemViewList below is
                // still called with the empty list.
                helpView.text = AppTextData.GetText("Apartment", 1301);
            }
            else
            {
                // Order: the selected costume first, then new costumes, and within equal isNew a
                // higher orderNo first. Example: with selCostumeId 5, A(id 3, new, order 1), B(id
                // 7, not new, order 9) and C(id 5) sort as C, A, B. Two non-new items with orders
                // 2 and 8 give -(2-8)=6, so 8 comes first.
                lstCostume.Sort((x, y) =>
                {
                    if (x.itemId == y.itemId)
                    {
                        return 0;
                    }
                    else
                    {
                        if (x.itemId == selCostumeId)
                        {
                            return -1;
                        }
                        else if (y.itemId == selCostumeId)
                        {
                            return 1;
                        }

                        if (x.isNew == y.isNew)
                        {
                            return -(x.cosData.orderNo - y.cosData.orderNo);
                        }
                        else if (x.isNew)
                        {
                            return -1;
                        }
                        else
                        {
                            return 1;
                        }
                    }
                });
            }
            this.MakeItemViewList(lstCostume);
        }
    }

    //[Override]
    protected override void InitItemDataView(PrefabBehaviour prefabComponent, object _data)
    {
        CostumeListView view = prefabComponent as CostumeListView;
        UserCostumeData data = _data as UserCostumeData;

        bool isSelect = false;
        // Only the item matching selCostumeId is marked. Its view is kept so UseItem can deselect
        // it later, and its name fills the label.
        if (data != null && data.cosData.costumeId == this.selCostumeId)
        {
            isSelect = true;
            selCostumeView = view;
            infoText.SetLabel(data.cosData.itemName);
        }
        view.Init(data, isSelect, OnItemButton);
        view.SetNewBadge(false);
        view.ViewWillApper();

    }

    /// <summary>
    /// Tapping an item only shows its name. The costume changes only through UseItem.
    /// </summary>
    void OnItemButton(CostumeListView view)
    {
        infoText.SetLabel(view.itemData.costumeName);
    }

    //[Override]
    protected override void UseItem(GameObject target)
    {
        AppDebug.Log("UseItem" + target, "Develop");
        // The view comes from the base class's selItem. target is only logged.
        CostumeListView view = selItem.GetComponent<CostumeListView>();

        // Choosing the already selected costume does nothing. Otherwise the old view is deselected
        // first, so only one item stays marked.
        if (null != view && !view.isSelect)
        {
            if (null != selCostumeView)
            {
                selCostumeView.Selected(false);
            }

            view.Selected(true);
            selCostumeView = view;
            ChangeCostume(view.itemData, true);
        }
    }
    #endregion

    #region ModelObject

    /// <summary>
    /// 衣装・モーションの変更
    /// </summary>
    /// <param name="costumeData"></param>
    /// <param name="playAnimation"></param>
    void ChangeCostume(MstCostumeData costumeData, bool playAnimation)
    {
        if (costumeData != null && studioChara != null)
        {
            // The callback runs after the model is set up. If the current motion is not released
            // for the new costume, it switches to the first released motion that has master data.
            // If the released list is empty, the current motion is kept.
            studioChara.InitStudioChara(costumeData,
                                        0,
                                        0,
                                        1,
                                        () =>
                                        {
                                            //モーション取得
                                            List<int> relMotList = Cache.user.GetReleasedMotionList(costumeData);

                                            //含まれていない場合はリセットする
                                            if (!relMotList.Contains(nowMotionId) && relMotList.Count > 0)
                                            {
                                                AppDebug.Log("ResetMotion:" + nowMotionId, "Develop");
                                                nowMotionData = null;
                                                //取得順のリストから、取得できる最初のモーションを選択する
                                                foreach (int motId in relMotList)
                                                {
                                                    nowMotionData = Cache.mst.GetMotionData(motId);

                                                    if (nowMotionData != null)
                                                    {
                                                        break;
                                                    }
                                                }

                                                if (nowMotionData != null)
                                                {
                                                    AppDebug.Log("GetMotion:" + nowMotionData.motionId, "Develop");
                                                }
                                                else
                                                {
                                                    AppDebug.Log("not fonund Motion", "Develop");
                                                }
                                                // When no motion resolves, null is passed, so
                                                // nowMotionId keeps its old value and only the icon
                                                // is reset.
                                                InitMotionView(nowMotionData);
                                            }

                                            // True only when called from UseItem.
                                            if (playAnimation)
                                            {
                                                ChagneClothesMotion();
                                            }
                                        });
        }
    }

    /// <summary>
    /// Plays the change-clothes motion. If a chosen motion has been played before, the return to it
    /// is scheduled. Resetting nowTime restarts the wait even if a return was already pending.
    /// </summary>
    void ChagneClothesMotion()
    {
        studioChara.ChangeMotion("ChangeClothes");
        if (isPlayingMotion)
        {
            isReserveChangeMotion = true;
            nowTime = 0f;
        }
    }

    void ChangeMotion(MstMotionData motionData)
    {
        // This flag makes later costume changes schedule a return to the chosen motion.
        isPlayingMotion = true;
        studioChara.ChangeMotion(motionData.motionId);
        InitMotionView(motionData);
    }

    /// <summary>
    /// モーションプレビューの情報を最新の情報に更新する
    /// </summary>
    void InitMotionView(MstMotionData motionData)
    {
        if (motionData != null)
        {
            nowMotionId = motionData.motionId;
        }
        if (motionView != null)
        {
            //モーションアクションは指定しない
            motionView.InitMotion(motionData, true, null);
        }

    }

    void Update()
    {
        if (studioChara != null)
        {
            // The model is updated every frame whether or not a return is pending.
            studioChara.UpdateCharactor();

            if (isReserveChangeMotion)
            {
                nowTime += Time.deltaTime;

                // With the default playMotionTime of 4, the chosen motion plays again once the
                // summed frame times reach 4 seconds after the costume change.
                if (nowTime >= playMotionTime)
                {
                    isReserveChangeMotion = false;
                    studioChara.ChangeMotion(nowMotionData.motionId);
                }
            }
        }
    }

    #endregion

    #region モーション選択

    void OnMotionButton()
    {
        // The modal gets the model's current costume, the current motion id and SelectMotion as
        // its result callback.
        ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Studio/StudioMotionSelectModal"), true,
            (_modal) =>
            {
                var modal = _modal as StudioMotionSelectModalController;
                if (modal != null)
                {
                    //モーションリストを渡して移譲
                    modal.InitMotionSelect(studioChara.mCostume, nowMotionId, SelectMotion);
                }
            });
    }

    void SelectMotion(MstMotionData selectMotion)
    {
        // The chosen motion replaces the current one and plays at once, and this also arms the
        // replay after costume changes.
        nowMotionData = selectMotion;
        ChangeMotion(nowMotionData);
    }

    #endregion

    #region 決定

    //キャラから機能へ遷移する場合
    void OnDecideCharaDetailButton()
    {
        AppDebug.Log("OnDecideButton", "Develop");
        // Ignored while a request is in progress, so repeated taps do not send the edits twice.
        if (isProcess) { return; }

        // Checked against the original costume. If that costume lacks the current motion, the
        // costume edit is sent first and the motion edit after it. Otherwise the motion edit goes
        // first. DecideCore runs last either way.
        List<int> relMotList = Cache.user.GetReleasedMotionList(defaultCostume);

        //リストに配信されたモーションが含まれているかを確認
        if (!relMotList.Contains(nowMotionId))
        {
            RequestChangeCostume(() =>
            {
                RequestChangeMotion(DecideCore);
            });
        }
        else
        {
            RequestChangeMotion(() =>
            {
                RequestChangeCostume(DecideCore);
            });
        }
    }

    void RequestChangeMotion(Action action)
    {
        // Sent only when the motion differs from the default one or there was no default.
        // Otherwise the chain goes straight to action.
        if (defaultMotion == null || defaultMotion.motionId != nowMotionId)
        {
            IDictionary<object, object> reqParam = new Dictionary<object, object>()
                    {
                        {"chara_id", defaultCostume.charaId},
                        { "motion_id", nowMotionId}
                    };

            RequestApiAccess("studio/chara/edit/motion", reqParam, (ServerAccess _access, AppData _data) =>
            {
                // The response must contain "action". A returned character assignment refreshes
                // the cached studio setup before the chain continues.
                if (_data["action"].ContainsKey("chara_assign"))
                {
                    Cache.user.UpdateStudioCharaSet(_data["action"]["chara_assign"]);
                }

                action.Invoke();
            });
        }
        else
        {
            action.Invoke();
        }
    }

    void RequestChangeCostume(Action action)
    {
        // Compares the model's current costume with the original. defaultCostume must not be null
        // on this path.
        int newCostume = studioChara.mCostume.costumeId;
        if (defaultCostume.costumeId != newCostume)
        {
            IDictionary<object, object> reqParam = new Dictionary<object, object>()
                    {
                        {"chara_id", defaultCostume.charaId},
                        { "item_id", newCostume}
                    };

            RequestApiAccess("studio/chara/edit/costume", reqParam, (ServerAccess _access, AppData _data) =>
            {
                if (_data["action"].ContainsKey("chara_assign"))
                {
                    Cache.user.UpdateStudioCharaSet(_data["action"]["chara_assign"]);
                }

                action.Invoke();
            });
        }
        else
        {
            action.Invoke();
        }
    }

    /// <summary>
    /// Runs only after both edits are sent or skipped. It passes the final costume and motion to
    /// StudioManager and then returns to the previous page.
    /// </summary>
    void DecideCore()
    {
        StudioManager.instance.ChangeCharaStatus(defaultCostume.charaId,
                                                 studioChara.mCostume,
                                                 nowMotionData);

        PageManager.Back();
    }

    #endregion
}

/*
 * Builds the character profile screen. It shows a scroll of group logo buttons for master groups
 * that have profileFlg 1 and are released, and a member area under trMemberRoot for the selected
 * group. Prep fills charaGroupList and dicCharaGroup on first display only, and AddPreloadResource
 * uses them to queue group images and the images of every character whose main group is listed.
 * Each button goes through OnGroupButton, which clears the selection, records currentGroupId,
 * updates the lazily loaded detail view and swaps the member view. A group passed as the panel
 * argument becomes the initial selection.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// OthersCharaProfilePanelController.
/// </summary>
public class OthersCharaProfilePanelController : PanelController
{
    /// <summary>
    /// Member_rootへの参照.
    /// </summary>
    public Transform trMemberRoot;

    [SerializeField]
    private DataViewListScrollComponent menuScroll;

    private CharaGroupProfileDetailView _charaGroupProfileDetailView;
    /// <summary>
    /// The getter only starts a load and returns the field as it stands; the load callback assigns
    /// the field and then applies currentGroupId, and every access while the field is null starts
    /// another load.
    /// </summary>
    private CharaGroupProfileDetailView charaGroupProfileDetailView
    {
        get
        {
            if (null == this._charaGroupProfileDetailView)
            {
                PrefabBehaviour.Load<CharaGroupProfileDetailView>("Prefabs/Common/Parts/CharaGroupProfileDetailView", this.transform, (CharaGroupProfileDetailView _view) => {
                    this._charaGroupProfileDetailView = _view;
                    this._charaGroupProfileDetailView.ViewWillApper();
                    this._charaGroupProfileDetailView.SetGroupText(this.currentGroupId);
                }, Cache.CACHE_TYPE.PANEL);
            }
            return this._charaGroupProfileDetailView;
        }
    }

    /// <summary>
    /// プロフィールに表示するグループリスト
    /// </summary>
    private List<MstCharaGroupData> charaGroupList = new List<MstCharaGroupData>();

    /// <summary>
    /// プロフィールに表示するグループ辞書
    /// </summary>
    private Dictionary<int, MstCharaGroupData> dicCharaGroup = new Dictionary<int, MstCharaGroupData>();

    /// <summary>
    /// Rows are collected as they are created so that OnGroupButton can deselect all of them.
    /// </summary>
    private List<GroupLogoButtonDataView> groupButtonList = new List<GroupLogoButtonDataView>();

    /// <summary>
    /// -1 means no group; firstGroupId comes from the panel argument and currentGroupId from the
    /// latest selection.
    /// </summary>
    private int firstGroupId = -1;
    private int currentGroupId = -1;

    #region impliment

    /// <summary>
    /// ViewActionPrepセット.
    /// </summary>
    override protected void ViewActionPrep()
    {
        // The lists are rebuilt only before the first display; returning to the panel keeps the
        // earlier lists and buttons.
        if (!displayed)
        {
            MstCharaGroupData groupData = this.GetArgument<MstCharaGroupData>();
            firstGroupId = groupData != null ? groupData.groupId : -1;

            this.charaGroupList.Clear();
            this.dicCharaGroup.Clear();

            foreach (var mstCharaGroupData in Cache.mst.charaGroup)
            {
                // Groups with profileFlg other than 1 are skipped first, then groups whose profile
                // is not released.
                if (mstCharaGroupData.Value.profileFlg != 1) { continue; }

                if (mstCharaGroupData.Value.isProfileReleased == true)
                {
                    var groupID = mstCharaGroupData.Value.groupId;
                    // グループリストにデータを突っ込む
                    charaGroupList.Add(mstCharaGroupData.Value);
                    // A repeated group id is still added to the list, but the dictionary keeps the
                    // first entry.
                    if (!dicCharaGroup.ContainsKey(groupID))
                    {
                        dicCharaGroup.Add(groupID, mstCharaGroupData.Value);
                    }
                }
            }

            // Ascending orderNo by subtraction: orderNo 3 against 1 gives 2, so the group with 1
            // sorts first.
            charaGroupList.Sort((MstCharaGroupData a, MstCharaGroupData b) => a.orderNo - b.orderNo);
        }
        base.ViewActionPrep();
    }


    /// <summary>
    /// ロード処理.
    /// </summary>
    /// <param name="downloader">Downloader.</param>
    override protected void AddPreloadResource(ref ResourceDownLoad downloader)
    {
        // Every listed group queues its background and logo; group 5001 stops there, and groups
        // 4004 and 2001 skip only the button image.
        foreach (var mstCharaGroup in charaGroupList)
        {
            if (mstCharaGroup == null) { continue; }

            {
                downloader.AddImage(mstCharaGroup.BgResource, false, false, Cache.CACHE_TYPE.PANEL);
                downloader.AddImage(mstCharaGroup.logoResource, false, false, Cache.CACHE_TYPE.PANEL);

                if (mstCharaGroup.groupId != 5001)
                {
                    downloader.AddImage(mstCharaGroup.logoWhiteResource, false, false, Cache.CACHE_TYPE.PANEL);
                    downloader.AddImage(mstCharaGroup.nameImgResource, false, false, Cache.CACHE_TYPE.PANEL);

                    if (mstCharaGroup.groupId != 4004 &&
                        mstCharaGroup.groupId != 2001)
                    {
                        downloader.AddImage(mstCharaGroup.btnResource, false, false, Cache.CACHE_TYPE.PANEL);
                    }
                }
            }
        }

        foreach (var charaData in Cache.mst.chara)
        {
            if (charaData.Value == null) { continue; }
            // Only characters whose main group is in dicCharaGroup get images, which ties the
            // preload to the same filter as the button list.
            if (dicCharaGroup.ContainsKey(charaData.Value.mainGroupId) == false) { continue; }
            
            // D4 pads the id to four digits: charaId 12 gives chara_0012.png and
            // name_plate_0012.png.
            downloader.AddImage(string.Format("chara_group/chara/chara_{0:D4}.png", charaData.Value.charaId), false, false, Cache.CACHE_TYPE.PANEL);
            downloader.AddImage(string.Format("chara_group/name_plate/name_plate_{0:D4}.png", charaData.Value.charaId), false, false, Cache.CACHE_TYPE.PANEL);
        }
    }
    
    /// <summary>
    /// ViewActionInstantiANtiateセット.
    /// </summary>
    override protected void ViewActionInstantiate()
    {
        // Rows are created only on first display, matching the guard in ViewActionPrep.
        if (!displayed)
        {
            this.menuScroll.InitData(charaGroupList, "Prefabs/Other/Parts/CharaProfile/GroupLogoButtonDataView", this.InitGroupListView);
        }

        base.ViewActionInstantiate();
    }

    /// <summary>
    /// スクロールにリスト情報をセット.
    /// </summary>
    /// <param name="preb">Preb.</param>
    /// <param name="data">Data.</param>
    private void InitGroupListView(PrefabBehaviour preb, object data)
    {
        GroupLogoButtonDataView dataView = preb as GroupLogoButtonDataView;
        MstCharaGroupData charaGroupData = data as MstCharaGroupData;

        dataView.InitDataView(charaGroupData, OnGroupButton);

        this.groupButtonList.Add(dataView);

        dataView.ViewWillApper();

        // OnBtn is called for the first row built while currentGroupId is 0 or below, and again
        // for any row whose group equals firstGroupId; a repeated press of the already current
        // group is ignored by OnGroupButton.
        if (currentGroupId <= 0)
        {
            dataView.OnBtn();
        }
        if (firstGroupId == charaGroupData.groupId)
        {
            dataView.OnBtn();
        }
    }
    #endregion // impliment

    /// <summary>
    /// ViewActionWillApperセット.
    /// </summary>
    override protected void ViewActionWillApper()
    {
        base.ViewActionWillApper();
    }

    /// <summary>
    /// 選択中位置ボタン.
    /// </summary>
    private void OnGroupButton(MstCharaGroupData charaGroupData)
    {
        // A null group, or the group that is already current, leaves the selection and the member
        // view unchanged.
        if (charaGroupData != null && charaGroupData.groupId != currentGroupId)
        {
            foreach (var groupButton in groupButtonList)
            {
                groupButton.SetSelect(false);
            }

            // The id is recorded before the member view loads, so the detail view text and the
            // loaded group agree.
            this.SetCurrentGroupId(charaGroupData.groupId);

            this.LoadGroupDataView(charaGroupData);
        }
    }

    /// <summary>
    /// ロード処理.
    /// </summary>
    /// <param name="charaGroupData"></param>
    private void LoadGroupDataView(MstCharaGroupData charaGroupData)
    {
        // 前回のグループデータを削除.
        foreach (Transform child in trMemberRoot)
        {
            // Unity's Destroy takes effect at the end of the frame, so the old children are still
            // present while the new load starts.
            Destroy(child.gameObject);
        }

        // D6 pads the group id to six digits: group 2001 loads GroupDataView_002001.
        string dataViewPath = string.Format("Prefabs/Other/Parts/CharaProfile/GroupDataView_{0:D6}", charaGroupData.groupId);

        PrefabBehaviour.Load<GroupDataView>(dataViewPath, trMemberRoot, (GroupDataView dataView) =>
        {
            dataView.ViewWillApper();
        }, Cache.CACHE_TYPE.PANEL);
    }

    /// <summary>
    /// 現在のグループ内容を指定グループにする
    /// </summary>
    /// <param name="groupId"></param>
    public void SetCurrentGroupId(int groupId)
    {
        this.currentGroupId = groupId;

        // Reading the property may only start the load; in that case the value is null and the
        // load callback applies currentGroupId instead.
        CharaGroupProfileDetailView detailView = this.charaGroupProfileDetailView;
        if (detailView != null)
        {
            detailView.SetGroupText(currentGroupId);
        }
    }
}

/*
 * Shows the characters of each chara group whose profileFlg is 1 as icon lists, lets the user pick
 * one, and returns the pick through a callback. SetData must run before ViewActionInstantiate,
 * because the group views are built from the map-room dictionary and the callback that it stores.
 * Icon clicks go to OnClickCharaDataView, which updates every icon frame through the charaId index
 * and enables the decide button. OnDecideButton then passes the chosen character and that icon's
 * isLiving flag to the callback.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// キャラセレクトモーダル
/// </summary>
public class ApartmentCharaSelectModalController : ModalController {
    [SerializeField, DisplayName("DataViewList")] DataViewListScrollComponent dataViewList;
    [SerializeField] Transform trnGroupRoot;
    System.Action<UserCharaData, bool> callback;
    UserCharaData selectCharaData;
    Dictionary<int, ApartmentSettingCharaIconView> dicCharaDataView = new Dictionary<int, ApartmentSettingCharaIconView>();
    Dictionary<int, MapRoomDataView> dicMapRoomCharaData = new Dictionary<int,MapRoomDataView>();

    public void SetData(Dictionary<int, MapRoomDataView> _dicMapRoomCharaData, System.Action<UserCharaData, bool> _callback = null) {
        dicMapRoomCharaData = _dicMapRoomCharaData;
        callback = _callback;
    }

    protected override void ViewActionInstantiate() {
        List<MstCharaGroupData> mstCharaGroupList = new List<MstCharaGroupData>();

        foreach (var list in Cache.mst.charaGroup.Values) { mstCharaGroupList.Add(list); }
        // Sorts ascending by orderNo. For orderNo 3 and 1 the comparator returns 2, so the group
        // with 1 comes first and its prefab loads first.
        mstCharaGroupList.Sort((MstCharaGroupData x, MstCharaGroupData y) => {
            return x.orderNo - y.orderNo;
        });
        string path_view = "Prefabs/Apartment/Parts/ApartmentSettingGroupCharaList";
        List<ApartmentSettingGroupCharaList> groupCharaViewList = new List<ApartmentSettingGroupCharaList>();
        foreach (MstCharaGroupData group in mstCharaGroupList) {
            if (group.profileFlg == 1) {
                PrefabBehaviour.Load(path_view, trnGroupRoot, (ApartmentSettingGroupCharaList _view) => {
                    _view.SetCharaData(group, dicMapRoomCharaData, OnClickCharaDataView);
                    _view.ViewWillApper();
                    // Group views that report isView false stay inactive and are left out of the
                    // list, so their icons are not indexed.
                    _view.SafeActive(_view.isView);
                    if (_view.isView) { groupCharaViewList.Add(_view); }
                }, Cache.CACHE_TYPE.PANEL);
            }
        }
        // Indexes icon views by charaId from the views in groupCharaViewList at this point. A
        // charaId that appears in two groups keeps the later icon.
        foreach (ApartmentSettingGroupCharaList list in groupCharaViewList) {
            foreach (ApartmentSettingCharaIconView iconView in list.charaIconViewList) {
                if (dicCharaDataView.ContainsKey(iconView.charaData.charaId)) { dicCharaDataView[iconView.charaData.charaId] = iconView; }
                else { dicCharaDataView.Add(iconView.charaData.charaId, iconView); }
            }
        }
        // Nothing is selected yet, so deciding stays disabled until an icon is clicked.
        decideButton.State = false;
        base.ViewActionInstantiate();
    }

    void OnClickCharaDataView(UserCharaData data) {
        bool isDecideButtonState = false;
        foreach (var charaDataView in dicCharaDataView) {
            // Only the icon whose key matches the clicked charaId gets the frame; every other icon
            // is cleared.
            dicCharaDataView[charaDataView.Key].SetSelectFrame(charaDataView.Key == data.charaId);
            if (charaDataView.Value.isSelect) {
                isDecideButtonState = true;
                selectCharaData = data;
            }
        }
        decideButton.State = isDecideButtonState;
    }

    public override void OnDecideButton() {
        // Reads isLiving from the selected icon's view, so a click must have set selectCharaData
        // before the decide button fires.
        callback(selectCharaData, dicCharaDataView[selectCharaData.charaId].isLiving );
        base.OnDecideButton();
    }
}

/*
 * Lists the user's interior items in a scrolling view, lets the user select one, and passes its
 * item data to a callback on decide. Preparation fetches the interior list from the server only
 * when the cached list is null or empty, and it continues once the response arrives; otherwise it
 * continues at once. Each built item view is indexed by itemId, so a click can update the
 * selection on every view.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// インテリアセレクトモーダル
/// </summary>
public class ApartmentInteriorSelectModalController : ModalController {
    [SerializeField, DisplayName("DataViewList")] DataViewListScrollComponent dataViewList;
    System.Action<MstItemData> callback;
    MstItemData selectInteriorData;
    Dictionary<int, InteriorItemDataView> dicInteriotDataView = new Dictionary<int, InteriorItemDataView>();

    public void SetData(System.Action<MstItemData> _callback = null) {
        callback = _callback;
    }

    protected override void ViewActionPrep() {
        if (Cache.user.itemInterior == null || Cache.user.itemInterior.Count <= 0) {
            //寮インテリアの取得
            var api = new ApiAccessRapper();
            // base.ViewActionPrep is not called on this branch; ResponseSuccessGetInterior calls
            // it when the request returns.
            api.RequestApiAccess("dormitory/get/interior", null, ResponseSuccessGetInterior);
        } else { 
            base.ViewActionPrep(); 
        }
    }

    void ResponseSuccessGetInterior(ServerAccess access = null, AppData data = null)
    {

        if( data != null && data.ContainsKey( "action" ) )
        {
            AppData dataAction = data[ "action" ];
            if( dataAction.ContainsKey( "interior_item_ids" ) )
            {
				Cache.user.UpdateInteriorItem ( dataAction[ "interior_item_ids" ] );
			}
        }

        // Runs whether or not the response held interior_item_ids, so the modal proceeds even when
        // the cache was not updated.
        base.ViewActionPrep();
	}

    protected override void ViewActionInstantiate() {
        List<UserItemDataBase> interiorList = new List<UserItemDataBase>();
        string path_view = "Prefabs/Apartment/Parts/InteriorItemDataView";

        foreach (var itemInterior in Cache.user.itemInterior) {
            interiorList.Add(itemInterior.Value);
        }
        // Each list entry becomes an InteriorItemDataView through InitInteriorDataView.
        dataViewList.InitData(interiorList, path_view, InitInteriorDataView);
        decideButton.State = false;
        base.ViewActionInstantiate();
    }

    void InitInteriorDataView(PrefabBehaviour prefabComponent, object data) {
        var prefab = prefabComponent as InteriorItemDataView;
        var itemData = data as UserItemDataBase;
        MstItemData mstItemData = Cache.mst.GetItemData( itemData != null ? itemData.itemId : 0 );

        prefab.Init(itemData, OnClickInteriorDataView );
        // Replacing an existing key keeps one view per itemId when a view is initialised again for
        // the same item.
        if (dicInteriotDataView.ContainsKey(itemData.itemId)) {
            dicInteriotDataView[itemData.itemId] = prefab;
        } else {
            dicInteriotDataView.Add(itemData.itemId, prefab);
        }
        prefab.ViewWillApper();
    }

    void OnClickInteriorDataView(InteriorItemDataView data) {
        bool isDecideButtonState = false;
        foreach (var interiorDataView in dicInteriotDataView) {
            // Selects only the view whose key matches the clicked item's itemId and clears the
            // rest. The decide button is enabled if any view then reports isSelect.
            dicInteriotDataView[interiorDataView.Key].SetSelect(interiorDataView.Key == data.itemData.itemId);
            if (interiorDataView.Value.isSelect) {
                isDecideButtonState = true;
                selectInteriorData = data.itemData;
            }
        }
        decideButton.State = isDecideButtonState;
    }

    public override void OnDecideButton() {
        callback(selectInteriorData);

        base.OnDecideButton();
    }
}

/*
 * Shows reward rows in a scrolling modal titled with Apartment text 4001. Either SetData overload
 * stores the close callback and builds rows from its list. InitItemDataView picks the row view's
 * SetData by each row object's runtime type. Cancel hands the stored callback to HideModal.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// サイドストーリ報酬
/// </summary>
public class SideStoryResultItemModalController : ModalController {


    [SerializeField] private DataViewListScrollComponent itemDataViewList = null;

    private Action closeAction;


    /// <summary>
    /// 更新情報設定
    /// </summary>
    public void SetData(List<MstSideStoryRewardData> rewardList, System.Action callback)
    {
		txtTitle.SetLabel( AppTextData.GetText( "Apartment" , 4001 ) );
        closeAction = callback;

        List<MstSideStoryRewardData> dataList = new List<MstSideStoryRewardData>();
        // Walks backwards, so rows come out in reverse order and rewards whose itemId has no item
        // master are dropped. For example, [A, B, C] with B unknown gives [C, A].
        for (int i = rewardList.Count-1 ; i >=0; i--)
        {
            MstItemData itemData = Cache.mst.GetItemData(rewardList[i].itemId);
            if (itemData != null)
            {
                dataList.Add(rewardList[i]);
            }
        }

        MakeItemViewList(dataList);
    }
    public void SetData(List<GetItemData> rewardList, System.Action callback)
    {
		txtTitle.SetLabel( AppTextData.GetText( "Apartment" , 4001 ) );
        closeAction = callback;

        // GetItemData rows are shown as given, with no reverse or item check.
        MakeItemViewList(rewardList);
    }


    protected void MakeItemViewList<T>(List<T> list) where T : class
    {
        if (itemDataViewList != null)
        {
            string prefabPath = "Prefabs/Modal/Apartment/SideStoryResultItem";
            // InitItemDataView is the per-row callback, and each list element arrives as its
            // object data.
            itemDataViewList.InitData<T>(list, prefabPath, InitItemDataView);
        }
    }

    protected void InitItemDataView(PrefabBehaviour prefabComponent, object data)
    {
        SideStoryResultItemView view = prefabComponent as SideStoryResultItemView;
        // Rows of any other type get no SetData call, only ViewWillApper.
        if (data is GetItemData)
        {
            GetItemData param = data as GetItemData;
            view.SetData(param.itemId, param.getCount);
        }
        else if (data is MstSideStoryRewardData)
        {
            view.SetData(data as MstSideStoryRewardData);
        }
        view.ViewWillApper();
    }


    public override void OnCancelButton()
    {
        HideModal(closeAction);
    }
}

/*
 * Lists the items received from an outing, leaving out parameter-type items. SetData sets the
 * title, stores the close callback and filters rewards into dispList; when the modal appears, the
 * filtered list goes to the scroll component, which builds each row through InitItemDataView.
 * SetData must run before the modal is shown, and dispList is only appended to, never cleared.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// お出かけ結果アイテムモーダル.
/// </summary>
public class OutingResultItemModalController : ModalController
{
    [SerializeField]
    private DataViewListScrollComponent itemDataViewList;

    private System.Action closeAction;

    private List<GetItemData> dispList = new List<GetItemData>();

    protected override void ViewActionWillApper()
    {
        base.ViewActionWillApper();

        MakeItemViewList(dispList);

    }

    public void SetData(List<GetItemData> rewardList, System.Action callback)
    {
        this.txtTitle.SetLabel(AppTextData.GetText("Apartment", 3101));

        this.closeAction = callback;

        // パラメータ系アイテムは除外
        for (int i = 0; i < rewardList.Count; i++)
        {
            var mstData = Cache.mst.GetItemData(rewardList[i].itemId);
            // Entries whose item id has no master data are dropped along with parameter items.
            if (null != mstData && !mstData.isItemTypeParameter)
            {
                dispList.Add(rewardList[i]);
                continue;
            }
        }
    }

    protected void MakeItemViewList<T>(List<T> list) where T : class
    {
        if (itemDataViewList != null)
        {
            var prefabPath = "Prefabs/Modal/Apartment/OutingResultItemView";
            itemDataViewList.InitData(list, prefabPath, InitItemDataView);
        }
    }

    /// <summary>
    /// 獲得アイテムデータビュー初期化処理.
    /// </summary>
    protected void InitItemDataView(PrefabBehaviour prefabComponent, System.Object data)
    {
        // Each row prefab is used as a SideStoryResultItemView and filled with the item id and
        // count.
        var view = prefabComponent as SideStoryResultItemView;

        var item = data as GetItemData;
        view.SetData(item.itemId, item.getCount);
        view.ViewWillApper();
    }

    public override void OnCancelButton()
    {
        // The modal hides first, then the close callback runs.
        this.HideModal();

        if (null != this.closeAction)
        {
            this.closeAction();
        }
    }
}

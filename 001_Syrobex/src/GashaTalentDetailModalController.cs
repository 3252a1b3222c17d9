/*
 * Pages through the detail views of one or more gasha cards. SetData supplies the card ids before
 * the modal appears, and ViewActionWillApper loads one GashaTalentDetailDataView per id. As the
 * centred child changes, the pager follows and the SD character moves to the newly centred view,
 * so at most one SD is alive. Cancelling hides the modal and passes endAction to HideModal.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class GashaTalentDetailModalController : ModalController {
    [SerializeField]
    private Transform   trRoot;
    [SerializeField]
    private Pager pager;
    [SerializeField]
    private CenterOnChild centerDataView;

    private List<int> pickupIds;
    private List<GashaTalentDetailDataView> gashaTalentDetailDataViewList;
    private GashaTalentDetailDataView targetDataView;
    private int selectIndex;

    private System.Action endAction;

    /// <summary>
    /// 引数ありのセットアップ
    /// </summary>
    /// <param name="pickupIds">PickupIds.</param>
    /// <param name="_endAction">End action.</param>

    public void SetData(List<int> pickupIds, System.Action _endAction = null) {
        this.pickupIds = pickupIds;
        endAction = _endAction;
    }

    /// <summary>
    /// 単体IDのセットアップ
    /// </summary>
    /// <param name="id">Identifier.</param>
    /// <param name="_endAction">End action.</param>
    public void SetData(int id, System.Action _endAction = null) {
        // Wraps a single id in a list, so the rest of the modal only deals with lists.
        pickupIds = new List<int>();
        pickupIds.Add(id);
        endAction = _endAction;
    }

    protected override void ViewActionWillApper() {

        gashaTalentDetailDataViewList = new List<GashaTalentDetailDataView>();
        foreach (int itemId in pickupIds) {
            PrefabBehaviour.Load<GashaTalentDetailDataView>("Prefabs/Modal/Gasha/GashaTalentDetailDataView", trRoot, delegate (GashaTalentDetailDataView dataView) {
                dataView.InitView(itemId);
                dataView.ViewWillApper();
                gashaTalentDetailDataViewList.Add(dataView);
            });
        }

        centerDataView.centerChangedAction = CenterChangedAction;

        //ページャー設定
        if (null != pager) { pager.Init(pickupIds.Count); }

        // Reset to -1 so that CreateSDChara(0) passes its change check and builds the first card's
        // SD character.
        selectIndex = -1;
        CreateSDChara(0);
        base.ViewActionWillApper();
    }

    /// <summary>
    /// SDキャラ生成
    /// </summary>
    /// <param name="index"></param>
    private void CreateSDChara(int index) {
        // The same index does nothing; otherwise the old view's SD is deleted before the new one
        // is created. The index must already exist in gashaTalentDetailDataViewList, which is
        // filled inside the load callbacks.
        if (selectIndex != index) {
            selectIndex = index;
            if (targetDataView != null) {
                targetDataView.DeleteSDChara();
            }
            targetDataView = gashaTalentDetailDataViewList[index];
            targetDataView.CreateSDChara();
        }
    }

    // スベったらタップされたとき
    private void CenterChangedAction(GameObject obj) {
        int index = centerDataView.centerIdx;

        //ページャーの場所指定アクション
        if (null != pager) { pager.index = index; }

        // The pager index and the SD follow centerIdx; re-centring on the same card keeps its
        // current SD.
        CreateSDChara(index);
    }
    
    public override void OnCancelButton() {
        base.HideModal(endAction);
    }
}

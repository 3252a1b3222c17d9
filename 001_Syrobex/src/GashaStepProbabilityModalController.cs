/*
 * Extends the gasha probability modal with one tab per step of a step-up gasha.
 * ViewActionWillApper builds a tab info for each step, marks the current step as selected and
 * loads a tab view for each one. A tab click moves the selection. lastSelectIndex then drives the
 * notice text, the rate list and the visibility of the normal/special buttons through the
 * overridden hooks.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GashaStepProbabilityModalController : GashaProbabilityModalController {
    private const string STEP_TAB_ITEM_VIEW				        = "Prefabs/Modal/Gasha/GashaStepTabItemView";

    [SerializeField]
    private RectTransform tabContent;
    [SerializeField]
    private GameObject buttonRoot;
    
    private List<GashaStepTabItemView> tabButtonList;
    private int lastSelectIndex;


	void Start(){
    }

	void Update () {
	}

    protected override void ViewActionWillApper() {
        // Expects gashaStepUpStep to have an entry for this gashaId; its count sets how many tabs
        // are built.
        int stepCount = Cache.mst.gashaStepUpStep[gashaData.gashaId].Count;
        tabButtonList = new List<GashaStepTabItemView>(stepCount);
        
        for (int i = 0; i < stepCount; i++) {
            GashaData.DrawingInfo drawInfo = gashaData.GetDrawingInfo(i);

            GashaStepTabItemInfo btnInfo = new GashaStepTabItemInfo();
            btnInfo.stepNo       = drawInfo.stepNo;
            btnInfo.clickAction  = OnClickTabButton;
            btnInfo.seledted     = false;
            btnInfo.tabText      = "Step" + drawInfo.stepNo;
            
            // stepNum is 1-based, so stepNum 2 selects the tab at index 1 and makes it the
            // starting lastSelectIndex.
            if (gashaData.stepNum - 1 == i) {
                btnInfo.seledted = true;
                lastSelectIndex = i;
            }
            
            //	左
            if (i == 0) {
                // For stepCount 3 the tabs are LEFT, CENTER, RIGHT; a single step gets LEFT
                // because the first test wins.
                btnInfo.tabState = GashaStepTabState.TAB_LEFT;
            }
            //	右
            else if (i == stepCount-1) {
                btnInfo.tabState = GashaStepTabState.TAB_RIGHT;
            }
            //	中央
            else {
                btnInfo.tabState = GashaStepTabState.TAB_CENTER;
            }

            // タブボタンの生成
            PrefabBehaviour.Load<GashaStepTabItemView>(STEP_TAB_ITEM_VIEW, tabContent , delegate (GashaStepTabItemView btnObj) {
                btnObj.InitializeTabButton(btnInfo);
                btnObj.ViewWillApper();
                // Views are added to tabButtonList in callback order, which is why
                // OnClickTabButton finds the selected view by step number rather than by position.
                tabButtonList.Add(btnObj);
            });
        }

        base.ViewActionWillApper();
        CheckButtonActive();
    }

    /// <summary>
    /// タブボタンが押された時
    /// </summary>
    /// <param name="arg"></param>
    private void OnClickTabButton(object arg) {
        GashaStepTabItemInfo btnInfo = arg as GashaStepTabItemInfo;
        // Turns off the old tab first; if no view matches the clicked step, the same index is
        // turned back on below.
        tabButtonList[lastSelectIndex].SetButtonState(false);

        int stepNum = btnInfo.stepNo;
        for (int i = 0, length = tabButtonList.Count; i < length; i++) {
            if (tabButtonList[i].CompareStepNo(stepNum)) {
                lastSelectIndex = i;
                break;
            }
        }

        tabButtonList[lastSelectIndex].SetButtonState(true);
        
        CreateNoticeText();
        
        OnNormalList();
        CheckButtonActive();
    }
    
    protected override void CreateNoticeText() {
        noticeText.SetNoticeText(lastSelectIndex, gashaData);
    }

    protected override void OnNormalList() {
        GashaData.DrawingInfo di = gashaData.GetDrawingInfo(lastSelectIndex);
        CreateList(di.nRarityTable, di.nCardTable);
    }

    protected override void OnSpecialList() {
        GashaData.DrawingInfo di = gashaData.GetDrawingInfo(lastSelectIndex);
        CreateList(di.sRarityTable, di.sCardTable);
    }
    
    private void CheckButtonActive() {
        GashaData.DrawingInfo drawInfo = gashaData.GetDrawingInfo(lastSelectIndex);
        // Both list buttons and their root are shown only when the selected step has a special
        // rarity table.
        btnNormalList .SafeActive(drawInfo.sRarityTable != null);
        btnSpecialList.SafeActive(drawInfo.sRarityTable != null);

        buttonRoot.SetActive(drawInfo.sRarityTable != null);
    }
}

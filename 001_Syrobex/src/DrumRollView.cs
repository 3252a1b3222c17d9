/*
 * A scrolling picker whose entries are DrumRollDataView prefabs under a CenterOnChild list.
 * InitView clears old entries and loads one entry per string, marking the entry that matches the
 * initial value. Update first centres on that entry once the list is still. After that it watches
 * the centred object and, when it changes, recolours the entries, stores the new value and invokes
 * the callback. Tapping an entry only starts centring on it; the selection itself is picked up
 * later by Update.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class DrumRollView : PrefabBehaviour
{
    #region property
    public string selectedStr = string.Empty;
    /// <summary>
    /// While true, Update tries the initial centring before it starts reporting centre changes.
    /// </summary>
    public bool isFirst = true;
    #endregion

    #region member variable
    [SerializeField, DisplayName("listのContent")]
    private Transform drumListContent;
    [SerializeField,DisplayName("中央揃い")]
    CenterOnChild centerOn;
    private DrumRollDataView selectedView;
    private Action<string> centerChangedCallBack;
    private List<DrumRollDataView> viewList = new List<DrumRollDataView>();
    private GameObject preCenter;
    /// <summary>
    /// Number of entries InitView asked for, so Update can stop waiting for the initial entry once
    /// all have loaded.
    /// </summary>
    private int expectedViewCount = 0;
    #endregion
    #region function
    protected override void ViewActionWillApper()
    {
        isFirst = false;
        // isFirst is cleared now and set again one frame later, so the initial centring starts a
        // frame after the view appears.
        CallbackWaitForFrame(() => { isFirst = true; }, 1);
        base.ViewActionWillApper();
    }
    public void InitView(List<string> listData, string firstStr, Action<string> cb = null)
    {
        selectedStr = firstStr;
        centerChangedCallBack = cb;
        selectedView = null;
        if (null != viewList)
        {
            foreach (var valu in viewList)
            {
                if (null != valu)
                {
                    // Entries from a previous call are destroyed immediately and the list emptied
                    // before the new ones load.
                    DestroyImmediate(valu.gameObject);
                }

            }
            viewList.Clear();
        }
        expectedViewCount = listData.Count;

        InitViewList(listData, "Prefabs/Common/Parts/DrumRollDataView", drumListContent, InitDateNumView);
    }
    /// <summary>
    /// listData  1-nの数値で回すために開発している
    /// </summary>
    /// <param name="NumMax"></param>
    /// <param name="focusNum"></param>
    /// <param name="cb"></param>
    public void InitViewFrom1ToN(int NumMax, string focusNum, Action<string> cb = null)
    {
        List<string> tempDateList = new List<string>();
        // E.g. NumMax 3 gives "1", "2", "3"; zero or less gives an empty list.
        for (int i = 1; i <= NumMax; i++)
        {
            tempDateList.Add(i.ToString());
        }
        InitView(tempDateList, focusNum, cb);
    }
    private void InitDateNumView(PrefabBehaviour preb, object data)
    {
        var p_view = preb as DrumRollDataView;
        viewList.Add(p_view);
        var tempString = data.ToString();
        p_view.InitView(tempString, OnDataViewTapped);
        // Selection is by string equality, so the initial value must match an entry's text
        // exactly.
        if (selectedStr == tempString)
        {
            selectedView = p_view;

            centerOn.centeredObject = selectedView.gameObject;

        }
        p_view.ViewWillApper(null);
    }


    private void OnDataViewTapped(DrumRollDataView view)
    {
        if (null != centerOn)
        {
            // Only starts the move; CenterOnChanged runs from Update when the centred object
            // changes.
            centerOn.CenterOn(view.transform, true);
        }
    }

    private void CenterOnChanged(GameObject centerObj)
    {
       // The centred object is searched for a DrumRollDataView; if none is found, nothing changes.
       var tempDataView = UtilComponent.FindInChild<DrumRollDataView>(centerObj.transform);
        if (null != tempDataView)
        {
            if (selectedView != null)
            {
                selectedView.status = false;
            }
            selectedView = tempDataView;
            selectedView.status = true;
            selectedStr = tempDataView.txtOfView;
            AppDebug.Log("CenterOnChanged!!! " + selectedStr, "Develop");

            if (centerChangedCallBack != null)
            {
                centerChangedCallBack(tempDataView.txtOfView);
            }
        }
    }

    void Update()
    {
        if (centerOn != null && !centerOn.isMoving)
        {
            if (isFirst)
            {
                if (selectedView != null)
                {
                    Transform center = selectedView.transform;
                    if (center != null)
                    {
                        AppDebug.Log("first center on num :" + selectedView.txtOfView +" position"+ center.localPosition, "Develop");
                        centerOn.CenterOn(center, true);
                        isFirst = false;

                    }
                }
                else if (viewList.Count >= expectedViewCount)
                {
                    // No entry matched the initial value and every expected entry has loaded, so
                    // the initial centring is given up.
                    isFirst = false;
                }
            }
            else if (preCenter != centerOn.centeredObject)
            {
                // Runs only when centring has stopped and the centred object differs from the last
                // one seen, so each settled change is reported once.
                AppDebug.Log("Center on!!!", "Develop");
                CenterOnChanged(centerOn.centeredObject);
                preCenter = centerOn.centeredObject;
            }
        }
    }


    private void InitViewList<T>(List<T> dataList, string prebName, Transform parent, Action<PrefabBehaviour, object> callBack = null)
    {
        foreach (T data in dataList)
        {
            // One load per item. The item is captured by each callback, so InitDateNumView gets
            // the matching value.
            Load<PrefabBehaviour>(prebName, parent,
                (PrefabBehaviour view) =>
                {
                    if (null != callBack)
                    {
                        callBack(view, data);
                    }
                }, Cache.CACHE_TYPE.PANEL, null);
        }
    }
    #endregion



}

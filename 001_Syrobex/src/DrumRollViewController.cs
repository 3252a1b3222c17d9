/*
 * Shows a list of strings as a drum-roll picker whose centered entry is the selection. InitView
 * tears down previous rows and loads one row prefab per string. Each loaded row is registered in
 * viewList. If its text matches the requested first value, it also becomes selectedView and the
 * centering target. Update waits until the centering component stops moving. On its first pass it
 * centers the selected row; afterwards it watches the centered object, and when that changes
 * CenterOnChanged moves the selected status, updates selectedStr and runs the caller's callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class DrumRollViewController : PrefabBehaviour
{
    /// <summary> listのContent  </summary>
    [SerializeField, DisplayName("listのContent")]
    Transform drumListContent;

    /// <summary> 中央揃い </summary>
    [SerializeField, DisplayName("中央揃い")]
    CenterOnChild centerOn;

    /// <summary> 選択物 </summary>
    DrumRollDataView selectedView = null;

    /// <summary> 中央に行ったら呼ばれるコールバック </summary>
    Action<string> centerChangedCallBack;

    /// <summary>
    /// Rows created by the current InitView, in the order their load callbacks ran; its count is
    /// compared with expectedViewCount to tell when loading is done.
    /// </summary>
    List<DrumRollDataView> viewList = new List<DrumRollDataView>();

    /// <summary> 選択テキスト </summary>
    public string selectedStr = string.Empty;

    /// <summary> １フレーム目 </summary>
    public bool isFirst = true;

    /// <summary> 読み込む行数 </summary>
    int expectedViewCount = 0;

    /// <summary> 直前のセンター対象 </summary>
    GameObject preCenter;

    /// <summary>
    /// Clears isFirst and sets it again one frame later, so Update's first-centering branch does
    /// not run until a frame after the view appears.
    /// </summary>
    protected override void ViewActionWillApper()
    {
        isFirst = false;
        CallbackWaitForFrame(() =>
        {
            isFirst = true;
        }, 1);
        base.ViewActionWillApper();
    }

    /// <summary> 初期化 </summary>
    /// <param name="listData">表示リスト</param>
    /// <param name="firstStr">最初に表示される</param>
    ///<param name="cb">中央に来たら呼ばれるコールバック</param>
    public void InitView(List<string> listData, string firstStr, Action<string> cb = null)
    {
        selectedStr = firstStr;
        centerChangedCallBack = cb;
        this.selectedView = null;
        // Existing rows are destroyed immediately and forgotten before new ones load, so rows from
        // an earlier call never mix with the new list; null entries are skipped.
        foreach (DrumRollDataView dview in viewList)
        {
            if (null != dview)
            {
                GameObject.DestroyImmediate(dview.gameObject);
            }
        }
        viewList.Clear();
        // Kept so Update can tell when every row has arrived: with 12 strings, first-centering
        // ends once 12 rows are registered, even if none matched firstStr.
        expectedViewCount = listData.Count;

        InitViewList(listData, "Prefabs/Common/Parts/DrumRollDataView", drumListContent, InitDateNumView);
    }

    /// <summary> 1～の数字を作る </summary>
    /// <param name="NumMax">最大数字</param>
    /// <param name="focusNum">最終状態の数字</param>
    /// <param name="cb">中央に来たら呼ばれるコールバック</param>
    public void InitViewFrom1ToN(int NumMax, string focusNum, Action<string> cb = null)
    {
        List<string> numList = new List<string>();
        // Builds the texts 1 to NumMax inclusive, e.g. NumMax 3 gives "1","2","3"; zero or a
        // negative NumMax gives an empty list.
        for (int i = 1; i <= NumMax; i++)
        {
            numList.Add(i.ToString());
        }
        InitView(numList, focusNum, cb);
    }

    void InitDateNumView(PrefabBehaviour preb, object data)
    {

        DrumRollDataView dview = (preb as DrumRollDataView);
        viewList.Add(dview);
        string _txtView = data.ToString();
        dview.InitView(_txtView, OnDataViewTapped);
        // Only the row whose text equals the requested first value becomes the selection; with
        // duplicate texts the last one loaded wins.
        if (this.selectedStr == _txtView)
        {
            this.selectedView = dview;
            centerOn.centeredObject = selectedView.gameObject;
        }
        dview.ViewWillApper();
    }

    /// <summary>タップ時に中央にこさせる </summary>
    /// <param name="view">タップされたビュー</param>
    void OnDataViewTapped(DrumRollDataView view)
    {
        if (null != centerOn)
        {
            centerOn.CenterOn(view.transform);
        }
    }

    /// <summary>中央に移った際の処理 </summary>
    /// <param name="centerObj">中央に移ったオブジェクト</param>
    void CenterOnChanged(GameObject centerObj)
    {
        // The row component is searched for under the centered object, so centering an object
        // without one leaves the selection and callback untouched.
        DrumRollDataView view = UtilComponent.FindInChild<DrumRollDataView>(centerObj.transform);
        if (null != view)
        {
            // The previous row's status is turned off before the new one's is turned on, so at
            // most one row carries the selected status.
            if (null != selectedView)
            {
                selectedView.status = false;
            }
            selectedView = view;
            selectedView.status = true;
            selectedStr = view.txtOfView;
            AppDebug.Log("CenterOnChanged!!! " + selectedStr, "Develop");
            if (null != centerChangedCallBack)
            {
                centerChangedCallBack(view.txtOfView);
            }
        }
    }

    /// <summary>
    ///  1フレーム目に中央に来させる
    ///  centerOnChildが動いているか知る必要があってForcusedとは別に作りました
    /// </summary>
    void Update()
    {
        if (centerOn != null &&
            !centerOn.isMoving)
        {
            // Centering is attempted only while the centering component is idle; if firstStr
            // matched no row, the flag is dropped only after all expected rows have loaded.
            if (isFirst)
            {
                if (selectedView != null)
                {
                    var _t = selectedView.transform;
                    if (_t != null)
                    {
                        AppDebug.Log("first center on num :" + selectedView.txtOfView + " position" + _t.localPosition, "Develop");
                        centerOn.CenterOn(_t);
                        isFirst = false;
                    }
                }
                else if (viewList.Count >= expectedViewCount)
                {
                    isFirst = false;
                }
            }
            else
            {

                // Comparing against the last handled object makes CenterOnChanged run once per
                // change rather than every frame; the first check fires for the initial centered
                // object because preCenter starts null.
                if (preCenter != centerOn.centeredObject)
                {
                    AppDebug.Log("Center on!!!", "Develop");
                    CenterOnChanged(centerOn.centeredObject);
                    preCenter = centerOn.centeredObject;
                }
            }
        }
    }

    void InitViewList<T>
        (List<T> dataList, string prebName, Transform parent, Action<PrefabBehaviour, object> callBack = null)
    {
        // Issues one prefab load per entry; each callback captures its own data item, so every row
        // receives its own entry whatever order the loads finish in.
        foreach (T data in dataList)
        {
            Load<PrefabBehaviour>(prebName, parent, (view) =>
            {
                if (null != callBack)
                {
                    callBack(view, data);
                }
            });
        }
    }
}

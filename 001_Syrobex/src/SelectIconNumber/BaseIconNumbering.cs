/*
 * Tracks which icon views are selected, in the order they were chosen, and numbers them 1, 2, 3 by
 * that order. SelectData carries each icon's flag, number, payload and whether it may be picked.
 * NumberChecker keeps the ordered list of SelectIconView objects, writes those fields and asks
 * each view to redraw. When the list is full, it either evicts the oldest pick or calls the
 * add-failed callback, depending on isRemoveOldItem.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace SelectIconNumber
{
    public class SelectData
    {
        public bool isSelect;
        public int setNo;
        public object myData;
        public bool selectable = true;
        public SelectData(object data)
        {
            selectable = true;
            isSelect = false;
            setNo = 0;
            myData = data;
        }
    }

    [Serializable]
    public class NumberChecker
    {
        public bool isRemoveOldItem;//追加時、超えたら古い要素を削除するか
        public int maxNum = 10;
        private List<SelectIconView> selectViewList = new List<SelectIconView>();
        private Action addFailed;
        public void SetAddFailedAction(Action action)
        {
            addFailed = action;
        }
        public void ResetSelectInfo()
        {
            foreach (var data in selectViewList)
            {
                data.mSelectData.isSelect = false;
                data.mSelectData.setNo = 0;
                data.UpdateIconState();
            }
            selectViewList.Clear();
        }
        public void SelectIcon(SelectIconView view)
        {
            // Toggles on the data flag. A view flagged as selected but not held in this list is
            // left unchanged by RemoveData.
            if (view.mSelectData.isSelect)
            {
                RemoveData(view);
            }
            else
            {
                AddData(view);
            }
        }

        public void AddData(SelectIconView view)
        {
            if (view.mSelectData.selectable)
            {
                // Views already in the list are ignored, so the same view is never added twice.
                if (selectViewList.Contains(view) == false)
                {
                    if (isRemoveOldItem)
                    {
                        //上限越えたら古い方から順に外していく
                        while (selectViewList.Count >= maxNum)
                        {
                            // With maxNum 0 the list is already empty here, so the loop stops and
                            // the add below fails.
                            if (selectViewList.Count == 0)
                            {
                                break;
                            }
                            // Evicts the oldest pick, and RemoveData renumbers the rest. For
                            // example, with maxNum 3 and A, B, C selected, adding D drops A, makes
                            // B 1 and C 2, and gives D 3.
                            RemoveData(selectViewList[0]);
                        }
                    }

                    if (selectViewList.Count < maxNum)
                    {
                        view.mSelectData.isSelect = true;
                        // Numbers are 1-based and equal the position in the list after the add.
                        view.mSelectData.setNo = selectViewList.Count + 1;                  //連番は番号　
                        selectViewList.Add(view);
                        view.UpdateIconState();
                    }
                    else
                    {
                        if (addFailed != null)
                        {
                            addFailed();
                        }
                    }
                }
            }
        }

        public void RemoveData(SelectIconView view)
        {
            if (selectViewList.Contains(view))
            {
                view.mSelectData.isSelect = false;
                view.mSelectData.setNo = 0;
                view.UpdateIconState();
                selectViewList.Remove(view);

                //連番を更新する
                for (int i = 0; i < selectViewList.Count; ++i)
                {
                    // After a removal, the numbers close up to follow list order, so removing the
                    // first of three makes the others 1 and 2.
                    selectViewList[i].mSelectData.setNo = i + 1;                         //連番は番号　
                    selectViewList[i].UpdateIconState();
                }

            }
        }

        public List<object> GetSelectDataList()
        {
            //IDのリストをもらう
            List<object> resultList = new List<object>();
            foreach (var content in selectViewList)
            {
                // Payloads come back in selection order, not in icon order.
                resultList.Add(content.mSelectData.myData);
            }
            return resultList;
        }
    }
}

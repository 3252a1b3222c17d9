/*
 * Lays out one page of still cells. Every prebuilt cell is hidden, then the first cells are filled
 * in order from the data list, one per entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StillListViewController : PrefabBehaviour {
    // スチルデータ配列
    [SerializeField, DisplayName("スチルデータリスト")] private List<StillImageDataViewController> stillList;

    /// <summary>
    /// スチルデータセット
    /// </summary>
    public void InitDataView(List<StillDisplayData> stillDataList, Action<StillImageDataViewController> StillExpansionSettingCallBack) {

        int count = 0;

        //すべてのスチルの見た目を参照できない状態に
        stillList.ForEach(_stillImageDataViewController => _stillImageDataViewController.gameObject.SetActive(false));

        //スチルの見た目一覧のうち、ユーザーデータで取れる分だけ処理
        stillDataList.ForEach(_stillDisplayData => {
            // Entry n goes to cell n, so the data list must not be longer than stillList, or the
            // index runs past its end.
            stillList[count].InitDataView(_stillDisplayData, StillExpansionSettingCallBack);
            stillList[count].ViewWillApper();
            ++count;
        });
    }

}

/*
 * Present box popup for the Apartment scene. Receiving one present or all presents calls the API
 * and shows a toast of the rewards. It then passes the received presents to UpdateView and, if
 * that succeeds, runs the most recent back-navigation action. Disabling the popup reloads present
 * information through PostBoxManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PresentsBoxPopup : SpPopup {
    public override AppScene appScene { get { return AppScene.Apartment; } }

    protected override void Awake() {
        base.Awake();
    }

    /// <summary>
    /// The reload runs each time the popup is disabled, so present data reflects whatever was
    /// received here.
    /// </summary>
    protected override void OnDisable() {
        //ユーザプレゼント情報を取得し直す
        PostBoxManager.Instance.LoadPresent();
        base.OnDisable();
    }

    /// <summary>
    /// 個別プレゼント受け取り
    /// </summary>
    /// <param name="presentData"></param>
    public void OnUpdatePresentData(PresentApiData presentData) {
        //データがない場合は終了
        if(presentData == null) {
            return;
        }
        //プレゼントのアクセスキーからプレゼント情報を取得する
        Action<bool, UserPresentItem[]> callback = (bool _isSuccess, UserPresentItem[] retItems) => {
            // On failure, no toast is shown and the view is not updated.
            if(false == _isSuccess) {
                return;
            }
            ToastManager.OnToast(UtilRewardData.GetMessage(retItems));
            UpdateView(new PresentApiData[] { presentData }, (bool _isSuccess2) => {
                if(false == _isSuccess2) {
                    return;
                }
                // The last entry in BackNavigationList is invoked. With an empty list, nothing
                // more happens.
                if(ControllerBase.BackNavigationList.Count > 0) {
                    ControllerBase.BackNavigationList[ControllerBase.BackNavigationList.Count - 1]();
                }
            });
        };
        // The present's access key identifies which present to receive.
        ApiClient.GetInstance().GetPresentRecive(presentData.accessKey, callback);
    }
    
    /// <summary>
    /// プレゼント全部受け取り
    /// </summary>
    public void OnUpdateAllPresentData() {
        Action<bool, UserPresentItem[]> callback = (bool _isSuccess, UserPresentItem[] retItems) => {
            if(false == _isSuccess) {
                return;
            }
            List<PresentApiData> list = new List<PresentApiData>();
            // The list for UpdateView is read from cached present data when the response arrives,
            // and SCRATCH items are skipped.
            for(int i = 0; i < Cache.user.present.data.Length; i++) {
                if(Cache.user.present.data[i].itemType == ITEM_TYPE.SCRATCH) {
                    continue;
                }
                list.Add(Cache.user.present.data[i]);
            }

            ToastManager.OnToast(UtilRewardData.GetMessage(retItems));
            UpdateView(list.ToArray(), (bool _isSuccess2) => {
                if(false == _isSuccess2) {
                    return;
                }
                if(ControllerBase.BackNavigationList.Count > 0) {
                    ControllerBase.BackNavigationList[ControllerBase.BackNavigationList.Count - 1]();
                }
            });
        };
        ApiClient.GetInstance().GetPresentReciveAll(callback);
    }

}

/*
 * Shows one event story entry in one of three states: unlocked, unlockable with the points held,
 * or still needing points. InitDataView looks up the story in master data and computes the
 * remaining points from the event point reward list and the user's current event points. It then
 * shows one state group and stores the state flags. RequestStartDrama reads those flags on tap to
 * open the story, switch to the reward page or open a shortage dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class EventDramaDataViewController : PrefabBehaviour
{
    /// <summary> 解放ポイントテキスト </summary>
    [SerializeField, DisplayName("解放前○話解放")]
    Text txtStoryNeedPt;

    /// <summary> 解放可能ポイントテキスト </summary>
    [SerializeField, DisplayName("○話解放可能!")]
    Text txtStoryNotReleace;

    /// <summary> 解放状態テキスト </summary>    
    [SerializeField, DisplayName("解放後○話解放")]
    Text txtStoryReleace;

    [Header("残りポイント")]
    /// <summary> 残りポイントグループ全体 </summary>
    [SerializeField, DisplayName("残りポイントグループ")]
    GameObject gmoRemainingPt;

    /// <summary> 残りポイント </summary>
    [SerializeField, DisplayName("残りPt")]
    Text txtRemainingPt;

    /// <summary> 解放前グループ </summary>
    [SerializeField, DisplayName("解放前")]
    GameObject gmoNeedPtGroup;

    /// <summary> 解放可能グループ </summary>
    [SerializeField, DisplayName("解放可能")]
    GameObject gmoNotReleaceGroup;

    /// <summary> 解放後グループ </summary>
    [SerializeField, DisplayName("解放後")]
    GameObject gmoReleaceGroup;

    /// <summary> ビューボタン </summary>
    [SerializeField, DisplayName("ビューボタン")]
    ButtonComponent btnView;

    [SerializeField, DisplayName("new badge")]
    GameObject newBadge;

    int storyId;

    bool isReleace;

    Action<int> ViewAction;

    Action RewardAction;

    bool isNotReleace;

    public void InitDataView( MstEventRewardDetail mstEventStoryRewrd, Action<int> ViewButtonAction, Action RewrdPageChange,bool isReleace,bool isRemainingDisp=true)
    {
        MstMainStoryData mstEventMainData = Cache.mst.MainStoryData[mstEventStoryRewrd.targetId];
        // Keeps this initial value when no reward entry in the current event has the same
        // rewardDetailId, which sends an unreleased story down the still-needs-points branch.
        int txtEventStoryPt = 9999999;
        foreach (var v in Cache.mst.GetEventPtRewardList(Cache.user.eventData.eventId))
        {
            if( v.rewardDetailId == mstEventStoryRewrd.rewardDetailId )
            {
                // Remaining points are the required points minus the user's points; e.g. 500
                // required with 320 held gives 180, while 600 held gives -100 and counts as
                // unlockable.
                txtEventStoryPt = v.eventPt - Cache.user.eventData.eventPt;
                break;
            }
        }

        this.storyId = mstEventMainData.mainStoryId;
        this.isNotReleace = false;
        //最初に非表示にしておく
        GameObjectExtension.SafeActive(this.gmoNeedPtGroup, false);
        GameObjectExtension.SafeActive(this.gmoNotReleaceGroup, false);
        GameObjectExtension.SafeActive(this.gmoReleaceGroup, false);
        GameObjectExtension.SafeActive(this.newBadge, false);
        if (isReleace)
        {
            txtStoryReleace.SetLabel(mstEventMainData.orderNo + "話解放!!");
            GameObjectExtension.SafeActive(this.gmoReleaceGroup, true);
            this.isReleace = true;
            // The new badge appears only for unlocked stories not yet marked as read.
            if (AppKvsManager.user.CheckDrameReaded(this.storyId) == false)
            {
                GameObjectExtension.SafeActive(this.newBadge, true);
            }
        }
        else
        {
            // 残りポイント取得準拠
            if (isRemainingDisp)
            {
                // With remaining display on, a positive remainder is shown as text, e.g. 180
                // becomes "残り180Pt".
                if (0 >= txtEventStoryPt)
                {
                    isNotReleace = true;
                    txtStoryNotReleace.SetLabel(mstEventMainData.orderNo + "話解放可能!");
                    GameObjectExtension.SafeActive(this.gmoNotReleaceGroup, true);
                }
                else
                {
                    GameObjectExtension.SafeActive(this.gmoNeedPtGroup, true);
                    txtStoryNeedPt.SetLabel(mstEventMainData.orderNo + "話解放まで");
                    txtRemainingPt.SetLabel(string.Format("残り{0}Pt", txtEventStoryPt));
                }
            }
            // ポイント取得準拠
            else
            {
                // With remaining display off, the same unlockable test applies, but the remainder
                // is shown as "---".
                if (0 >= txtEventStoryPt)
                {
                    isNotReleace = true;
                    txtStoryNotReleace.SetLabel(mstEventMainData.orderNo + "話解放可能!");
                    GameObjectExtension.SafeActive(this.gmoNotReleaceGroup, true);
                }
                else
                {
                    GameObjectExtension.SafeActive(this.gmoNeedPtGroup, true);
                    txtStoryNeedPt.SetLabel(mstEventMainData.orderNo + "話解放まで");
                    txtRemainingPt.SetLabel("---");
                }
            }

            this.isReleace = false;
        }

        btnView.BtnInit(RequestStartDrama);
        this.ViewAction = ViewButtonAction;
        this.RewardAction = RewrdPageChange;
    }


    /// <summary>
    /// Unlocked stories pass their main story id to the view callback and unlockable ones run the
    /// reward page callback. Otherwise a yes/no style dialog with a close button reports the point
    /// shortage.
    /// </summary>
    void RequestStartDrama()
    {
        if (isReleace)
        {
            ViewAction(this.storyId);
        }else if (isNotReleace)
        {
            RewardAction();
        }
        else
        {
            ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Common/ButtonStandardModal"), true, (modal) => {
                    var ctrl = modal as ButtonStandardModalController;
                    if (null != ctrl)
                    {
                        var data = TreeData.Map;
                        data["button_type"] = AppDefine.BTN_TYPE_STANDARD.YES_NO;        // タイプ
                        ctrl.DisplaySetting(data); // 各種データを設定
                        ctrl.title = ("イベントPt不足");   // タイトルを設定
                        ctrl.message = "Event".GetText(1002);
                        ctrl.SetCancelButton(new BtnOption("閉じる", 2, () =>ctrl.HideModal()));
                    }
                }
            );
        }
    }
}

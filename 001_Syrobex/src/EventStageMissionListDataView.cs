/*
 * Shows one row of an event growth mission list. SetData takes a user mission record and reads its
 * master mission. It sums the reward count for one reward item and hands item and count to the
 * base list view through InitDataView. ViewUpdate then fills the texts and switches the background
 * sprite and the completed or uncompleted objects by the cleared flag. An optional Animator
 * receives the cleared states, and DispClearEffect fires its effect trigger.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class EventStageMissionListDataView : RewardListBaseDataView {

    [Header("ミッション")]
    [SerializeField, DisplayName("名称")]
    private Text nameText;
    [SerializeField, DisplayName("種類")]
    private Text typeText;
    [SerializeField, DisplayName("左の値")]
    private Text leftValueText;
    [SerializeField, DisplayName("右の値")]
    private Text rigthValueText;
    [SerializeField, DisplayName("達成時リスト画像")]
    private Sprite completeListSprite;
    [SerializeField, DisplayName("未達成時リスト画像")]
    private Sprite normalListSprite;
    [SerializeField, DisplayName("達成時表示物")]
    private GameObject gmoCompleteItem;
    [SerializeField, DisplayName("未達成時表示物")]
    private GameObject gmoNormalItem;

    [SerializeField, DisplayName("達成演出Animator")]
    private Animator effectAnimator;

    public UserEventGrowthMissionData myData { get; private set; }

    private MstEventGrowthMissionData missionData;

    /// <summary>
    /// A null data leaves the previous row contents untouched.
    /// </summary>
    public void SetData(UserEventGrowthMissionData data) {
        if (data == null) {
            return;
        }
        myData = data;

        // missionData and myData are set together here, so the myData null check in ViewUpdate
        // also guards the reads of missionData.
        missionData = myData.missionData;

        List<MstEventGrowthMissionRewardData> rewardList = missionData.rewardList;
        int num = 0;
        // The first reward with item data decides which item is shown. Later entries with a different item id are
        // left out of the total. Example: rewards A×2, B×5, A×3 show A×5.
        MstItemData mstItemData = null;
        foreach (MstEventGrowthMissionRewardData masterRewardData in rewardList) {
            MstItemData mstItemData2 = masterRewardData.GetRewardData();
            // A reward whose GetRewardData returns null does not claim the item, so the next
            // reward that has item data claims it instead.
            if (mstItemData == null) {
                mstItemData = mstItemData2;
            }
            if (mstItemData2 != null && mstItemData.itemId == mstItemData2.itemId) {
                num += masterRewardData.num;
            }
        }
        // If no reward has item data, InitDataView receives a null item and a count of 0.
        InitDataView(mstItemData, num, true);

        // ViewUpdate runs right away so the row shows the new record without a separate call.
        ViewUpdate();
    }

    public override void ViewUpdate() {
        if (myData == null) {
            return;
        }

        nameText.SetLabel(missionData.text);
        typeText.SetLabel(missionData.recordTypeText);
        // The left value comes from the user record and the right value from the master mission.
        leftValueText.SetLabel(myData.missionValue);
        rigthValueText.SetLabel(missionData.missionValue);

        //背景
        if (myData.isCleared) {
            listImage.SetImage(completeListSprite);
        } else {
            listImage.SetImage(normalListSprite);
        }
        gmoCompleteItem.SafeActive(myData.isCleared);
        gmoNormalItem.SafeActive(!myData.isCleared);

        // Without an Animator, the row still switches its sprite and objects but sets no animator
        // state.
        if (null != effectAnimator) {
            // Both bools are sent again on every ViewUpdate, so the animator follows the latest
            // record.
            effectAnimator.SetBool("cleared", myData.isCleared);
            effectAnimator.SetBool("cleared_before", myData.isClearedBefore);
        }
    }

    public void DispClearEffect() {
        if (null != effectAnimator) {
            // Only a trigger is set here; what plays depends on the states of the assigned
            // Animator.
            effectAnimator.SetTrigger("effect");
        }
    }

    private void AnimPlaySE() {
        AppAudioManager.PlaySE(DEFINE_SE.GET_ITEM, Cache.CACHE_TYPE.PANEL);
    }

    private void OnButton() {
    }
}

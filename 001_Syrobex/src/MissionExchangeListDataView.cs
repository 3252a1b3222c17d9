/*
 * Shows one mission-exchange reward as a card row: SetData looks up the card master by the
 * reward's target id, fills the shared card visuals, shows the owned or not-owned badge depending
 * on whether the user holds that card, and keeps the reward so a button press hands it back
 * through the stored callback.
 */
using UnityEngine;

/// <summary>
/// ミッション交換一覧用DataView
/// </summary>
public class MissionExchangeListDataView : CardBaseDataView {
    [SerializeField, DisplayName("所持バッジ")]
    GameObject gmoHaveBadge;

    [SerializeField, DisplayName("未所持バッジ")]
    GameObject gmoNoHaveBadge;

    [SerializeField]
    ButtonComponent button;

    MstPanelMissionCompleteRewardData mstData;
    System.Action<MstPanelMissionCompleteRewardData> tapAction;

    void Awake() {
        button.SetBtnInit(OnButton);
    }

    public void SetData(MstPanelMissionCompleteRewardData itemData, System.Action<MstPanelMissionCompleteRewardData> doAction) {
        mstData = itemData;
        tapAction = doAction;

        var mst = Cache.mst.GetCardData(mstData.targetId);

        InitBaseCardData(mst);

        var userData = Cache.user.GetUserCard(mst.cardId);

        // 所持バッジ表示
        SwitchBadge(null != userData);

        // フレーム色
        ChangeFrameColor(mst);
    }

    void SwitchBadge(bool flag) {
        gmoHaveBadge.SafeActive(flag);
        gmoNoHaveBadge.SafeActive(!flag);
    }

    void OnButton() {
        // Before SetData has run, tapAction is null, so a press does nothing.
        tapAction?.Invoke(mstData);
    }
}

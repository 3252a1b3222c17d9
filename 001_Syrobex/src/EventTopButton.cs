/*
 * Menu button that leads to an event's top page, with a badge when rewards are waiting. One
 * InitData overload binds a plain callback directly; the other keeps the event and its callback
 * and loads the event's icon by id, so a press hands that event back.
 */
using UnityEngine;
using UnityEngine.UI;

// メニュー左側のイベントTOPボタンのPrefab用
public class EventTopButton : PrefabBehaviour {
  [SerializeField, DisplayName("イベントTOP遷移ボタン")]
  private ButtonComponent btnEventTop = null;

  [SerializeField, DisplayName("イベント帯")]
  private GameImageView eventRibon = null;
  [SerializeField, DisplayName("Button画像")]
  private GameImageView eventImage = null;
  [SerializeField, DisplayName("イベント名表示")]
  private Text txtEventName = null;
  [SerializeField, DisplayName("バッジ")]
  private GameObject gmoBadge = null;

  System.Action<MstEventData> PushAction = null;

  MstEventData eventData;


  public void InitData(bool isRewardExists = false, System.Action callback = null) {
    // メニューに追加するが、まだイベントを開いていない或いは開催中ではない場合は
    // callbackにホーム背景切り替え用の関数をいれとく。
    btnEventTop.BtnInit(callback);

    // イベント名は表示しない
    txtEventName.SafeActive(false);
    // 報酬バッジを表示できるか
    gmoBadge.SafeActive(isRewardExists);
  }  

  // イベントの内容を表示する場合
  public void InitData(MstEventData mEventData, bool isRewardExists = false, System.Action<MstEventData> callback = null) {
    // A null event returns before binding, leaving the button's earlier setup in place.
    if (mEventData == null) {
      return;
    }
    PushAction = callback;
    eventData = mEventData;
    btnEventTop.BtnInit(OnButtonAction);

    // イベント画像読み込み
    eventImage.LoadImageName(string.Format(DEFINE_FILE.EVENT.EVENT_LIVE_ICON_FORMAT, mEventData.eventId));

    // イベント名は表示しない
    txtEventName.SafeActive(false);
    // 報酬バッジを表示できるか
    gmoBadge.SafeActive(isRewardExists);
  }

  // Button
  void OnButtonAction(){
    // イベントTOPへ遷移
    PushAction?.Invoke(eventData);
  }
}

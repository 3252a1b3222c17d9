/*
 * Fills one row of a miscellaneous item list from the item's master data. Depending on the list's
 * tab, it either shows an owned count or sets up a use button for AP items. The use button starts
 * disabled on every row and is enabled only by SetApUseLayout. SetApUseLayout runs again after a
 * recovery item is used, which refreshes the count and the button state.
 */
using UnityEngine;
using UnityEngine.UI;

public class OtherItemListViewController : PrefabBehaviour {
  // アイテムアイコン
  [SerializeField, DisplayName("アイテムアイコン")] private GameImageView imgItemIcon = null;
  // アイテム名
  [SerializeField, DisplayName("アイテム名")] private Text txtItemName = null;
  // 説明文
  [SerializeField, DisplayName("アイテム説明")] private Text descText = null;
  // アイテム数
  [SerializeField, DisplayName("アイテム数")] private Text txtItemNum = null;
  // 使用ボタン
  [SerializeField, DisplayName("使用ボタン")] private ButtonComponent btnUse = null;

  private UserItemDataBase itemData;

  public void InitDataView(UserItemDataBase itemData, AppDefine.OTHER_ITEM_STATUS selectState) {

    this.itemData = itemData;

    // 使用ボタン可視不可視
    if (null != btnUse) {
      btnUse.Disable();
    }

    MstItemData itemData2 = this.itemData.itemData;

    // トレーニングアイテムの取得
    if (itemData2 != null) {

      imgItemIcon.LoadImageName(itemData2.imageName);

      txtItemName.SetLabel(itemData2.itemName);

      descText.SetLabel(itemData2.description);

      switch (selectState) {

        // トレーニングアイテム
        case AppDefine.OTHER_ITEM_STATUS.GROWTH:

          // A growth item the user doesn't hold shows a count of 0, and communication items below
          // work the same way.
          UserItemDataBase userItem = Cache.user.GetGrowthItem(itemData2.itemId);

          // 数
          txtItemNum.SetLabel(userItem != null ? userItem.itemCount : 0);
          break;

        // APアイテム
        case AppDefine.OTHER_ITEM_STATUS.AP:

          // 使用ボタンの設定
          btnUse.BtnInit(OnUseBtn);

          // レイアウトの設定
          SetApUseLayout();
          break;

        // コミュートークンアイテム
        case AppDefine.OTHER_ITEM_STATUS.COMMU:

          UserItemDataBase userItem2 = Cache.user.GetUserCommunicationItem(itemData2.itemId);

          // 数
          txtItemNum.SetLabel(userItem2 != null ? userItem2.itemCount : 0);
          break;

        // 限定イベントアイテム
        case AppDefine.OTHER_ITEM_STATUS.EVENT:
          // Event and other items show no count.
          break;

        // その他アイテム
        case AppDefine.OTHER_ITEM_STATUS.OTHER:
          break;

      }
    }
  }

  private void OnUseBtn() {
    LifeRecoverManager.instance.ConfilmUseRecoverItem(itemData, SetApUseLayout);
  }

  /// <summary>
  /// Enables the button, then sets its State to whether at least one item is owned; for example, 0
  /// owned gives State false. If the item isn't found, the button stays disabled and the count is
  /// left as it was.
  /// </summary>
  private void SetApUseLayout() {
    UserItemDataBase userItem = Cache.user.GetConsumableItem(itemData.itemId);
    
    if (userItem != null) {
      btnUse.Enable();
      btnUse.State          = 0 < userItem.itemCount;
      txtItemNum.SetLabel(userItem.itemCount);
    }
  }
}

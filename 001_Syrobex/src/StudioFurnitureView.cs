/*
 * A furniture row in the placement picker that shows the item with its owned count and how many
 * are placed. It offers decide and continuous-select buttons, and each passes the furniture master
 * data, looked up from the item id, to its callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class StudioFurnitureView : PrefabBehaviour {

    // Editor側.
    [SerializeField]             ItemDataView    itemView;           // 家具.
    [SerializeField]             ButtonComponent btnDecide;          // 決定ボタン.
    [SerializeField]             ButtonComponent btnContinuity;      // 続けて選択ボタン.
    [SerializeField]             Text            settingItemNum;     // 配置してる家具の数.

    MstStudioFurnitureData furniture;
    System.Action<MstStudioFurnitureData> selectAction;
    System.Action<MstStudioFurnitureData> continuitySelect;

    private void Awake() {
        btnDecide.SetBtnInit(OnButtonDecide);
        btnContinuity.SetBtnInit(OnButtonContinuityDecide);
    }

    /// <summary>
    /// userItem must not be null; its id, data and count are read directly.
    /// </summary>
    public void InitStudioFurniture( UserItemDataBase userItem, int settingItemCount, System.Action<MstStudioFurnitureData> _selectAction, System.Action<MstStudioFurnitureData> _continuitySelectAction = null) {
        selectAction = _selectAction;
        continuitySelect = _continuitySelectAction;
        furniture = Cache.mst.GetFurnitureData(userItem.itemId);
        settingItemNum.SetLabel(settingItemCount);
        itemView.InitItemData(userItem.itemData, userItem.itemCount, null, null);

        if (btnDecide != null) {
            // Decide needs at least one unplaced piece and continuous select needs at least two,
            // e.g. 3 owned with 2 placed enables decide but not continuous select.
            bool isSlider = ((userItem.itemCount - settingItemCount) > 0);
            btnDecide.State = isSlider;
            btnDecide.enabled = isSlider;
        }
        if (btnContinuity != null) {
            bool isSlider = ((userItem.itemCount - settingItemCount) > 1);
            btnContinuity.State = isSlider;
            btnContinuity.enabled = isSlider;
        }
    }

    /// <summary>
    /// Without a callback the press is ignored.
    /// </summary>
    void OnButtonDecide() {
        if (selectAction != null) {
            selectAction.Invoke(furniture);
        }
    }

    void OnButtonContinuityDecide() {
        if (continuitySelect != null) {
            continuitySelect.Invoke(furniture);
        }
    }
}

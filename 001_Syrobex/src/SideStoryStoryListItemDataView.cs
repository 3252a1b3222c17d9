/*
 * Shows one side-story row: title, hint, the item consumed to read it, a New marker and a read
 * button. SetData resolves the dormitory record and its item, sets the button state from the read
 * and unlock flags, and stores the callback. Tapping read passes the story and whether New was
 * showing back to the list, then hides New.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Text = UnityEngine.UI.Text;
using Image = UnityEngine.UI.Image;

/// <summary>
/// リストItem
/// </summary>
public class SideStoryStoryListItemDataView : PrefabBehaviour {

    [SerializeField, DisplayName("タイトル")] private Text titleText;
    [SerializeField, DisplayName("アイテムアイコン")] private GameImageView itemImageView;
    [SerializeField, DisplayName("ヒント")] private Text hintText;
    [SerializeField, DisplayName("Newアイコン")] private GameObject objNewIcon;
    [SerializeField, DisplayName("アイテムアイコンルート")] private GameObject objItemIconRoot;


    [SerializeField]
    private ButtonComponent button;
    [SerializeField]
    private ButtonComponent itemButton;
    [SerializeField]
    private ButtonComponent readButton;
    //データ
    private Action<MstSideStoryData, bool> doAction;
    private MstSideStoryData myData;

    //住まい情報
    private MstSideStoryDormitoryData dormitoryData;

    //消費アイテム
    private MstItemData mstItem;


    /// <summary>
    /// 初期データの設定
    /// </summary>
    public void SetData(MstSideStoryData data, bool readed, bool isCloseness, Action<MstSideStoryData, bool> callback = null) {
        myData = data;
        // dormitoryData may be null; the icon logic below hides the icon in that case.
        dormitoryData = Cache.mst.GetSideStoryDormitory(data.sideStoryId);
        itemButton.SetBtnInit(OnItemButton);
        readButton.SetBtnInit(OnReadButton);

        doAction = callback;

        //消費アイテム表示
        if (null != itemImageView) {
            if (null != dormitoryData) {
                mstItem = Cache.mst.GetItemData(dormitoryData.useItemId);
                // When the dormitory record exists but the item id is unknown, the icon is hidden,
                // because rows are reused.
                if (null != mstItem) {
                    itemImageView.gameObject.SetActive(true);
                    itemImageView.LoadImage(DEFINE_FILE.IMAGE_TYPE.CCN_ITEM, mstItem.resource);
                } else {
                    itemImageView.gameObject.SetActive(false);
                }
            } else {
                itemImageView.gameObject.SetActive(false);
            }
        }

        if (objItemIconRoot != null && itemImageView != null) {
            // The icon frame mirrors the icon's own active state, so an empty frame is not left
            // visible.
            objItemIconRoot.SetActive(itemImageView.gameObject.activeSelf);
        }

        // New starts hidden, and only the unread-but-unlocked path below turns it on.
        objNewIcon.SafeActive(false);

        //次
        if (readed) {
            // A story already read always gets an enabled read button, whether or not it is
            // unlocked.
            SetReadButton();
        } else {
            // Unread stories stay disabled unless affection unlocks them. An unlocked one is also
            // marked New, so its first read is reported as such.
            readButton.State = false;

            if (isCloseness) {
                SetReadButton();
                objNewIcon.SafeActive(true);
            }
        }

        ViewUpdate();
    }

    private void SetReadButton() {
        readButton.State = true;
        // This registers the read handler again with a label and a repeat attribute, replacing the
        // plain registration made earlier in SetData.
        readButton.SetBtnInit(new BtnOption("読む", SDWindowManager.BUTTON_ATTR.REPEAT, OnReadButton));
    }

    /// <summary>
    /// 表示変更
    /// </summary>
    public override void ViewUpdate() {
        if (null == myData) {
            return;
        }

        titleText.SetLabel(myData.name);
        hintText.SetLabel(myData.hint);
    }

    /// <summary>
    /// 「読む」ボタンタップ
    /// </summary>
    private void OnReadButton() {
        if (null != doAction) {
            // The New marker doubles as the first-read flag, so it must be read before it is
            // hidden. With no callback set, nothing changes.
            doAction(myData, objNewIcon.activeSelf);
            objNewIcon.SetActive(false);
        }
    }

    private void OnItemButton() {
        ModalMonoManager.OpenItemInfoModal(mstItem);
    }
}

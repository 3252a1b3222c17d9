/*
 * One selectable background item in the home options list. InitDataView looks up the full item
 * record, loads its thumbnail and name, draws its frame through SetFrame and binds the button. A
 * tap passes this view to pushedAction, if one was given. SetFrame can also be called again later
 * with a new selection id.
 */
using UnityEngine;
using System;
using UnityEngine.UI;


/// <summary>
/// ホームオプションのリストアイテムビュー
/// </summary>
public class HomeOptionBackgroundDataView : PrefabBehaviour
{
    /// <summary>
    /// Filled from the id of the background record, and read later by SetFrame and by whoever
    /// receives this view on a tap.
    /// </summary>
    public MstItemData mstItem;

    [SerializeField]
    GameImageView itemImage;
    [SerializeField]
    Text txtItemName;
    [SerializeField]
    ButtonComponent buttonComponent;
    [SerializeField][DisplayName("設定中アイコン")]
    GameObject objSetIcon;

    [SerializeField][DisplayName("通常")]
    GameObject objNormal;
    [SerializeField][DisplayName("設定中")]
    GameObject objCurrent;
    [SerializeField][DisplayName("選択中")]
    GameObject objSelect;

    private Action<HomeOptionBackgroundDataView> pushedAction;

    public void InitDataView(MstBackgroundItemData item, int selectItemId, Action<HomeOptionBackgroundDataView> pushedAction = null)
    {
        //アイテム情報取得
        mstItem = Cache.mst.GetItemData(item.id);        
        this.pushedAction = pushedAction;

        //画像はリソース名で取得
        itemImage.LoadImageName(string.Format(DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.HOME_BACKGROUND_THUMBNAIL], mstItem.resource));
        txtItemName.SetLabel(mstItem.itemName);

        SetFrame(selectItemId);
        buttonComponent.SetBtnInit(OnPushed);
    }

    public void SetFrame(int selectId)
    {
        // All three frames are cleared first so exactly one is shown. The selected frame wins over
        // the current frame, which wins over the normal frame.
        objNormal.SafeActive(false);
        objCurrent.SafeActive(false);
        objSelect.SafeActive(false);
        if (mstItem.itemId == selectId) {
            objSelect.SafeActive(true);
        } else if (mstItem.itemId == Cache.user.param.backgroundItemId) {
            objCurrent.SafeActive(true);
        } else {
            objNormal.SafeActive(true);
        }
    }

    private void OnPushed()
    {
        if (pushedAction != null) {
            // Sends this view itself, so the receiver can read mstItem or call SetFrame on it.
            pushedAction(this);
        }
    }
}

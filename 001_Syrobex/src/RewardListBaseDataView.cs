/*
 * Shows one reward entry with a count such as "x3". A card item shows its card group with the
 * character name and card name, and any other item shows its item group with an icon. Background
 * and frame sprites are chosen by item type through BG_TYPE; each is loaded by resource path and
 * then cached per instance, in one dictionary for backgrounds and one for frames. A long hold,
 * when enabled, opens a card detail or item info modal. While that modal is open, the modal that
 * was in front is hidden, and it is shown again when the detail closes. A second InitDataView
 * fills the same view for an event story unlock reward.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

// リストの背景関連はかなり汎用的に実装しておく
public class RewardListBaseDataView : PrefabBehaviour
{
    /// <summary>
    /// Each value maps to one background path and one frame path in GetBackGroundSprite.
    /// </summary>
    protected enum BG_TYPE {
        NORMAL,
        AVATAR,     // アバタービックアイテム
        STUDIO,     // 家具モーション
        COMMU,      // 親愛度本
        DEGREE,     // 称号
    }
    [SerializeField]
    [DisplayName("リスト画像")]
    protected Image listImage;
    [SerializeField]
    [DisplayName("アイテムボタン")]
    protected ButtonComponent itemButton;
    [Header("アイテムグループ")]
    [SerializeField]
    [DisplayName("アイテムグループ")]
    private GameObject gmoItemGroup;
    [SerializeField]
    [DisplayName("アイテムイメージ")]
    private GameImageView imgItemIcon;
    [Header("カードグループ")]
    [SerializeField]
    [DisplayName("カードグループ")]
    private GameObject gmoCardGroup;
    [SerializeField]
    [DisplayName("カードイメージ")]
    private GameImageView imgCardIcon;
    [SerializeField]
    [DisplayName("アイテム数")]
    private Text txtItemNum;
    [SerializeField]
    [DisplayName("アイテム名")]
    private Text txtItemName;
    [SerializeField]
    [DisplayName("アイテム数の接頭語")]
    private string strItemNumHead = "x";

    [SerializeField]
    public GameObject itemBg;
    [SerializeField]
    public GameObject itemFrame;

    /// <summary>
    /// Kept for the long hold handlers, which read its itemId or pass it whole.
    /// </summary>
    private MstItemData myData;
    /// <summary>
    /// The modal that was in front when a long hold began, so it can be shown again once the detail
    /// modal closes; null means there is nothing to restore.
    /// </summary>
    private ModalController dialog;

    // 外部用
    protected Image imgItemBg;
    protected Image imgItemFrame;

    /// <summary>
    /// Caches are per instance and keyed by BG_TYPE, with frames kept apart from backgrounds.
    /// </summary>
    protected Dictionary<BG_TYPE, Sprite> bgSpriteDict = new Dictionary<BG_TYPE, Sprite>();
    protected Dictionary<BG_TYPE, Sprite> frameSpriteDict = new Dictionary<BG_TYPE, Sprite>();

    protected Sprite GetBackGroundSprite(BG_TYPE bgType, bool isFrame = false)
    {
        // isFrame picks both the cache and, below, the frame or background path.
        var dict = (isFrame) ? frameSpriteDict : bgSpriteDict;
        if (dict.ContainsKey(bgType))
        {
            return dict[bgType];
        }
        else
        {
            var url = string.Empty;
            // NORMAL and any other value fall through to the default item paths.
            switch (bgType)
            {
                case BG_TYPE.AVATAR:
                    url = (isFrame) ? "Images/IconBg/ava_item_frame" : "Images/IconBg/ava_item_bg";
                    break;

                case BG_TYPE.COMMU:
                    url = (isFrame) ? "Images/IconBg/comm_item_frame" : "Images/IconBg/comm_item_bg";
                    break;

                case BG_TYPE.STUDIO:
                    url = (isFrame) ? "Images/IconBg/studio_item_frame" : "Images/IconBg/studio_item_bg";
                    break;

                case BG_TYPE.DEGREE:
                    url = (isFrame) ? "Images/IconBg/degree_item_frame" : "Images/IconBg/degree_item_bg";
                    break;
                    
                default:
                    url = (isFrame) ? "Images/IconBg/item_frame" : "Images/IconBg/item_bg";
                    break;
            }

            Sprite sprite = null;
            // The sprite is read right after Load returns, so only a callback that runs before
            // then sets it.
            AppUtility.Load<Sprite>(url , (_sprite) =>
            {
                sprite = _sprite;
            }, Cache.CACHE_TYPE.PANEL);

            // A null result is not cached, so the next call for that type tries the load again.
            if(sprite != null)
            {
                dict.Add(bgType, sprite);
            }

            return sprite;
        }
    }


    /// <summary>
    /// Both groups are hidden first so that only the group matching the item type ends up shown; a
    /// null item gets the NORMAL background and only the count.
    /// </summary>
    public void InitDataView(MstItemData mItem, int num, bool isLongButton = true)
    {
        this.myData = mItem;
        gmoItemGroup.SafeActive(false);
        gmoCardGroup.SafeActive(false);

        if (mItem != null)
        {
            if (mItem.itemType == AppDefine.ITEM_TYPE.CARD)
            {
                gmoCardGroup.SafeActive(true);
                if (imgCardIcon != null)
                {
                    imgCardIcon.LoadImageName(mItem.imageName);
                }

                var mCard = Cache.mst.GetCardData(mItem.itemId);
                if (mCard != null)
                {
                    var mChara = Cache.mst.GetCharaData(mCard.charactorId);
                    // The character name goes on the first line and common text 1004, fetched with
                    // the item name, goes on the second.
                    string itemName = mChara.charaName + "\n" + string.Format(AppTextData.GetText(AppTextData.FILE_TYPE.COMMON, 1004, mItem.itemName));
                    txtItemName.SetLabel(itemName);
                }
                else
                {
                    AppDebug.LogError("カードマスタがありません：" + mItem.itemId, AppDebug.FILTER.Develop);
                }

                // The long hold handler is bound only when isLongButton is true.
                if (isLongButton)
                {
                    itemButton.SetBtnInit(OnLongButtonCard, ButtonComponent.Trigger.OnLongHold, true);
                }
            }
            else
            {
                if (mItem.itemType == AppDefine.ITEM_TYPE.DEGREE && imgItemIcon != null)
                {
                    // 称号アイコンはUIパラメータの変更に非対応
                    float kLimit = 0.001f;
                    var rt = imgItemIcon.rectTransform;
                    // When both anchor spreads are at most 0.001, the anchors are already a point
                    // and only width fitting is switched on. Otherwise the anchors are moved to
                    // the centre and the current size is kept, so an icon stretched to 120x80
                    // becomes a centred 120x80 box, and a warning is logged.
                    if (((rt.anchorMax.x - rt.anchorMin.x) <= kLimit) && ((rt.anchorMax.y - rt.anchorMin.y) <= kLimit))
                    {
                        imgItemIcon.isFitSize = true;
                        imgItemIcon.fitPattern = ImageComponent.FIT_PATTERN.WIDTH;
                    }
                    else
                    {
                        float w = rt.rect.width;
                        float h = rt.rect.height;

                        rt.anchorMax = Vector2.one * 0.5f;
                        rt.anchorMin = Vector2.one * 0.5f;
                        rt.sizeDelta = new Vector2(w, h);

                        imgItemIcon.isFitSize = true;
                        imgItemIcon.fitPattern = ImageComponent.FIT_PATTERN.WIDTH;
                        AppDebug.LogWarning("画像サイズを無理に変更しました。動作を確認してください:" + gameObject.name, AppDebug.FILTER.Develop);
                    }
                }

                gmoItemGroup.SafeActive(true);
                txtItemName.SetLabel(mItem.itemName);

                if (imgItemIcon != null)
                {
                    imgItemIcon.LoadImageName(mItem.imageName);
                }

                if (isLongButton)
                {
                    itemButton.SetBtnInit(OnLongButtonItem, ButtonComponent.Trigger.OnLongHold, true);
                }
            }

            // Both itemId and itemType are passed because CCN_ITEM needs a master lookup by id.
            SetBackGround(mItem.itemId, mItem.itemType);
        }
        else
        {
            SetBackGround(BG_TYPE.NORMAL);
        }

        txtItemNum.SafeActive(true);
        txtItemNum.SetLabel(strItemNumHead + num);
        ViewWillApper();
    }

    /// <summary>
    /// イベントの時限定
    /// </summary>
    /// <param name="eventId"></param>
    /// <param name="mMainStory"></param>
    public void InitDataView(int eventId, MstMainStoryData mMainStory)
    {
        // The icon comes from the event id format, the count is hidden, and the name is the story
        // title followed by " 解放".
        gmoCardGroup.SafeActive(false);
        gmoItemGroup.SafeActive(true);

        string imageName = string.Format(DEFINE_FILE.EVENT.EVENT_STORY_ICON_FORMAT, eventId);
        imgItemIcon.LoadImageName(imageName);

        txtItemNum.SafeActive(false);
        txtItemName.SetLabel(mMainStory.title + " 解放");

        SetBackGround(BG_TYPE.NORMAL);
        ViewWillApper();
    }


    /// <summary>
    /// AVATAR and AVATAR_THUMB map to AVATAR, FURNITURE and MOTION to STUDIO, DEGREE and
    /// DEGREE_FRAME to DEGREE. CCN_ITEM maps to COMMU only when its master exists with categoryId
    /// 1, and everything else maps to NORMAL.
    /// </summary>
    protected void SetBackGround(int itemId, AppDefine.ITEM_TYPE itemType)
    {
        switch (itemType)
        {
            // アバタービックアイテム
            case AppDefine.ITEM_TYPE.AVATAR:
            case AppDefine.ITEM_TYPE.AVATAR_THUMB:
                SetBackGround(BG_TYPE.AVATAR);
                break;

            // 家具モーション
            case AppDefine.ITEM_TYPE.FURNITURE:
            case AppDefine.ITEM_TYPE.MOTION:
                SetBackGround(BG_TYPE.STUDIO);
                break;

            // 親愛度本
            case AppDefine.ITEM_TYPE.CCN_ITEM:
            {
                var ccnMaster = Cache.mst.GetCommuninationItemData(itemId);
                if (ccnMaster != null && ccnMaster.categoryId == 1)
                {
                    SetBackGround(BG_TYPE.COMMU);
                }
                else
                {
                    SetBackGround(BG_TYPE.NORMAL);
                }
                break;
            }

            case AppDefine.ITEM_TYPE.DEGREE:
            case AppDefine.ITEM_TYPE.DEGREE_FRAME:
                SetBackGround(BG_TYPE.DEGREE);
                break;

            default:
                SetBackGround(BG_TYPE.NORMAL);
                break;
        }
    }

    // 今はアイテム単体アイコンに対応しているが、必要に応じてリストへの直接の背景設定も行う。
    protected void SetBackGround(BG_TYPE bgType)
    {
        // The first Image under each object is looked up once; when itemBg or itemFrame is null,
        // that sprite is left unchanged.
        if (itemBg != null && imgItemBg == null) {
            imgItemBg = itemBg.GetComponentInChildren<Image>();
        }

        if (itemFrame != null && imgItemFrame == null)
        {
            imgItemFrame = itemFrame.GetComponentInChildren<Image>();
        }

        if (imgItemBg != null)
        {
            imgItemBg.sprite = GetBackGroundSprite(bgType);
        }

        if (imgItemFrame != null)
        {
            imgItemFrame.sprite = GetBackGroundSprite(bgType, true);
        }
    }


    #region ロングタップ
    private void OnLongButtonCard()
    {
        // A modal already recorded by an earlier hold that has not closed is kept, so that modal
        // is the one restored.
        if (null == dialog)
        {
            dialog = ModalMonoManager.Instance.GetFrontModal();
            if (null != dialog)
            {
                dialog.ViewWillDisappear();
            }
        }

        ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Gasha/GashaTalentDetailModal"), true, modal =>
        {
            var targetModal = (modal as GashaTalentDetailModalController);
            if (null != targetModal)
            {
                // Closing the detail shows the recorded modal again and clears the record for the
                // next hold.
                targetModal.SetData(myData.itemId, () =>
                {
                    if (null != dialog)
                    {
                        dialog.ViewWillApper();
                    }
                    dialog = null;
                });
            }
        });
    }

    private void OnLongButtonItem()
    {
        if (null == dialog)
        {
            dialog = ModalMonoManager.Instance.GetFrontModal();
            if (null != dialog)
            {
                dialog.ViewWillDisappear();
            }
        }

        // The whole item record goes to the info modal, with the same restore-on-close handling as
        // cards.
        ModalMonoManager.OpenItemInfoModal(myData, () =>
        {
            if (null != dialog)
            {
                dialog.ViewWillApper();
            }
            dialog = null;
        });
    }
    #endregion
}

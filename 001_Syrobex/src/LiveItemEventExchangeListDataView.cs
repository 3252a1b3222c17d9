/*
 * Shows one exchange row. SetData stores the user exchange record, loads a face icon for the first
 * character linked to the reward item, and passes the reward to the base list view. It also binds
 * the exchange button when a callback is given. ViewUpdate compares each cost slot with the user's
 * event item count and decides whether the row is lacking or sold out. It then sets the
 * background, the button state and the gray-out for exchanges that are not in session. Update
 * watches the master inSession flag each frame and reapplies the gray-out when the flag changes,
 * using the exchangability from the last ViewUpdate.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class LiveItemEventExchangeListDataView : RewardListBaseDataView {

    [Header("交換")]
    [SerializeField, DisplayName("顔アイコン")]
    private GameImageView faceIconImage;
    [SerializeField]
    private PriceDataView[] price;
    [SerializeField]
    private ButtonComponent button;
    [SerializeField]
    private Sprite enableSprite;
    [SerializeField]
    private Sprite disableSprite;
    [SerializeField, DisplayName("売り切れ時の表示物")]
    private GameObject soldOutActiveObj;
    [SerializeField, DisplayName("売り切れ時の非表示物")]
    private GameObject soldOutUnActiveObj;
    [SerializeField, DisplayName("解放前グレーアウト")]
    private GameObject grayOutObj;
    [SerializeField, DisplayName("解放日時")]
    private Text txtReleaseTime;
    [SerializeField, DisplayName("残り交換可能回数")]
    private Text txtremnantNum;
    [SerializeField, DisplayName("残り交換可能回数テキスト")]
    private string remnantText = "残り{0}回";
    [SerializeField, DisplayName("未解放時テキスト")]
    private string text = "{0}月{1}日より交換可能";

    public UserExchangeData myData { get; private set; }
    private System.Action<LiveItemEventExchangeListDataView> doAction = null;

    private int eventId = 0;
    /// <summary>
    /// Because wasSession starts false, a row whose exchange is already in session reapplies its
    /// gray-out once on its first Update.
    /// </summary>
    private bool wasSession = false;
    private bool isExchangable = false;

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="data"></param>
    /// <param name="action"></param>
    public void SetData(int _eventId, UserExchangeData data, System.Action<LiveItemEventExchangeListDataView> action = null) {
        eventId = _eventId;
        myData = data;
        // data must not be null, because mstData is read before any check.
        MstExchangeData exchange = data.mstData;

        if (null != faceIconImage) {
            List<MstSideStoryDormitoryData> dormitoryList = Cache.mst.GetSideStoryDormitoryListFromItemId(exchange.item.itemId);
            // Only the first dormitory entry is used; with none, the face icon keeps its previous
            // image.
            if (0 < dormitoryList.Count) {
                MstCharaData charaData = Cache.mst.GetCharaData(dormitoryList[0].charaId);
                if (charaData != null) {
                    faceIconImage.LoadImageName(charaData.GetFaceIconPath(true));
                }
            }
        }
        InitDataView(exchange.item, exchange.itemNum, true);
        // Without an action, the button is not bound here, yet ViewUpdate still sets its State and
        // raycast.
        if (action != null) {
            button.SetBtnInit(OnButton);
            doAction = action;
            button.State = true;
        }

        ViewUpdate();
    }

    private void Update() {
        if (myData == null) {
            return;
        }
        if (myData.mstData.inSession != wasSession) {
            GrayOutDataView();
        }
        wasSession = myData.mstData.inSession;
    }

    /// <summary>
    /// 情報更新
    /// </summary>
    public override void ViewUpdate() {
        if (myData == null) {
            return;
        }

        bool isLack = false;
        // Infinite exchanges never count as sold out; otherwise a remnant of 0 or less marks the
        // row sold out.
        bool isSoldOut = (myData.mstData.isInfinity == false && 0 >= myData.remnant);

        // 素材
        int matNum = 0;
        List<MstExchangeCostData> costList = myData.mstData.costList;
        int count = price.Length;
        for (int i = 0; i < count; ++i) {
            // isActive stays true for a slot without a material. Such a slot is hidden and counted
            // in matNum.
            bool isActive = true;
            // 初期化
            price[i].Initialize();

            // 素材処理
            if (i < costList.Count) {
                MstItemData material = costList[i].item;
                if (material != null) {
                    isActive = false;
                    // 足りる
                    int useritemNum = 0;
                    // An event item the user does not hold counts as 0.
                    UserItemDataBase userItem = Cache.user.GetEventItem(material.itemId);
                    if (userItem != null) {
                        useritemNum = userItem.itemCount;
                    }
                    price[i].SetData(costList[i].item, useritemNum, costList[i].itemNum);
                    // A single short material makes the whole row lacking. Example: cost 10 with 7
                    // held sets isLack. Only as many costs as there are price slots are checked.
                    if (useritemNum < costList[i].itemNum) {
                        isLack = true;
                    }
                }
            }
            if (isActive == true) {
                price[i].ViewWillDisappear();
                ++matNum;
            } else {
                price[i].ViewWillApper();
            }
        }

        txtremnantNum.SetLabel(string.Format(remnantText, myData.sumRemnant));

        // 素材が全部空ならfalse
        if (matNum == count) {
            isLack = true;
        }

        // 交換フラグ
        isExchangable = (false == isLack && false == isSoldOut);
        listImage.SetImage((isExchangable == true) ? enableSprite : disableSprite);

        soldOutActiveObj.SafeActive(isSoldOut);
        soldOutUnActiveObj.SafeActive(false == isSoldOut);

        if (null != button) {
            // The button follows isExchangable here, but GrayOutDataView may switch its raycast
            // off again right after.
            button.State = isExchangable;
            button.SetRaycastTarget(isExchangable);
        }

        // 開催中でなければグレーアウトしとく
        GrayOutDataView();
    }

    // 開催中でなければグレーアウトしとく
    private void GrayOutDataView() {
        if (myData == null) {
            return;
        }

        // The release date text is always written; only the visibility of grayOutObj depends on
        // inSession.
        grayOutObj.SafeActive(false == myData.mstData.inSession);
        txtReleaseTime.SetLabel(string.Format(text, myData.mstData.validFrom.Month, myData.mstData.validFrom.Day));

        if(myData.mstData.inSession == false) {
            if (itemButton != null) {
                itemButton.SetRaycastTarget(false);
            }
            if (button != null) {
                button.SetRaycastTarget(false);
            }
        } else {
            // While in session, the item button's raycast also follows isExchangable, so a row
            // that cannot be exchanged ignores taps on both.
            if (itemButton != null) {
                itemButton.SetRaycastTarget(isExchangable);
            }
            if (button != null) {
                button.SetRaycastTarget(isExchangable);
            }
        }
    }

    private void OnButton() {
        // The row passes itself so the caller can read myData from it.
        if (doAction != null) {
            doAction(this);
        }
    }
}

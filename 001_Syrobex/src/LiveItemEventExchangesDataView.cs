/*
 * Drives the event exchange panel. SetData pairs category buttons with the configured category
 * ids, selects the button matching targetCategoryId and shows when the event closes. CreateList
 * registers and loads the event-specific row prefab, then fills the scroll list from
 * GetExchangeCategoryList. That method merges the selected category's master exchanges with user
 * records, keeps one lineup per reward item and sorts the result. Tapping a row opens the event's
 * confirm modal. Its decision goes through OnExchangeDecideButton, which may first ask for
 * confirmation on a card already at maximum luck, before the request action from SetData runs.
 * dicExchangeData keeps user records between list builds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LiveItemEventExchangesDataView : PrefabBehaviour {

    // パネル名
    [SerializeField, DisplayName("パネル名")]
    private string panelTitle = "レシピ";

    [SerializeField, DisplayName("リストタイトル")]
    private Text titleText;

    [SerializeField, DisplayName("交換期間")]
    private Text termText;

    // 交換リスト
    [SerializeField, DisplayName("交換リスト")]
    private DataViewListScrollComponent exchangeScroll;

    // カテゴリ
    [Header("カテゴリボタン(カテゴリリストを設定しないと非表示になる)")]
    [SerializeField]
    private ExchangeCategoryButton[] categoryButtonArray;

    [Header("表示対象カテゴリリスト")]
    [SerializeField]
    private int[] targetCategoryIdArray = new int[0];

    [SerializeField, DisplayName("対象カテゴリID")]
    private int targetCategoryId = 3;

    [SerializeField]
    private ObjectTransitioner openTransitioner;

    // 交換一覧SCPath
    private const string EXCHANGE_LISTVIEW_PREFAB_PATH = "Event/{0}/LiveItemEventExchangeList{1}";

    private int eventId = 0;
    private ExchangeCategoryButton selectCategoryButton = null;
    private System.Action<UserExchangeData, int> requestAction;

    /// <summary>
    /// Keyed by exchangeId. Because it outlives list rebuilds, a record found here keeps its user
    /// counts while its master data is refreshed.
    /// </summary>
    private System.Collections.Generic.Dictionary<int, UserExchangeData> dicExchangeData = new Dictionary<int, UserExchangeData>();

    public string GetPanelTitle() {
        return panelTitle;
    }

    public void SetData(int id, System.Action<UserExchangeData, int> action) {
        eventId = id;
        requestAction = action;

        // Null serialized arrays are replaced with empty ones so the loop below simply runs zero
        // times.
        if (categoryButtonArray == null) {
            categoryButtonArray = new ExchangeCategoryButton[0];
        }

        if (targetCategoryIdArray == null) {
            targetCategoryIdArray = new int[0];
        }

        // Button i pairs with category id i. Every button is first disabled, and only the one
        // matching targetCategoryId is enabled and remembered as selected. Buttons beyond the id
        // array get no data.
        for (int i = 0; i < categoryButtonArray.Length; ++i) {
            ExchangeCategoryButton button = categoryButtonArray[i];
            if(button != null) {
                button.Disable();
                if(targetCategoryIdArray != null && i < targetCategoryIdArray.Length) {
                    int categoryid = targetCategoryIdArray[i];
                    MstExchangeCategoryData exchangeCategory = Cache.mst.GetExchangeCategory(categoryid);
                    if(exchangeCategory != null) {
                        button.SetData(exchangeCategory, OnChangeCategoryButton);
                        if(categoryid == targetCategoryId) {
                            button.Enable();
                            titleText.SetLabel(exchangeCategory.name);
                            selectCategoryButton = button;
                        }
                    }
                }
            }
        }

        MstEventData eventData = Cache.mst.GetEventData(eventId);
        // The event's master data must exist, because closeFrom is read without a check.
        System.DateTime validTo = eventData.closeFrom;

        // Text 1015 receives month, day, hour and minute in that order.
        termText.SetLabel(AppTextData.GetText("Event", 1015, validTo.Month, validTo.Day, validTo.Hour, validTo.Minute));
    }

    /// <summary>
    /// リスト生成
    /// </summary>
    public void CreateList(System.Collections.Generic.Dictionary<int, UserExchangeData> dic = null) {
        // With no dictionary given, the stored one is reused; category changes rely on this.
        if (dic != null) {
            dicExchangeData = dic;
        }

        string exchangeListViewPath = string.Format(EXCHANGE_LISTVIEW_PREFAB_PATH, eventId, eventId);
        string assetbundleListPath = string.Format(DEFINE_FILE.ASSET_BUNDLE.EVENT_EXCHANGES_LIST_PATH, eventId, eventId);
        // The bundle is registered for the path before AppUtility.Load requests that same path.
        AppUtility.RegistAssetBunlde(exchangeListViewPath, assetbundleListPath, Cache.ASSETBUNDLE_CACHE_TYPE.EVENT, true);

        AppUtility.Load(new DisplayOption(exchangeListViewPath).prefabPath,
        (GameObject _view) => {
            Cache.AddUnityObject(exchangeListViewPath, _view, Cache.CACHE_TYPE.PANEL);
            // Each rebuild, including one after a category change, resets the scroll to 1.0
            // instead of keeping the old position.
            exchangeScroll.SetVertialcalScrollPosition(1.0f);
            // レシピ交換
            exchangeScroll.InitData<UserExchangeData>(GetExchangeCategoryList(targetCategoryId), exchangeListViewPath, this.InitExchangeItemDataView);
        }, Cache.CACHE_TYPE.PANEL);
    }

    /// <summary>
    /// レシピ交換
    /// </summary>
    /// <param name="prefabComponent"></param>
    /// <param name="data"></param>
    private void InitExchangeItemDataView(PrefabBehaviour prefabComponent, System.Object data) {
        UserExchangeData exchangeData = data as UserExchangeData;
        // Rows are cast to LiveItemEventExchangeListDataView; a prefab of another type would leave
        // cs null.
        LiveItemEventExchangeListDataView cs = prefabComponent as LiveItemEventExchangeListDataView;
        // OnExchangeListButton is always passed, so the button of every row built here is bound.
        cs.SetData(eventId, exchangeData, OnExchangeListButton);
        cs.ViewWillApper();
    }

    /// <summary>
    /// リスト更新
    /// </summary>
    private void ViewUpdateList() {
        exchangeScroll.ViewUpdate();
    }

    /// <summary>
    /// カテゴリ変更
    /// </summary>
    /// <param name="button"></param>
    private void OnChangeCategoryButton(ExchangeCategoryButton button) {
        if (null == button) {
            return;
        }

        // The previous selection is disabled first, so only one category button is enabled at a
        // time.
        if (null != selectCategoryButton) {
            selectCategoryButton.Disable();
        }
        selectCategoryButton = button;
        if (null != selectCategoryButton) {
            selectCategoryButton.Enable();
        }

        // The new category id comes from the button's no value, not from targetCategoryIdArray.
        targetCategoryId = selectCategoryButton.no;

        MstExchangeCategoryData categoryData = Cache.mst.GetExchangeCategory(targetCategoryId);
        if(categoryData != null) {
            titleText.SetLabel(categoryData.name);
        }

        // Rebuilds the list from the stored dictionary with the new category.
        CreateList();
    }

    private void OnAllReciveButton() {
    }

    private void OnExchangeListButton(LiveItemEventExchangeListDataView view) {
        // The modal prefab and its bundle path repeat the event id in the same way as the list
        // path.
        string modalPath = string.Format("Event/{0}/LiveItemEventExchangeConfirmModal{1}", eventId, eventId);
        string assetbundleExchangePath = string.Format(DEFINE_FILE.ASSET_BUNDLE.EVENT_EXCHANGES_CONFIRM_MODAL_LIST_PATH, eventId, eventId);
        AppUtility.RegistAssetBunlde(modalPath, assetbundleExchangePath, Cache.ASSETBUNDLE_CACHE_TYPE.EVENT, false);

        ModalMonoManager.Open(new DisplayOption(modalPath), true,
        (ModalController modal) => {
            LiveItemEventExchangeConfirmModalController controller = modal as LiveItemEventExchangeConfirmModalController;
            if(null != controller) {
                // The modal receives the record shown by the tapped row and reports back a record
                // and a count to OnExchangeDecideButton.
                controller.SetData(eventId, view.myData, OnExchangeDecideButton);
            }
        });
    }

    /// <summary>
    /// 交換処理
    /// </summary>
    /// <param name="data"></param>
    /// <param name="num"></param>
    private void OnExchangeDecideButton(UserExchangeData data, int num) {
        MstExchangeData masterExchangeData = data.mstData;

        // Only card rewards are checked against the luck limit; other items go straight to the
        // request.
        if (masterExchangeData.item != null && masterExchangeData.item.itemType == AppDefine.ITEM_TYPE.CARD) {
            UserCardData userCard = Cache.user.GetUserCard(masterExchangeData.item.itemId);
            if (userCard != null) {
                // Luck after the exchange is luckParam plus raiseLuck times num. Example: luck 8,
                // raise 2 and num 3 give 14.
                int num2 = userCard.luckParam + (userCard.mstCard.raiseLuck * num);
                // A warning appears only when the card already sits exactly at luckMax and would
                // go higher. Example: max 10 with luck 10 warns; luck 9 rising to 11 does not.
                if (num2 > userCard.mstCard.luckMax && userCard.luckParam == userCard.mstCard.luckMax) {
                    string title = AppTextData.GetText("Event", 1220);
                    // Fallback texts are used when the text table returns null or empty.
                    if(string.IsNullOrEmpty(title)) {
                        title = "オシャレ上限";
                    }
                    string message = AppTextData.GetText("Event", 1221);
                    if(string.IsNullOrEmpty(message)) {
                        message = "オシャレの上限を超えています。\nこのカードと交換しますか？";
                    }
                    // The request runs only from the execute button; the return below keeps it
                    // from also running directly.
                    ModalMonoManager.OpenMessageModal(title, message, BTN_TYPE.BOTH, new BtnOption("実行する", 1, () => {
                        requestAction(data, num);
                    }), null, TextAnchor.MiddleCenter);
                    return;
                }
            }
        }

        if (requestAction != null) {
            requestAction(data, num);
        }
    }

    /// <summary>
    /// カテゴリに一致するデータのみを抜き出したリストを返す
    /// </summary>
    /// <param name="category"></param>
    /// <returns></returns>
    private List<UserExchangeData> GetExchangeCategoryList(int category) {
        // These are all master exchanges of the event; the category filter happens in the loop.
        IDictionary<int, MstExchangeData> dicMstExchangeDaya = Cache.mst.GetExchangeDictionary(eventId);
        IDictionary<int, UserExchangeData> workWineItems = new Dictionary<int, UserExchangeData>();
        IDictionary<int, int> dicItemIdRemnant = new Dictionary<int, int>();
        List<UserExchangeData> setedList = new List<UserExchangeData>();

        // マスターデーター取得
        foreach (KeyValuePair<int, MstExchangeData> keyValue in dicMstExchangeDaya) {
            MstExchangeData data = keyValue.Value;

            // カテゴリ●●に一致する
            if (category == data.categoryNo && false == data.isPastSesson) {
                // 受け取ったUserExchangeDataが入っていれば吸い出し、
                // 新しくマスターデータを登録しなおす
                UserExchangeData userData = null;
                // Known records get their mstData replaced with the current master. New records
                // are created and added to the shared dictionary, so later builds reuse them.
                if (dicExchangeData.ContainsKey(data.exchangeId)) {
                    userData = dicExchangeData[data.exchangeId];
                    userData.mstData = data;
                } else {
                    userData = new UserExchangeData(data);
                    dicExchangeData.Add(data.exchangeId, userData);
                }

                MstExchangeData userMstEchngeData = userData.mstData;

                // 報酬アイテム残り合計値
                if (dicItemIdRemnant.ContainsKey(userMstEchngeData.itemId)) {
                    // Remnants add up per reward item. Example: lineups with 2 and 3 left give a
                    // sumRemnant of 5.
                    dicItemIdRemnant[userData.mstData.itemId] += userData.remnant;
                } else {
                    dicItemIdRemnant.Add(userMstEchngeData.itemId, userData.remnant);
                }

                // 同じ報酬アイテムなら一番ラインナップ番号大きいものだけ
                if (workWineItems.ContainsKey(userMstEchngeData.itemId)) {
                    // Any pairing not covered below, such as the stored lineup having some left
                    // while the new one has none, keeps the stored lineup.
                    if (0 == workWineItems[userMstEchngeData.itemId].remnant && 0 == userData.remnant) {
                        // どっちもゼロならラインナップ番号が大きい物
                        if (workWineItems[userMstEchngeData.itemId].mstData.orderNo < userData.mstData.orderNo)
                            workWineItems[userMstEchngeData.itemId] = userData;
                    } else if (0 < workWineItems[userMstEchngeData.itemId].remnant && 0 < userData.remnant) {
                        // どっちも残りがあるならラインナップ番号が小さい物
                        if (workWineItems[userMstEchngeData.itemId].mstData.orderNo > userData.mstData.orderNo)
                            workWineItems[userMstEchngeData.itemId] = userData;
                    } else if (0 == workWineItems[userMstEchngeData.itemId].remnant && 0 < userData.remnant) {
                        // 後から取得した登録業残りがあるなら残ってるほう
                        workWineItems[userMstEchngeData.itemId] = userData;
                    }
                } else {
                    // The first lineup seen for an item id is kept until a later one replaces it
                    // under the rules above.
                    workWineItems.Add(userMstEchngeData.itemId, userData);
                }
            }
        }

        foreach (KeyValuePair<int, UserExchangeData> keyValue in workWineItems) {
            UserExchangeData data = keyValue.Value;
            // Each kept lineup carries the summed remnant of its reward item, which its row shows
            // as the remaining count.
            data.sumRemnant = dicItemIdRemnant[keyValue.Key];
            setedList.Add(data);
        }

        // 残数・開催状況・表示順で並び替え
        setedList.Sort(this.CompareUserExchangeData);

        // The list holds one record per reward item and is ordered by CompareUserExchangeData.
        return setedList;
    }

    /// <summary>
    /// 比較関数
    /// 上から
    /// 残数あり
    /// 受け取り済み
    /// 未開催
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <returns></returns>
    private int CompareUserExchangeData(UserExchangeData x, UserExchangeData y) {
        // 残数あり順で並び替え
        if (0 >= x.remnant && 0 < y.remnant) {
            // Rows with some remnant sort before rows with none.
            return 1;
        } else if (0 < x.remnant && 0 >= y.remnant) {
            return -1;
        }

        // 開催中順に並び変え
        if (false == x.mstData.inSession && true == y.mstData.inSession) {
            return 1;
        } else if (true == x.mstData.inSession && false == y.mstData.inSession) {
            return -1;
        }

        // 期間の近い順に並び変え
        // 前後は逆
        if (false == x.mstData.inSession && false == y.mstData.inSession) {
            // Among rows that are both out of session, the earlier validFrom comes first. Ties,
            // and rows both in session, fall back to ascending orderNo.
            int compareValidFrom = x.mstData.validFrom.CompareTo(y.mstData.validFrom);
            if (0 != compareValidFrom) {
                return compareValidFrom;
            }
        }
        // それ以外はマスター登録 orderNo 値が小さい順に並び
        return x.mstData.orderNo - y.mstData.orderNo;
    }

    /// <summary>
    /// キューブ表示
    /// </summary>
    public void ShowView() {
        // With a transitioner, the panel moves through it and the scene header is shown along with
        // it. Without one, the base appear call is used and the header is left alone.
        if (openTransitioner != null) {
            openTransitioner.SetMoveActive();

            AppScene currentScene = AppSceneManager.CurrentScene<AppScene>();
            if (currentScene != null && currentScene.headerCtrl != null) {
                currentScene.headerCtrl.ActivateHeader(true);
            }
        } else {
            base.ViewWillApper();
        }
    }

    /// <summary>
    /// キューブ非表示
    /// </summary>
    public void HideView() {
        // This mirrors ShowView: the transitioner path also hides the scene header, while the base
        // path leaves the header alone.
        if (openTransitioner != null) {
            openTransitioner.SetMoveUnActive();

            AppScene currentScene = AppSceneManager.CurrentScene<AppScene>();
            if (currentScene != null && currentScene.headerCtrl != null) {
                currentScene.headerCtrl.ActivateHeader(false);
            }
        } else {
            base.ViewWillDisappear();
        }
    }
}

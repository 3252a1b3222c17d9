/*
 * Runs an event item exchange screen. ViewActionPrep picks the event from an MstEventData
 * argument, or from the active live item event, and requests "event/exchange/top". On success the
 * returned exchange list is merged into dicExchangeData by exchange id and base preparation
 * continues; ViewActionInstantiate then loads the event-specific list prefab and fills it from
 * that dictionary. RequestExchange disables back until the response is handled. On success it
 * merges the list again, redraws the view and header, and may start ExchangeDirrection, which
 * plays the effect and result modal. Every asset path is formatted with eventId in both
 * placeholders.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 交換所画面PanelController.
/// </summary>
public class LiveItemEventExchangesPanelController : PanelController
{
    /// <summary>The back button enable.</summary>
    private bool isEnableBackButton = true;

	/// <summary>
	/// 戻るボタンのトランジション設定
	/// trueの場合はフェードイン・フェードアウトのトランジション
	/// </summary>
	protected override bool backFadeTransition
	{
		get
		{
			// Always false, so going back never uses the fade-in/fade-out transition.
			return false;
		}
	}

	/// <summary>
	/// 戻るボタン押下.
	/// </summary>
    public override void OnBack()
    {
        // Back is ignored from the moment an exchange is requested until its response handling, or
        // the exchange effect, sets the flag again.
        if (this.isEnableBackButton)
        {
            base.OnBack();
        }
    }

	//================================================================================
	// Function
	//================================================================================
    /// <summary>
    /// BGM再生.
    /// </summary>
    protected override void PlayBGM()
    {
    }

	/// <summary>
	/// プリロードの追加.
	/// </summary>
	/// <param name="downloader">Downloader.</param>
	protected override void AddPreloadResource(ref ResourceDownLoad downloader)
	{
        // Each path format receives eventId as both of its arguments; all five bundles use the
        // EVENT cache type.
        downloader.AddAssetBundle(string.Format(DEFINE_FILE.ASSET_BUNDLE.EVENT_EXCHANGES_PATH, eventId, eventId), Cache.ASSETBUNDLE_CACHE_TYPE.EVENT);
        downloader.AddAssetBundle(string.Format(DEFINE_FILE.ASSET_BUNDLE.EVENT_EXCHANGES_LIST_PATH, eventId, eventId), Cache.ASSETBUNDLE_CACHE_TYPE.EVENT);
        // Only the effect bundle is added with the extra true argument.
        downloader.AddAssetBundle(string.Format(DEFINE_FILE.ASSET_BUNDLE.EVENT_EXCHANGES_EFFECT_PATH, eventId, eventId), Cache.ASSETBUNDLE_CACHE_TYPE.EVENT, true);
        downloader.AddAssetBundle(string.Format(DEFINE_FILE.ASSET_BUNDLE.EVENT_EXCHANGES_CONFIRM_MODAL_LIST_PATH, eventId, eventId), Cache.ASSETBUNDLE_CACHE_TYPE.EVENT);
        downloader.AddAssetBundle(string.Format(DEFINE_FILE.ASSET_BUNDLE.EVENT_EXCHANGES_RESULT_MODAL_LIST_PATH, eventId, eventId), Cache.ASSETBUNDLE_CACHE_TYPE.EVENT);
	}

	/// <summary>
	/// 表示に必要なアクセスの前処理を実装する場所.
	/// </summary>
	protected override void ViewActionPrep()
	{
        // Reset here so that a re-entered screen starts with back enabled.
        this.isEnableBackButton = true;

        MstEventData mEventData = this.GetArgument<MstEventData>();
        if (mEventData == null)
        {
            // 開催中のイベントを検索
            mEventData = Cache.mst.GetActiveEvent(AppDefine.EVENT_TYPE.LIVE_ITEM_EVENT);
        }

        // Falls back to 0 when there is neither an argument nor an active event; the top request
        // is still sent with that value.
        this.eventId = (mEventData != null) ? mEventData.eventId : 0;

        // Top情報の取得
        IDictionary<object, object> param = new Dictionary<object, object>(){
            {"event_id", eventId}
        };

        // On failure, ViewPreped is called before ResponseFailed, so the panel leaves preparation
        // and the error modal then offers the way home.
        RequestApiAccess(
            "event/exchange/top",
            param,
            ResponseSuccessTop,
            null,
            (access, data) =>
            {
                ViewPreped();
                ResponseFailed(access, data);
            }
        );
	}

    /// <summary>
    /// トップ情報取得成功.
    /// </summary>
    /// <param name="access">Access.</param>
    /// <param name="data">Data.</param>
    private void ResponseSuccessTop(ServerAccess access, AppData data)
    {
        AppData action = data["action"];

        if (action.ContainsKey("event_user_data"))
        {
            // The event id returned by the server replaces the one sent, so later bundle paths and
            // requests use it.
            eventId = (int)action["event_user_data"]["event_id"];
        }

        if (action.ContainsKey("event_item"))
        {
            Cache.user.UpdateEventItem(action["event_item"]);
        }

        if (action.ContainsKey("exchange_list"))
        {
            // ResponseSuccessExchange uses this dictionary without a null check, so it relies on
            // the dictionary being created here.
            if (this.dicExchangeData == null)
            {
                this.dicExchangeData = new Dictionary<int, UserExchangeData>();
            }

            foreach (AppData exData in action["exchange_list"].getArray)
            {
                // A new UserExchangeData is built to read its exchangeId; entries that already
                // exist are updated in place instead of replaced, so the same objects stay in the
                // dictionary.
                UserExchangeData newExData = new UserExchangeData(exData);

                if (this.dicExchangeData.ContainsKey(newExData.exchangeId))
                {
                    this.dicExchangeData[newExData.exchangeId].UpdateData(exData);
                }
                else
                {
                    this.dicExchangeData.Add(newExData.exchangeId, newExData);
                }
            }
        }

        UpdateUserInfo();

        // Base preparation is reached only on success; the failure path calls ViewPreped instead.
        base.ViewActionPrep();
    }

    /// <summary>
    /// 情報取得失敗(情報取得エラー、またはデータ異常を含む)
    /// ここだけはDonePanelStatusErrorを使わない
    /// ModalのOKでホーム画面へ戻る
    /// </summary>
    /// <param name="access">アクセス情報</param>
    /// <param name="data">返却データ</param>
    private void ResponseFailed(ServerAccess access, AppData data)
    {
        // Cancels the pending access, then shows the server's error message; pressing OK opens
        // HOME_TOP.
        access.AccessCancel(false);

        ModalMonoManager.OpenMessageModal(
            string.Empty,
            access.GetErrorMessage(),
            BTN_TYPE.CLOSE,
            null,
            new BtnOption(
            "OK",
            (int)BTN_TYPE.CLOSE,
            () =>
            {
                Syrobex.PageManager.Open("HOME_TOP");
            }
        ));
    }

    /// <summary>
    /// 交換リクエスト
    /// </summary>
    /// <param name="data">Data.</param>
    private void RequestExchange(UserExchangeData data, int num)
    {
        // Every response path turns back on again: a failure at once, a success with no items at
        // once, and a success with items at the end of ExchangeDirrection.
        this.isEnableBackButton = false;
        // Kept so that ExchangeDirrection can pass it to the effect view.
        this.selectExchangeData = data;

        IDictionary<object, object> param = new Dictionary<object, object>(){
            {"event_id", eventId},
            {"exchange_id", data.exchangeId},
            {"num", num},
        };

        RequestApiAccess(
            "event/exchange",
            param,
            ResponseSuccessExchange,
            null,
            ResponceFailedExchange
        );
    }

    /// <summary>
    /// 表示物のインスタンス化のアクションを実装する場所.
    /// </summary>
    protected override void ViewActionInstantiate()
    {
        // The prefab path is registered with its bundle before Load is called with that path.
        string path = string.Format(EXCHANGES_PREFAB_PATH, eventId, eventId);
        string bundleName = string.Format(DEFINE_FILE.ASSET_BUNDLE.EVENT_EXCHANGES_PATH, eventId, eventId);
        AppUtility.RegistAssetBunlde( path, bundleName, Cache.ASSETBUNDLE_CACHE_TYPE.EVENT, false );

        PrefabBehaviour.Load<LiveItemEventExchangesDataView>(
            path,
            this.cacheTransform,
            (obj) =>
            {
                this.dataView = obj;
                if (this.dataView != null)
                {
                    this.PanelTitle = this.dataView.GetPanelTitle();
                    // The view gets the event id and RequestExchange as its exchange callback,
                    // then builds its list from the dictionary filled during preparation.
                    this.dataView.SetData(eventId, RequestExchange);
                    this.dataView.ViewWillApper();
                    this.dataView.CreateList(this.dicExchangeData);
                }

                // Called even when the load returns null, so the panel flow continues without a
                // list.
                ViewInstantiated();
            },
            Cache.CACHE_TYPE.PANEL

        );
    }

    /// <summary>
    /// レスポンス交換
    /// </summary>
    /// <param name="access">Access.</param>
    /// <param name="data">Data.</param>
    private void ResponseSuccessExchange(ServerAccess access, AppData data)
    {
        AppData action = data["action"];

        if (action.ContainsKey("event_user_data"))
        {
            eventId = (int)action["event_user_data"]["event_id"];
        }

        if (action.ContainsKey("exchange_list"))
        {
            // Same merge as in ResponseSuccessTop: known exchange ids are updated, new ones are
            // added.
            foreach (AppData exData in action["exchange_list"].getArray)
            {
                UserExchangeData newExData = new UserExchangeData(exData);

                if (this.dicExchangeData.ContainsKey(newExData.exchangeId))
                {
                    this.dicExchangeData[newExData.exchangeId].UpdateData(exData);
                }
                else
                {
                    this.dicExchangeData.Add(newExData.exchangeId, newExData);
                }
            }
        }

        if (action.ContainsKey("event_item"))
        {
            Cache.user.UpdateEventItem(action["event_item"]);
        }

        GetItemListApiData getItemData = null;
        if (action.ContainsKey("get_items"))
        {
            getItemData = new GetItemListApiData(action["get_items"]);
        }

        // The list is rebuilt from the merged dictionary before any effect plays.
        if (null != this.dataView) {
			this.dataView.CreateList (this.dicExchangeData);
		}

        UpdateUserInfo();

        // Only the first item's kind is totalled: later entries with the same itemId add their
        // counts, while other items are skipped. Example: (A,2),(B,1),(A,3) gives item A with num
        // 5.
        if (getItemData != null && 0 < getItemData.items.Count)
        {            
            MstItemData mItemData = null;
            int num = 0;
            foreach (GetItemData item in getItemData.items)
            {
                if (mItemData == null)
                {
                    mItemData = item.item;
                    num += item.getCount;
                }                
                else
                {
                    if (mItemData.itemId == item.itemId)
                    {
                        num += item.getCount;
                    }
                }                
            }

            // No effect or result dialog starts when the response holds no items; the back button
            // is then turned back on right away.
            StartCoroutine(ExchangeDirrection(mItemData, num));
        }
        else
        {
            this.isEnableBackButton = true;
        }
    }

    /// <summary>
    /// 交換演出
    /// </summary>
    /// <returns>The direction.</returns>
    /// <param name="mItemData">M item data.</param>
    private IEnumerator ExchangeDirrection(MstItemData mItemData, int num)
    {
        // The current BGM id is saved so that it can be played again once the effect ends.
        int playingBgmId = ContentsBehaviour<AppAudioManager>.Instance.playedBgmId;

        string effPath = string.Format(EFFECT_PREFAB_PATH, eventId, eventId);
        string effBundleName = string.Format(DEFINE_FILE.ASSET_BUNDLE.EVENT_EXCHANGES_EFFECT_PATH, eventId, eventId);
        AppUtility.RegistAssetBunlde( effPath, effBundleName, Cache.ASSETBUNDLE_CACHE_TYPE.EVENT, false );

        bool isLoadEnd = false;
        LiveItemEventExchangeEffectView effView = null;

        PrefabBehaviour.Load<LiveItemEventExchangeEffectView>(
            effPath,
            this.cacheTransform,
            (obj) =>
            {
                effView = obj;
                if (effView != null)
                {
                    effView.SetData(eventId, selectExchangeData);
                    effView.ViewWillApper();

                    // The list view is hidden while the effect shows; it is shown again when the
                    // effect closes.
                    this.dataView.HideView();
                }

                // Set whether or not the load succeeded, so the wait loop below always ends.
                isLoadEnd = true;
            },
            Cache.CACHE_TYPE.PANEL
        );

        // Polls once per frame until the load callback has run.
        while (!isLoadEnd)
        {
            yield return null;
        }

        // 演出エフェクトが終了するまで待機
        if (effView != null)
        {
            // Waits until the effect view reports that its effect is over.
            while (effView.isEndEffect == false)
            {
                yield return null;
            }
        }

        ContentsBehaviour<AppAudioManager>.Instance.PlayBgm(playingBgmId);

        // The result modal opens when the effect failed to load or the effect asks for a result
        // display; otherwise the effect is closed and the list shown at once.
        if (effView == null || effView.isDisplayResultEffect)
        {
            // The modal path is built inline, with eventId in both places like the constant paths.
            string modalPath = string.Format("Event/{0}/LiveItemEventExchangeResultModal{1}", eventId, eventId);
            string modalBundleName = string.Format(DEFINE_FILE.ASSET_BUNDLE.EVENT_EXCHANGES_RESULT_MODAL_LIST_PATH, eventId, eventId);
            AppUtility.RegistAssetBunlde( modalPath, modalBundleName, Cache.ASSETBUNDLE_CACHE_TYPE.EVENT, false );

            ModalMonoManager.Open(
                new DisplayOption(modalPath), 
                true,
                (modal) =>
            {
                LiveItemEventExchangeResultModalController resultModal = modal as LiveItemEventExchangeResultModalController;
                if (null != resultModal)
                {
                    // The effect view is closed, and the list shown again, only from the modal's
                    // callback.
                    resultModal.SetData(mItemData, num, () =>
                        {
                            // このタイミングで画面表示を戻す
                            if (effView != null)
                            {
                                effView.EndEffectView();
                                this.dataView.ShowView();
                            }
                        });
                }
            });
        }
        else if (effView != null)
        {
            effView.EndEffectView();
            this.dataView.ShowView();
        }

        // Runs as soon as the modal has been requested, without waiting for its callback.
        this.isEnableBackButton = true;
    }

    /// <summary>
    /// 失敗ハンドル
    /// </summary>
    /// <param name="access">Access.</param>
    /// <param name="data">Data.</param>
    private void ResponceFailedExchange(ServerAccess access, AppData data)
    {
        // Back is re-enabled first for any exchange failure.
        this.isEnableBackButton = true;

        // Error code 131001 is handled the same way as a failed top request: cancel, show the
        // message, then go home on OK. Other codes use the default error handling.
        if (access.serverResult.errorCode == 131001)
        {
            access.AccessCancel(false);
            ModalMonoManager.OpenMessageModal(
                string.Empty,
                access.GetErrorMessage(),
                BTN_TYPE.CLOSE,
                null,
                new BtnOption(
                "OK",
                (int)BTN_TYPE.CLOSE,
                () =>
                {
                    Syrobex.PageManager.Open("HOME_TOP");
                }
            ));
        }
        else
        {
            access.DoneStatusErrorDefault();
        }
    }

    /// <summary>
    /// ユーザー情報更新
    /// </summary>
    private void UpdateUserInfo()
    {
		// ヘッダー情報の更新
		AppHeaderController hc = (AppSceneManager.CurrentScene<AppScene>().headerCtrl as AppHeaderController);
		// The header shows the event info for the current eventId, which the server responses may
		// have updated.
		hc.ShowEventInfo (true, this.eventId);
    }

    /// <summary>The dic exchange data.</summary>
    private Dictionary<int, UserExchangeData> dicExchangeData;

    /// <summary>The data view.</summary>
	private LiveItemEventExchangesDataView dataView;

    /// <summary>The event identifier.</summary>
    private int eventId;

    /// <summary>交換対象</summary>
    private UserExchangeData selectExchangeData;

    /// <summary>The exchanges prefab path.</summary>
    private const string EXCHANGES_PREFAB_PATH = "Event/{0}/LiveItemEventExchanges{1}";

    /// <summary>The effect prefab path.</summary>
    private const string EFFECT_PREFAB_PATH = "Event/{0}/LiveItemEventExchangeEffect{1}";
}

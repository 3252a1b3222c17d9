/*
 * Drives a panel that shows one event of the growth, live-item, box or raid kind. Preparation
 * picks the event from a passed MstEventData, from a banner's event_id, or by scanning the active
 * events. It then registers the event's asset bundle, loads the event's top view prefab under this
 * transform, and lets that view make its API call before ViewPreped signals readiness. The later
 * lifecycle steps pass through to the loaded view. A closed or missing event instead shows a
 * message modal that leads home, and the header flag gates Update.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using Syrobex;

public class LiveEventPanelController : PanelController
{
	private const string PREFAB_PATH_FORMAT_LIVE_ITEM = "Event/{0}/LiveItemEvent{1}";
	private const string PREFAB_PATH_FORMAT_GROWTH = "Event/{0}/GrowthEvent{1}";
	private const string PREFAB_PATH_FORMAT_BOX = "Event/{0}/BoxEvent{1}";
	private const string PREFAB_PATH_FORMAT_RAID = "Event/{0}/LiveRaidEvent{1}";

	// 対象とするイベントタイプ
	private List<AppDefine.EVENT_TYPE> targetEventTypes;

	// Events : コンテンツ
	private EventBaseTopView contents;

	// 表示対象（今実行中で最も生まれの若い）のマスタデータ
	private MstEventData mstEventData;

	// イベントがクローズしているフラグ
	private bool isEventClosed;

	// ヘッダコントローラ
	private HeaderController header;

	// フィールド変数
	private bool _isActiveHeader;

	// ヘッダのアクティブ状態を返す
	private bool isActiveHeader
	{
		get { return _isActiveHeader; }
		// The header is looked up from the current AppScene on first use; if no scene is found it
		// stays null and the lookup is retried on the next set. The sugoroku page is notified on
		// every set whenever it is the current page.
		set
		{
			_isActiveHeader = value;
			if (null == header)
			{
				AppScene appScene = AppSceneManager.CurrentScene<AppScene>();
				if (null != appScene) { header = appScene.headerCtrl; }
			}
			if (null != header)
			{
				header.ActivateHeader(_isActiveHeader);
			}

			SugorokuPageController sugorokuPageController = PageManager.GetCurrentPage<SugorokuPageController>();
			if(sugorokuPageController != null) {
				sugorokuPageController.DisplayUserEvent(_isActiveHeader);
			}
		}
	}

	// コンストラクタ
	public LiveEventPanelController()
	{
		// This one list filters both the banner's event and the fallback scan.
		targetEventTypes = new List<AppDefine.EVENT_TYPE>();
		targetEventTypes.Add(AppDefine.EVENT_TYPE.GROWTH_EVENT);
		targetEventTypes.Add(AppDefine.EVENT_TYPE.LIVE_ITEM_EVENT);
		targetEventTypes.Add(AppDefine.EVENT_TYPE.BOX_EVENT);
		targetEventTypes.Add(AppDefine.EVENT_TYPE.RAID_EVENT);

		// The backing field is set directly, so construction touches neither the header nor any
		// page.
		_isActiveHeader = true;
	}

	/**
	 * 戻る処理汎用メソッド
	 * LiveEventTopViewの中で検知。
	 * LiveEventTopViewを持っていない
	 * イベント目国では定義しているだけ。
	 */
	public override void OnBack() {
		// While the loaded view reports it cannot transition, back presses are dropped.
		if(contents != null && contents.cantTransition ) return;

		base.OnBack();

	}
    protected override void ViewActionPrep()
    {
        // Arguments are read only on the first display while no event is held; later preparation
        // passes keep the event already chosen.
        if(this.displayed == false && this.mstEventData == null) {
            this.mstEventData = this.GetArgument<MstEventData>();

            // バナーからの遷移
            if(this.mstEventData == null) {
                BannerData bannerData = this.GetArgument<BannerData>();
                if(bannerData != null && bannerData.transition_param.ContainsKey("event_id")) {
                    // An event whose type is not in targetEventTypes is ignored here, and the scan
                    // below chooses one instead.
                    int event_id = (int)bannerData.transition_param["event_id"];

                    MstEventData eventData = Cache.mst.GetEventData(event_id);
                    if(eventData != null) {
                        // イベントタイプ判定
                        if(targetEventTypes.Contains(eventData.eventType) == true) {
                            this.mstEventData = eventData;
                        }
                    }
                }
            }
        }

        // 表示対象の特定。
        // 遷移時に対象指定が渡らなかったとき、一番若いのを選択
        if(this.mstEventData == null) {
            // The first matching event becomes the candidate. A live-active one replaces a
            // non-live candidate, and among live-active ones the later startFrom wins. For
            // example, [A non-live, B live start 10, C live start 20, D non-live] ends with C.
            List<MstEventData> eventList = Cache.mst.GetActiveEventList(AppDefine.EVENT_TYPE.NONE);
            foreach(MstEventData eventData in eventList) {
                // イベントタイプ判定
                if(targetEventTypes.Contains(eventData.eventType) == true) {
                    if(mstEventData == null) {
                        mstEventData = eventData;
                    }
                    // 現在がライブ型以外で後のデータがライブ型
                    else if(mstEventData.isEventLiveActive == false && eventData.isEventLiveActive == true) {
                        mstEventData = eventData;
                    }
                    // 両方ライブ型
                    else if(mstEventData.isEventLiveActive == true && eventData.isEventLiveActive == true) {
                        // 開始時間の比較
                        if(eventData.startFrom > mstEventData.startFrom) {
                            mstEventData = eventData;
                        }
                    }
                }
            }
        }

        // The flag is reset on every pass, so a previously closed result is not carried over.
        isEventClosed = false;
        // Neither the prefab nor the API is touched on this path; ViewActionWillApper shows the
        // closed message instead.
        if(this.mstEventData == null || this.mstEventData.state == AppDefine.EVENT_STATUS.CLOSE) {
            // 開発上は基本的にないはずだが、APIから取得してきた際などデータがない場合や、閉じているものを渡してきたとき
            isEventClosed = true;

            // コンテンツ
            this.ViewPreped();
        }
        else {
            //AssetBundleの登録
            string path = this.RegistAssetBunlde(this.mstEventData);

            // The view is loaded once into the panel cache; later passes reuse it and only repeat
            // the API call.
            if(null == contents) {
                PrefabBehaviour.Load<EventBaseTopView>(path, transform, (EventBaseTopView view) => {
                    this.contents = view;

                    if(this.contents != null) {
                        // API呼び出し
                        this.contents.ApiAccess(this.mstEventData,
                                          this.ViewPreped,
                                          this.ViewErrorApper);
                    }
                    else {
                        // If the load yields no view, preparation still completes with contents
                        // null, and the later steps skip the view.
                        this.ViewPreped();
                    }
                }, Cache.CACHE_TYPE.PANEL);
            }
            else {
                // API呼び出し
                this.contents.ApiAccess(this.mstEventData,
                                  this.ViewPreped,
                                  this.ViewErrorApper);
            }
        }
    }

    protected override void AddPreloadResource(ref ResourceDownLoad preDownloader)
    {
        // 背景
        if(this.mstEventData != null) {
            // The background image is keyed by eventId and only requested once an event is chosen.
            preDownloader.AddImage(String.Format(DEFINE_FILE.EVENT.EVENT_BG_FORMAT, this.mstEventData.eventId),
                                   ensureLoaded : false,
                                   isTempCache : false,
                                   cacheType : Cache.CACHE_TYPE.PANEL);
        }

        // ビュー
        if(null != contents) {
            this.contents.AddPreloadResource(ref preDownloader);
        }
    }

    protected override void ViewActionInstantiate()
    {
        if(null != this.contents) {
            this.contents.ViewWillInstantiate();

            // BGMの再生依頼
            this.bgmId = this.contents.bgmId;
        }

        base.ViewActionInstantiate();
    }

    protected override void ViewActionWillApper()
    {
        if(null != this.contents) {
            this.contents.ViewWillApper();
        }

        if(this.isEventClosed == true) {
            // The modal's close button runs CloseModalAction, which opens HOME_TOP.
            ModalMonoManager.OpenMessageModal(string.Empty,
                AppTextData.GetText("Event", 1006),
                BTN_TYPE.CLOSE, null, new BtnOption("閉じる", 2, CloseModalAction),
                TextAnchor.MiddleCenter);
        }

        base.ViewActionWillApper();
    }

    protected override void ViewActionWillDisappear()
    {
        if(null != this.contents) {
            this.contents.ViewWillDisappear();
        }

        base.ViewActionWillDisappear();
    }

	private void CloseModalAction()
	{
		// ホームへ遷移
		PageManager.Open("HOME_TOP");
	}

	// AssetBundle登録
	protected string RegistAssetBunlde(MstEventData eventData) {

		int eventId = eventData.eventId;
		string prefabPath = string.Empty;
		string assetBundleFileName = eventData.assetBundleFileName;

		///////////////////////////////////////////////

		//　個別更新のものはあとでイベント種別を見て分岐させる
		if( eventData.eventType == AppDefine.EVENT_TYPE.GROWTH_EVENT ) {
			// Both placeholders take the event id; for growth event 12 the path is
			// "Event/12/GrowthEvent12".
			prefabPath = string.Format(PREFAB_PATH_FORMAT_GROWTH, eventId, eventId);
		}
		else if( eventData.eventType == AppDefine.EVENT_TYPE.LIVE_ITEM_EVENT ) {
			prefabPath = string.Format(PREFAB_PATH_FORMAT_LIVE_ITEM, eventId, eventId);
		}
		else if( eventData.eventType == AppDefine.EVENT_TYPE.RAID_EVENT ) {
			prefabPath = string.Format(PREFAB_PATH_FORMAT_RAID, eventId, eventId);
		}
		else {
			// Every other type, including any outside targetEventTypes, uses the box path.
			prefabPath = string.Format(PREFAB_PATH_FORMAT_BOX, eventId, eventId);
		}


		////////////////////////////////////////
		// AssetBundle登録
		////////////////////////////////////////

		if(AssetBundleManager.instance != null && AssetBundleManager.instance.IsRegistAssetData( assetBundleFileName ) == false) {
			AssetData assetData = new AssetData(Cache.ASSETBUNDLE_CACHE_TYPE.EVENT, false);
			assetData.fileName = assetBundleFileName;
			assetData.bundleName = assetBundleFileName;
			assetData.AddContents(prefabPath);

			AssetBundleManager.instance.RegistAssetData(assetData);
		}

		return prefabPath;
	}

	/// <summary>
	/// base.Update runs only when no ADV is playing, a view is loaded, its tutorial display flag is
	/// set and the header is active.
	/// </summary>
	protected override void Update()
	{
		// タッチするとローディングが出る現象を暫定対策。
		if(ADVManager.isPlaying) { return; }
		if(this.contents == null) { return; }
		if(!this.contents.isEventTutorialDisp) { return; }
		if(!isActiveHeader) { return; }

		base.Update();
	}
}

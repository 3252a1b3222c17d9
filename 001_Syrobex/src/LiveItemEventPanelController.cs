/*
 * Prepares the event top panel: it finds the event to show, requests event/001/top, loads the
 * event's top-view prefab from an asset bundle it registers when needed, and forwards the
 * instantiate and appear steps to that view. A missing or CLOSE event skips the request and the
 * prefab, and the panel shows a message whose close button goes to HOME_TOP. The loaded view is
 * kept in contents and reused on later preparations.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 2017051101 ライブアイテムイベント.
/// </summary>
public class LiveItemEventPanelController : PanelController {
	#region Constants
	/// <summary>
	/// PREFABのPATHFORMAT
	/// </summary>
	private const string PREFAB_PATH_FORMAT = "Event/{0}/LiveItemEvent{1}";
	#endregion	// Constants

	#region Field
	/// <summary>
	/// イベントコンテンツ.
	/// </summary>
	private EventBaseTopView contents;
	/// <summary>
	/// イベント情報.
	/// </summary>
	private MstEventData mstEventData;
	/// <summary>
	/// クローズフラグ.
	/// </summary>
	private bool isEventClosed = false;
	#endregion	// Field

	#region Function
	/// <summary>
	/// ビュー初期化前データ作成メソッド.
	/// </summary>
	protected override void ViewActionPrep() {
		// On first display, or when an event argument is given, the argument is taken; when the
		// panel is shown again without one, the previous event is kept.
		if( !displayed || GetArgument<MstEventData>() != null ) {
			//モーダル復帰時はイベントは切り替わらないので、前回のイベント情報を引き継いでおく.
			mstEventData = GetArgument<MstEventData>();
		}

		if(mstEventData == null){
			mstEventData = Cache.mst.GetActiveEvent();
		}
		// Reset on every preparation so that a closed state from an earlier pass does not carry
		// over.
		isEventClosed = false;

		// A missing or closed event finishes preparation at once; ViewActionWillApper then shows
		// the closed message.
		if(mstEventData == null || mstEventData.state == global::AppDefine.EVENT_STATUS.CLOSE){
			isEventClosed = true;
			ViewPreped();
		}else{
			IDictionary<object, object> requestParam = new Dictionary<object, object>(){ { "event_id", mstEventData.eventId } };
			RequestApiAccess( "event/001/top", requestParam, ResponseSuccessEventTop );
		}
	}
	
	/// <summary>
	/// API準備完了レスポンスハンドラ。プレハブロード設定.
	/// </summary>
	/// <param name="access">Access.</param>
	/// <param name="data">Data.</param>
	private void ResponseSuccessEventTop(ServerAccess access = null, AppData data = null){
		AppData param = data["action"];

		//最新データ
		Cache.user.eventData.UpdateData(param);

		// The bundle is chosen by the event id from the refreshed cache rather than from
		// mstEventData.
		string assetBundleName = RegistAssetBunlde(Cache.user.eventData.eventId);
		// The loaded contents are reused on later preps, so only ApiAccess runs again.
		if(null == contents){
			PrefabBehaviour.Load<EventBaseTopView>(assetBundleName, transform, (EventBaseTopView view) =>{
				contents = view;
				if(contents != null){
					contents.ApiAccess(mstEventData, ViewPreped);
				}else{
					// A failed prefab load still calls ViewPreped, so preparation always
					// completes.
					ViewPreped();
				}
			});
		}else{
			contents.ApiAccess(mstEventData, ViewPreped);
		}
	}

	/// <summary>
	/// プレハブ作成後初期化メソッド.
	/// </summary>
	protected override void ViewActionInstantiate() {
		if(null != contents) contents.ViewWillInstantiate();
		base.ViewActionInstantiate();
	}
	
	/// <summary>
	/// プレハブ表示直前初期化メソッド.
	/// </summary>
	protected override void ViewActionWillApper() {
		if(null != contents) contents.ViewWillApper();
		if(isEventClosed) {
            ModalMonoManager.OpenMessageModal(string.Empty, AppTextData.GetText("Event", 1006), BTN_TYPE.CLOSE, null, new BtnOption(
			    "閉じる",
                BtnOption.BTNTAG.RED, 
			    CloseModalAction
		    ));
		}

		base.ViewActionWillApper();
	}

	/// <summary>
	/// 閉じるボタンのアクション.
	/// </summary>
	private void CloseModalAction(){
		Syrobex.PageManager.Open("HOME_TOP");
	}

	/// <summary>
	/// 【暫定対応箇所】イベント情報に応じてアセットバンドルを登録.
	/// </summary>
	/// <returns>The asset bunlde.</returns>
	/// <param name="eventId">Event identifier.</param>
	protected string RegistAssetBunlde(int eventId){
		// For example, eventId 2017051101 gives "Event/2017051101/LiveItemEvent2017051101", which
		// is returned even if no asset bundle manager exists.
		string assetBundlePargFormat = string.Format( PREFAB_PATH_FORMAT, eventId, eventId);
		if(Syrobex.AssetBundleManager.instance != null){
			string assetPath = string.Format(DEFINE_FILE.ASSET_BUNDLE.LIVE_ITEM_EVENT_CONTENS_PATH, eventId, eventId);
			// Registration happens only once per asset path; later calls just return the prefab
			// path.
			if(!Syrobex.AssetBundleManager.instance.IsRegistAssetData(assetPath)){
				Syrobex.AssetData newData = new Syrobex.AssetData(Cache.ASSETBUNDLE_CACHE_TYPE.EVENT, false);
				newData.fileName = assetPath;
				newData.bundleName = assetPath;
				newData.AddContents(assetBundlePargFormat);
				Syrobex.AssetBundleManager.instance.RegistAssetData(newData);
			}
		}
		return assetBundlePargFormat;
	}
	#endregion	// Function
}

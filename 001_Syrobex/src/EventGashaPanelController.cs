/*
 * Runs the event box-gasha panel: on preparation it resolves the event and the point item that
 * pays for rolls, then asks the server for the top data. Each server reply rebuilds the roll
 * options and box state and pushes them into the top view. The top view receives RequestGashaPlay
 * and RequestGashaReset as callbacks, so plays and resets come back through this controller. A
 * play reply fills the result view, switches to RESULT mode and, once the result animations
 * settle, shows exchanged items one modal at a time. Every frame the remaining exchange term is
 * refreshed, and a failed request leads back to home.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class EventGashaPanelController : PanelController
{
  /// <summary>
  /// TOP shows the gasha controls and RESULT the items just drawn; ChangeDispMode and OnBack move
  /// between them.
  /// </summary>
  private enum DispMode
  {
    TOP,
    RESULT,
  }
	[SerializeField, DisplayName("TOP")]
	private EventGashaTopView topView = null;
	[SerializeField, DisplayName("結果")]
	private EventGashaResultView resultView = null;

	[SerializeField, DisplayName("交換期間")]
	private Text termText = null;
	[SerializeField, DisplayName("所持ポイント")]
	private ItemDataView haveItemView = null;

	[SerializeField, DisplayName("ヘルプボタン")]
	private ButtonComponent helpButton = null;
	[SerializeField, DisplayName("ラインナップボタン")]
	private ButtonComponent lineupButton = null;

	[SerializeField, DisplayName("ナビうさ生成Root")]
	private Transform trnNaviRoot = null;

	[SerializeField, DisplayName("注意枠")]
	private GameObject cautionObject = null;

	private MstEventData mstEventData = null;
	private MstItemData mstGashaItemData = null;
	private int eventId = 0;

	private DispMode dispMode = DispMode.TOP;

	/// <summary>
	/// Latest box state from the server; play, reset and the lineup button read its gasha id, so
	/// they need an earlier reply that carried box_info.
	/// </summary>
	private UserGashaBoxData userGashaBoxData = null;
	/// <summary>
	/// Roll options, cleared and rebuilt on every reply before being handed to the top view.
	/// </summary>
	private List<GashaRollData> rollList = new List<GashaRollData>();
	private List<GetItemData> getItemList = new List<GetItemData>();

	// ナビうさ情報(Asset名)
	private const string NAVIUSA_PREFAB_PATH = "Event/{0}/Naviusa{1}";

	// 生成したナビうさ情報
	private PrefabBehaviour naviusa = null;

    // エイプリルフールのイベントのID
    int aprilFoolEventId = 2019040101;

    private static System.Action staticCallback;


    void Awake()
	{
		helpButton.SetBtnInit(OnHelpButton);
		lineupButton.SetBtnInit(OnLineUpButton);

		cautionObject.SafeActive(false);
	}

	protected override void Update()
	{
		base.Update();

		// Runs every frame, but UpdateExchageTerm only rebuilds the label when the minutes part of
		// the remaining time changes.
		UpdateExchageTerm();
	}

	// BGM 再生
	protected override void PlayBGM()
	{
		// 어린이날2019 임시처리
		if (mstEventData != null)
		{
			// When the event's resource string parses as an integer it replaces bgmId before the
			// base class plays; otherwise bgmId keeps its value.
			int id = 0;
			if (int.TryParse(mstEventData.resource, out id))
				bgmId = id;
		}

		base.PlayBGM();
	}

	protected override void ViewActionPrep()
	{
		// Event lookup runs only on first display: a passed MstEventData argument is used,
		// otherwise the active growth event. Later preparations reuse it and only refetch the top
		// data.
		if (displayed == false)
		{
			mstEventData = this.GetArgument<MstEventData>();
			if (mstEventData == null) mstEventData = Cache.mst.GetActiveEvent(AppDefine.EVENT_TYPE.GROWTH_EVENT);
			eventId = (mstEventData != null) ? mstEventData.eventId : 0;

			if (mstEventData != null)
			{
				eventId = mstEventData.eventId;

				// The point item comes from the growth data for growth events and from the event
				// item data for box events; other event types leave it null.
				if (mstEventData.eventType == AppDefine.EVENT_TYPE.GROWTH_EVENT)
				{
					MstEventGrowthData eventData = Cache.mst.GetEventGrowthData(eventId);
					if (eventData != null)
					{
						mstGashaItemData = eventData.gashaItemData;
					}
				}
        // BoxEvent
				else if (mstEventData.eventType == AppDefine.EVENT_TYPE.BOX_EVENT)
				{
          mstGashaItemData = Cache.mst.GetEventItemData(mstEventData);
				}
			}

			// パネルの名前
			string panelTitle = this.GetArgument<string>();
			if (string.IsNullOrEmpty(panelTitle) == false)
			{
				this.PanelTitle = panelTitle;
			}
		}

		// With no event there is nothing to request, so preparation ends at once and
		// ViewActionWillApper then shows the closed-event message.
		if (mstEventData != null)
		{
			RequestGashaTop(eventId);
		}
		else
		{
			ViewPreped();
		}
	}

	protected override void ViewActionInstantiate()
	{
		UpdateExchageTerm(true);

		// The navigation character is loaded once per panel instance, and only when an event id
		// and a root transform exist; both path formats receive the event id twice.
		if (eventId > 0 && null != trnNaviRoot && null == naviusa)
		{
			string assetPath = string.Format(NAVIUSA_PREFAB_PATH, eventId, eventId);
			string assetBundlePath = string.Format(DEFINE_FILE.ASSET_BUNDLE.EVENT_NAVIUSA_PATH, eventId, eventId);
			// Registration comes before Load, which requests the same asset path.
			AppUtility.RegistAssetBunlde(assetPath, assetBundlePath, Cache.ASSETBUNDLE_CACHE_TYPE.EVENT);

			Load<PrefabBehaviour>(assetPath, trnNaviRoot, (obj) =>
			{
				naviusa = obj;
				obj.ViewWillApper();
			});
		}

		base.ViewActionInstantiate();
	}

	protected override void ViewActionWillApper()
	{
		base.ViewActionWillApper();

		// An unknown or no longer running event gets a message whose close button opens the home
		// page.
		if (mstEventData == null ||
		    mstEventData.inSession == false)
		{
			ModalMonoManager.OpenMessageModal(string.Empty, AppTextData.GetText("Event", 1006), BTN_TYPE.CLOSE, null, new BtnOption("閉じる", 2, CloseModalAction));
		}
	}

	private void CloseModalAction()
	{
		Syrobex.PageManager.Open("HOME_TOP");
	}

  bool isResultEffecting {
    // True while RESULT mode is shown and any listed item has not reached its end animation state.
    get { return dispMode == DispMode.RESULT && resultView != null && resultView.isPlayingEffect; }
  }

  bool isBeforeResultEffecting {
    get {
      // Resultのアニメーションが有効かを判定
      if (dispMode == DispMode.RESULT && resultView != null) {
        return resultView.isBeforePlayEffect;
      }
      return false;
    }
  }

	private void UpdateUserInfo()
	{
		if (null != haveItemView)
		{
			// mstGashaItemData must be set by now; a user holding none of the point item is shown
			// a count of zero.
			UserItemDataBase userItemData = Cache.user.GetEventItem(mstGashaItemData.itemId);
			if (userItemData == null)
			{
				haveItemView.InitItemData(mstGashaItemData, 0);
			}
			else
			{
				haveItemView.InitItemData(userItemData);
			}
		}
	}

	/// <summary>
	/// Remaining time at the last redraw; only its minutes part is compared.
	/// </summary>
	private System.TimeSpan preSpan = new System.TimeSpan();

	private void UpdateExchageTerm(bool isForce = false)
	{
		// The event is looked up again by eventId on each call, so nothing happens until an event
		// id is known.
		MstEventData mstEventData = Cache.mst.GetEventData(eventId);
		if (mstEventData == null)
			return;

		// Example: closeFrom 2 days 5 hours ahead gives あと2日, 0 days 3 hours gives あと3時間, and 0
		// days 0 hours 40 minutes gives あと40分.
		System.TimeSpan ts = mstEventData.closeFrom - AppDateTime.Now;

		// Counting down changes the minutes part once a minute, so outside forced calls the label
		// is rebuilt about once a minute.
		if (isForce == true || preSpan.Minutes != ts.Minutes)
		{
			System.Text.StringBuilder text = new System.Text.StringBuilder();
			text.AppendLine("交換期間");
			text.Append("あと");

			if (ts.Days > 0)
			{
				text.Append(ts.Days.ToString());
				text.Append("日");
			}
			else if (ts.Hours > 0)
			{
				text.Append(ts.Hours.ToString());
				text.Append("時間");
			}
			else if (ts.Minutes >= 0)
			{
				text.Append(ts.Minutes.ToString());
				text.Append("分");
			}

            // エイプリルフールのイベントの場合
			if (this.eventId == this.aprilFoolEventId)
			{
				text.Append("だYO！");
			}
            else
			{
				text.Append("だよ！");
			}
            termText.SetLabel(text.ToString());

			preSpan = ts;
		}
	}

	private void ChangeDispMode(DispMode mode)
	{
		dispMode = mode;

		// Each switch makes one view appear and the other disappear, so only one of the two is
		// shown afterwards.
		if (dispMode == DispMode.TOP)
		{
			topView.ViewWillApper();
			resultView.ViewWillDisappear();
		}
		else if (dispMode == DispMode.RESULT)
		{
			topView.ViewWillDisappear();
			resultView.ViewWillApper();
		}
	}

	#region Coroutine
	//==========================================================================
	// Coroutine
	//==========================================================================

	/// <summary>
	/// 演出後のModal表示を遅らせる
	/// </summary>
	/// <returns></returns>
	private IEnumerator DelayExchangeItemModal()
	{
		// 演出中はModalを表示しない
		while (isResultEffecting || !isBeforeResultEffecting)
		{
			// 結果表示状態じゃなかったら演出スキップしたと判定
			if (dispMode != DispMode.RESULT)
				yield break;

			// Checks once per frame. The loop ends only when no listed item is short of its end
			// state and at least one item is outside its playing state; leaving RESULT mode
			// meanwhile means the modals never open.
			yield return null;
		}

		// 演出が終わったらModal表示
		OpenExchangeLimitItemModal(0);
	}
	#endregion

	#region Action

	/// <summary>
	/// First GetItemData of each exchanged original item, in draw order; the modal chain walks this
	/// list.
	/// </summary>
	private List<GetItemData> getExchangeItemList = new List<GetItemData>();
	/// <summary>
	/// Total exchanged amount per original item id, summed over all draws of one play.
	/// </summary>
	private IDictionary<int, int> getExchangeItemNum = new Dictionary<int, int>();

	public override void OnBack()
	{
		// In RESULT mode back returns to the top view instead of leaving the panel; the result
		// view's close button uses this same path.
		if (dispMode == DispMode.TOP)
			base.OnBack();
		else if (dispMode == DispMode.RESULT)
			ChangeDispMode(DispMode.TOP);
	}

	private void OnHelpButton()
	{
		// 演出中は無効
		if (isResultEffecting)
			return;

		// ヘルプ
		ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Event/EventTutorialModal"), true, modal =>
		{
			var ctrl = modal as EventTutrialModalController;
			ctrl.SetData(mstEventData.eventId, MstEventDescription.DISPLAY_TYPE.GASHA, true);
		});
	}

	private void OnLineUpButton()
	{
		// 演出中は無効
		if (isResultEffecting)
			return;

		// ラインナップ
		var mstBoxList = Cache.mst.GetGashaBoxList(userGashaBoxData.gashaId);
		// Reads userGashaBoxData, so it relies on a reply that set the box state.
		ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Event/EventGashaLineUpListModal"), true, modal =>
		{
			var ctrl = modal as EventGashaLineUpListModalController;
			if (null != ctrl)
			{
				ctrl.SetData(userGashaBoxData.boxNo, mstBoxList, userGashaBoxData, string.Empty);
			}
		});
	}
	#endregion

	#region API
	//==========================================================================
	// API
	//==========================================================================

	private void RequestGashaTop(int eventId)
	{
		IDictionary<object, object> args = new Dictionary<object, object>();
		args.Add("event_id", eventId);
		// Both outcomes end preparation: success through ResponseSuccessTop, failure through
		// ResponseFailed.
		this.RequestApiAccess("event/gacha/top", args, this.ResponseSuccessTop, null, this.ResponseFailed);
	}

	private void ResponseSuccessTop(ServerAccess access, AppData data)
	{
		// Cleared first so roll options never pile up across replies; a reply without
		// gacha_roll_info leaves the top view an empty list.
		rollList.Clear();

		if (data != null)
		{
			var action = data["action"];

			if (action.ContainsKey("payment_item_ids"))
			{}

			if (action.ContainsKey("event_item"))
			{
				Cache.user.UpdateEventItem(action["event_item"]);
			}

			if (action.ContainsKey("gacha_info_array"))
			{
				var infoListData = action["gacha_info_array"];
				foreach (AppData infoData in infoListData.getArray)
				{
					if (infoData.ContainsKey("gacha_roll_info"))
					{
						foreach (AppData rollData in infoData["gacha_roll_info"].getArray)
						{
							rollList.Add(new GashaRollData(rollData));
						}
					}

					// Without box_info the previous box state is kept.
					if (infoData.ContainsKey("box_info"))
					{
						userGashaBoxData = new UserGashaBoxData(infoData["box_info"]);
					}

					// Info部分は1件しか取得しない
					break;
				}
			}
		}

		// ガシャTOP画面の更新
		if (null != topView)
		{
			// The top view gets RequestGashaPlay and RequestGashaReset as its callbacks, so its
			// buttons lead back to the server through this controller.
			topView.SetData(mstGashaItemData, userGashaBoxData, rollList, this.RequestGashaPlay, this.RequestGashaReset);
		}

		// 所持ポイントの更新
		UpdateUserInfo();

		// 表示切り替え
		ChangeDispMode(DispMode.TOP);

		// 表示
		ViewPreped();
	}

	private void RequestGashaPlay(int paymentId, int rollCount)
	{
		IDictionary<object, object> args = new Dictionary<object, object>();
		args.Add("event_id", mstEventData.eventId);
		args.Add("gacha_id", userGashaBoxData.gashaId);
		args.Add("payment_id", paymentId);
		// paymentId and rollCount come from the top view's callback; rollCount is sent as the bulk
		// count.
		args.Add("bulk_count", rollCount);

		// サーバーと通信
		this.RequestApiAccess("event/gacha/box/roll", args, this.ResponseSuccessGashaPlay, null, this.ResponseFailed);
	}

	private void ResponseSuccessGashaPlay(ServerAccess access, AppData data)
	{
		rollList.Clear();
		getItemList.Clear();

		bool playSe = false;

		if (data != null)
		{
			// API応答の "action" 部分を取得
			var action = data["action"];

			if (action.ContainsKey("event_user_data"))
			{
				// The reply can replace eventId, which the term label then uses.
				eventId = (int)action["event_user_data"]["event_id"];
			}

			if (action.ContainsKey("payment_item_ids"))
			{}

			if (action.ContainsKey("event_item"))
			{
				Cache.user.UpdateEventItem(action["event_item"]);
			}

			if (action.ContainsKey("gacha_info"))
			{
				var infoData = action["gacha_info"];

				if (infoData.ContainsKey("gacha_roll_info"))
				{
					foreach (AppData rollData in infoData["gacha_roll_info"].getArray)
					{
						rollList.Add(new GashaRollData(rollData));
					}
				}

				if (infoData.ContainsKey("box_info"))
				{
					userGashaBoxData = new UserGashaBoxData(infoData["box_info"]);

					if (infoData["box_info"].ContainsKey("drawn_array"))
					{
						foreach (AppData drollData in infoData["box_info"]["drawn_array"].getArray)
						{
						}
					}
				}
			}

			if (action.ContainsKey("event_item"))
			{
				Cache.user.UpdateEventItem(action["event_item"]);
			}

			if (action.ContainsKey("gacha_items"))
			{
				foreach (AppData itemData in action["gacha_items"].getArray)
				{
					getItemList.Add(new GetItemData(itemData));
				}
			}
		}

		// Cleared on each play so the grouping below covers only this play.
		getExchangeItemNum.Clear();
		getExchangeItemList.Clear();

		// 当たり表示のリストをマスタから取得
		if (null != resultView)
		{
			// Featured items are those whose lineup number is in the hash for the current box's
			// reset id; the exchange grouping also runs only when a result view exists.
			var lotHash = Cache.mst.GetGashaBoxResetHash(userGashaBoxData.gashaBoxData.resetId);

			foreach (GetItemData getItem in getItemList)
			{
				getItem.isFeatured = lotHash.Contains(getItem.lineupNo);

				// Exchanged items other than CARD_LUCK are grouped by original item id. Example:
				// two draws exchanging original item 50 for 3 and then 2 keep the first
				// GetItemData in the list and store 5 under key 50, giving one modal.
				if (getItem.isExchangeItem && getItem.itemType != AppDefine.ITEM_TYPE.CARD_LUCK)
				{
					if (getExchangeItemNum.ContainsKey(getItem.originalItemId))
						getExchangeItemNum[getItem.originalItemId] += getItem.originalItemNum;
					else
					{
						getExchangeItemList.Add(getItem);
						getExchangeItemNum.Add(getItem.originalItemId, getItem.originalItemNum);
					}
				}
			}

			// OnBack becomes the result view's close action, returning to TOP mode.
			resultView.SetData(getItemList, OnBack);
		}

		// ガシャTOP画面の更新
		if (null != topView)
		{
			// The top view is refreshed too, so going back to TOP shows the new box state.
			topView.SetData(mstGashaItemData, userGashaBoxData, rollList, this.RequestGashaPlay, this.RequestGashaReset);
		}

		// 所持ポイントの更新
		UpdateUserInfo();

		// 表示切り替え
		ChangeDispMode(DispMode.RESULT);

		// 交換上限Itemモーダルを表示
		if (0 < getExchangeItemNum.Count)
		{
            // Started after the switch to RESULT, because the wait loop stops as soon as the mode
            // is anything else.
            StartCoroutine(DelayExchangeItemModal());
        }
    }

	private void OpenExchangeLimitItemModal (int dispCount = 0)
	{
		// dispCount indexes getExchangeItemList; each close button opens the next index before
		// hiding its own modal. With two entries, closing the first opens index 1 and closing the
		// second opens nothing.
		if (dispCount < getExchangeItemList.Count)
		{
			ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Common/ExchangeLimitItemModal"), true, modal => {

				var ctrl = modal as ExchangeLimitItemModalController;
				if (null != ctrl)
				{
					var data = getExchangeItemList[dispCount];
					// Shows the first GetItemData together with the summed amount for its original
					// item.
					ctrl.SetData(data, getExchangeItemNum[data.originalItemId]);
					ctrl.SetCancelButton (new BtnOption("閉じる", 2, () => {
						// エフェクトを残すため、次のModal表示後に消す
						OpenExchangeLimitItemModal(++dispCount);
						ctrl.HideModal();
					}));
				}
			});
		}
	}

	private void RequestGashaReset()
	{
		IDictionary<object, object> args = new Dictionary<object, object>();
		args.Add("event_id", mstEventData.eventId);
		args.Add("gacha_id", userGashaBoxData.gashaId);
		this.RequestApiAccess("event/gacha/box/reset", args, this.ResponseSuccessGashaReset, null, this.ResponseFailed);
	}

	private void ResponseSuccessGashaReset(ServerAccess access, AppData data)
	{
		// A reset refreshes only the top view: it does not update the point display, change mode
		// or call ViewPreped.
		rollList.Clear();

		if (data != null)
		{
			var action = data["action"];

			if (action.ContainsKey("payment_item_ids"))
			{}

			if (action.ContainsKey("event_item"))
			{
				Cache.user.UpdateEventItem(action["event_item"]);
			}

			if (action.ContainsKey("gacha_info"))
			{
				var infoData = action["gacha_info"];

				if (infoData.ContainsKey("gacha_roll_info"))
				{
					foreach (AppData rollData in infoData["gacha_roll_info"].getArray)
					{
						rollList.Add(new GashaRollData(rollData));
					}
				}
				if (infoData.ContainsKey("box_info"))
				{
					userGashaBoxData = new UserGashaBoxData(infoData["box_info"]);
				}
			}
		}

		// ガシャTOP画面の更新
		if (null != topView)
		{
			topView.SetData(mstGashaItemData, userGashaBoxData, rollList, RequestGashaPlay, RequestGashaReset);
		}
  }

	private void ResponseFailed(ServerAccess access, AppData data)
	{
		// Preparation completes even on failure so the panel is not left waiting, then the access
		// is cancelled and the error modal's OK goes home.
		this.ViewPreped();
		// 通信キャンセル
		access.AccessCancel(false);

		// エラーメッセージ
		ModalMonoManager.OpenMessageModal(string.Empty, access.GetErrorMessage(), BTN_TYPE.CLOSE, null, new BtnOption("OK", 1, () => {
			Syrobex.PageManager.Open("HOME_TOP");
		}));
	}
	#endregion
}

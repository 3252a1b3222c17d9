/*
 * Event version of the live song select panel. ApiStart picks the event (from the panel argument,
 * else Cache.mst.GetStartEvent) and requests "live/list/top" for it. If no event is found, it
 * shows a message and goes home. InitSpot and OnPushPlayMusic both read eventData, so ApiStart
 * must have set it first. Pressing play calls "live/spot/getSpot" and passes the first returned
 * spot id to "live/spot/saveSpot". Only after the save succeeds does it open the final
 * confirmation page with the live, spot and event.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using Syrobex;

public class EventLiveMusicSelectPanelController : LiveMusicSelectBasePanelController
{
	private MstEventData eventData;

	public EventLiveMusicSelectPanelController() { }

	// ライブ一覧の表示準備開始
	protected override void ApiStart()
	{
		// The argument is re-read when no event is held yet or the panel is not displayed, so a
		// rerun while the panel is displayed keeps the event already chosen.
		if (eventData == null || !displayed)
			eventData = GetArgument<MstEventData>();

		if (eventData == null)
			eventData = Cache.mst.GetStartEvent();

		if (eventData == null)
		{
			// The modal's close button loads the "Main" scene at "HOME_TOP" instead of staying on
			// this panel.
			ModalMonoManager.OpenMessageModal(string.Empty, AppTextData.GetText(AppTextData.GROUP_NAME.EVENT, 1006), BTN_TYPE.CLOSE,
				null, new BtnOption("閉じる", BtnOption.BUTTON_TYPE.CENTER, () => AppSceneManager.LoadLevel("Main", "HOME_TOP")), TextAnchor.MiddleCenter);
			return;
		}

		var param = new System.Collections.Generic.Dictionary<object, object>();
		param.Add("event_id", eventData.eventId);
		RequestApiAccess("live/list/top", param, SuccessedApi);
	}

	protected override void InitSpot()
	{
		MstEventSpot eventSpot = Cache.mst.GetEventSpotOne(eventData.eventId);
		// If the event has no spot, or its map spot id is missing from spotData, the first value
		// enumerated from spotData is used; an empty spotData leaves spotData unchanged.
		if (eventSpot != null && Cache.mst.spotData.ContainsKey(eventSpot.mapSpotId))
		{
			spotData = Cache.mst.spotData[eventSpot.mapSpotId];
		}
		else
		{
			foreach (MstMapSpotData subSpotData in Cache.mst.spotData.Values)
			{
				spotData = subSpotData;
				break;
			}
		}
	}

	// 次へボタンを押下
	protected override void OnPushPlayMusic()
	{
		if (liveGroupDisplayer.selectLiveDataView == null)
			return;

		// Events in END, RESULT or CLOSE state cannot start a live; the modal's close button runs
		// OnBack.
		switch (eventData.state)
		{
			case AppDefine.EVENT_STATUS.END:
			case AppDefine.EVENT_STATUS.RESULT:
			case AppDefine.EVENT_STATUS.CLOSE:
				ModalMonoManager.OpenMessageModal(string.Empty, AppTextData.GetText(AppTextData.GROUP_NAME.EVENT, 1006), BTN_TYPE.CLOSE,
					null, new BtnOption("閉じる", BtnOption.BUTTON_TYPE.CENTER, OnBack), TextAnchor.MiddleCenter);
				return;
		}

		var userLiveData = liveGroupDisplayer.selectLiveDataView.userLiveData;
		if (userLiveData == null)
			return;

		// isPushedNext is set before the request, so further presses while it runs are ignored;
		// nothing here resets it.
		if (isPushedNext)
			return;
		isPushedNext = true;

		var param = new System.Collections.Generic.Dictionary<object, object>();
		param.Add("event_id", eventData.eventId);
		RequestApiAccess("live/spot/getSpot", param, SuccessedGetSpotApi);
	}

	// スポット取得APIを取得したら、スポットプリファレンスを保存する
	private void SuccessedGetSpotApi(ServerAccess access, AppData appData)
	{
		// spotId stays 0 when the response has no "spot" key or an empty array; only the first
		// element is read.
		int spotId = 0;

		AppData rspAppData = appData["action"];
		if (rspAppData.ContainsKey("spot"))
		{
			foreach (AppData spot in rspAppData["spot"].getArray)
			{
				spotId = (int)spot["map_spot_id"];
				break;
			}
		}

		EventSpotSave(spotId);
	}

	private void EventSpotSave(int spotId)
	{
		// The selection is read before the save request and captured by the callback, which opens
		// the confirmation page with it.
		UserLiveData userLiveData = GetUserLiveData();

		var param = new System.Collections.Generic.Dictionary<object, object>();
		param.Add("spot_id", spotId);
		param.Add("event_id", eventData.eventId);
		RequestApiAccess("live/spot/saveSpot", param,
			(_access, _data) =>
			{
				PageManager.AddOpen(PageNames.LIVE_FINAL_CONFIRMATION, false, userLiveData.mstLive, userLiveData, spotData, eventData);
			});
	}

	protected override void SelectChangeButtonDispSetting()
	{
		SelectChangeButtonDispChange(true);
	}
}

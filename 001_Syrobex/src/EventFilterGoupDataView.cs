/*
 * Builds the filter group for one event. SetData sets the event name and loads one
 * EventToggleDataView for each non-empty bonus name, checking those whose key is in the selected
 * list. The group toggle and its children are kept in step both ways: ChangeAllEventSpecToggle
 * pushes the group state down, and each child's change callback may flip the group toggle.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class EventFilterGoupDataView : PrefabBehaviour {
	[SerializeField]
	[DisplayName("イベント名")]
	private Text text;

	[SerializeField]
	[DisplayName("toggle親")]
	private Transform rootEventList;

	[SerializeField]
	[DisplayName("toogle")]
	private Toggle eventToggle;

	private MstEventData eventData;

	public List<EventToggleDataView> eventToggleDataList;

	/// <summary>
	/// Each toggle is added to eventToggleDataList only when its load completes, so the list may be
	/// incomplete right after SetData returns.
	/// </summary>
	public void SetData(MstEventData eventData, List<int> SpecData) {
		this.eventData = eventData;
		text.SetLabel(eventData.name);

		MstEventSpecificName mstData = Cache.mst.GetEventSpecificName(this.eventData.eventId);
		if (mstData != null) {
			IDictionary<int, string> specList = mstData.dicBoost;
			foreach (var kvp in specList) {
				if (kvp.Value != string.Empty) {
					Load<EventToggleDataView>("Prefabs/Talent/Parts/EventToggleDataView", rootEventList, (EventToggleDataView dataView) => {
						dataView.InitDataView(kvp.Value, kvp.Key, this.eventData.eventId, SpecData, this.ChangeEventSpecToggle);
						this.eventToggleDataList.Add(dataView);
						dataView.ViewWillApper();
					}, Cache.CACHE_TYPE.PANEL);
				}
			}
		}
	}

	/// <summary>
	/// 配下のイベントグッズの絞込みのチェックをワンタッチで切り替える
	/// </summary>
	public void ChangeAllEventSpecToggle() {
		// Only children that are active in the hierarchy are changed.
		foreach (EventToggleDataView data in eventToggleDataList) {
			if (data.gameObject.activeInHierarchy) {
				data.isOn = eventToggle.isOn;
			}
		}
	}

	/// <summary>
	/// 配下のイベントグッズの絞込みのチェック状況を監視して
	/// 更に最上位チェックの状況も監視する
	/// </summary>
	private void ChangeEventSpecToggle(bool isOnToggle) {

		// The group toggle turns on only when every child is on and off only when every child is
		// off; a mixed state leaves it as it is.
		if (isOnToggle) {
			bool isAllOn = true;
			foreach (EventToggleDataView data in eventToggleDataList) {
				isAllOn &= data.isOn;
			}
			if (isAllOn) {
				eventToggle.isOn = true;
			}
		} else {
			bool isAllOff = true;
			foreach (EventToggleDataView data in eventToggleDataList) {
				isAllOff &= (!data.isOn);
			}
			if (isAllOff) {
				eventToggle.isOn = false;
			}
		}
	}
}

/*
 * One bonus-filter checkbox. InitDataView sets its label, bonus key and event id, stores a
 * callback, and checks the box when its key appears in the given selection; ChangeEventToggle
 * passes the current state to that callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EventToggleDataView : PrefabBehaviour {
	[SerializeField]
	[DisplayName("イベント名")]
	private Text txtSpecName;

	[SerializeField]
	[DisplayName("トグル")]
	private Toggle _eventSpec;

	public Toggle eventSpec { get { return _eventSpec; } }
	public int eventId { get; private set; }
	public int boostNum { get; private set; }
	public bool isOn
	{
		get
		{
			return eventSpec.isOn;
		}
		set
		{
			eventSpec.isOn = value;
		}
	}

	private Action<bool> action;

	public void InitDataView(string specName, int boostNum, int eventId, List<int> eventSpecList, Action<bool> _action = null) {
		txtSpecName.SetLabel(specName);
		this.boostNum = boostNum;
		this.eventId = eventId;
		action = _action;
		ToggleCheck(eventSpecList);
	}

	/// <summary>
	/// The box is cleared first, so a null or empty list leaves it off, and a key listed twice has
	/// no extra effect.
	/// </summary>
	public void ToggleCheck(List<int> eventSpecList = null) {
		_eventSpec.isOn = false;
		if (eventSpecList != null && eventSpecList.Count > 0) {
			foreach (int id in eventSpecList) {
				if (id == boostNum) {
					_eventSpec.isOn = true;
				}
			}
		}
	}

	public void ChangeEventToggle() {
		if (action != null) {
			action(isOn);
		}
	}
}

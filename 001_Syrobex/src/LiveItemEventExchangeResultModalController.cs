/*
 * Shows the result of an exchange in a paid-item event. One overload takes a resolved GetItemData,
 * and the other takes an item and a count. Both store an optional close action, which runs before
 * either button's base handling.
 */
using UnityEngine;
using System;

/// <summary>
/// 課金アイテムイベント　交換結果モーダル。
/// </summary>
public class LiveItemEventExchangeResultModalController : ModalController{

	public const string	PREFAB_PATH = "Event/{0}/LiveItemEventExchangeResultModal{1}";

	[SerializeField]
	private ItemDataView itemDataView;

	private Action		closeAction;

	public void SetData(GetItemData data, Action closeAct = null){

		this.closeAction = closeAct;
		// The item and count are read from the resolved result, while the other overload receives
		// them separately.
		this.itemDataView.InitItemData( data.item, data.getCount, null, null );
	}

	public void SetData(MstItemData item, int num, Action closeAct = null){

		this.closeAction = closeAct;
		this.itemDataView.InitItemData( item, num, null, null );
	}

	public override void OnDecideButton(){
		// The close action runs before the base decide handling, and cancel works the same way.
		if( this.closeAction != null ) this.closeAction();
		base.OnDecideButton();

	}
	public override void OnCancelButton(){
		if( this.closeAction != null ) this.closeAction();
		base.OnCancelButton();
	}
}

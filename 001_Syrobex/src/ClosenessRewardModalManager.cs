/*
 * Shows closeness reward modals one after another, using queues of character ids kept in a model
 * built from AppData. Item rewards come first, then side-story rewards, each shown for the first
 * id in its queue. Each close handler removes that id and opens the next modal. The closed action
 * is invoked once both queues are empty.
 */
using UnityEngine;
using UnityEngine.UI;
using System;


public class ClosenessRewardModalManager {
	private ClosenessRewardModel model;
	private bool isActiveCommuButton;

	/// <summary>
	/// Starts as an empty action, so it can be invoked without a null check.
	/// </summary>
	public Action closed = () => { };

	public ClosenessRewardModalManager( AppData appData, bool isActiveCommuButton = false )
	{
		this.isActiveCommuButton = isActiveCommuButton;
		this.model = new ClosenessRewardModel( appData );
	}

	public void OpenModal()
	{
		// Item rewards take priority over side stories. If neither exists, no modal opens and
		// closed is not invoked.
		if( this.model.hasRewardItem )
		{
			this.OpenItemModal( this.model.closenessItemRewards[this.model.itemCharaIds[0]] );
			return;
		}
		if( this.model.hasSideStory )
		{
			this.OpenSideStoryModal( this.model.closenessSideStoryRewards[this.model.sideStoryCharaIds[0]] );
		}
	}

	private void OpenItemModal( ClosenessRewardModel.Reward reward )
	{
		// Re-reads the first queued item reward, which is the same reward OpenModal passed in. One
		// item uses the single-item modal, and more than one uses the list modal.
		if( this.model.closenessItemRewards[this.model.itemCharaIds[0]].items.Count == 1 )
		{
			this.OpenSingleItemModal( this.model.closenessItemRewards[this.model.itemCharaIds[0]] );
		}
		else
		{
			this.OpenMultiItemModal( this.model.closenessItemRewards[this.model.itemCharaIds[0]] );
		}
	}

	private void OpenSingleItemModal( ClosenessRewardModel.Reward reward )
	{
		ModalMonoManager.Open( new DisplayOption( "Prefabs/Modal/Common/GetItemModal" ), true, ( ctrl ) =>
		{
			var modal = ctrl as GetItemModalController;
			modal.title = "親密度アップ報酬";
			modal.message = "親密度アップ報酬を受け取りました。";
			modal.SetData( reward.items[0], this.OnItemModalCloseClick );
			modal.SetCautionTextActive( false );
		} );
	}

	private void OpenMultiItemModal( ClosenessRewardModel.Reward reward )
	{
		ModalMonoManager.Open( "Prefabs/Modal/Common/GetItemListModal", true, ( ctrl ) =>
		{
			var modal = ctrl as GetItemListModalController;
			modal.title = "親密度アップ報酬";
			modal.SetData( reward.items, this.OnItemModalCloseClick, false );
		} );
	}

	private void OnItemModalCloseClick()
	{
		// After each item modal, OpenModal is checked again, so remaining item rewards show before
		// any side story.
		this.model.RemoveItemCharaId();
		if( !this.model.hasRewardItem && !this.model.hasSideStory )
		{
			this.closed();
			return;
		}
		this.OpenModal();
	}

	private void OpenSideStoryModal( ClosenessRewardModel.Reward reward )
	{
		ModalMonoManager.Open( "Prefabs/Modal/Common/ClosenessSideStoryReciveModal", true, ( ctrl ) =>
		{
			var modal = ctrl as ClosenessSideStoryReciveModalController;
			// The modal receives the character id and whether the current page is the apartment
			// page.
			var param = new ChangePageParam() { isApartment = this.IsInApartmentPage(), charaId = reward.charaId };
			modal.SetData( reward, param, this.isActiveCommuButton, this.OnSideStoryCloseClick );
		} );
	}

	private void OnSideStoryCloseClick()
	{
		// Side stories continue among themselves. Item rewards are not checked again here.
		this.model.RemoveSideStoryCharaId();
		if( this.model.hasSideStory )
		{
			this.OpenSideStoryModal( this.model.closenessSideStoryRewards[this.model.sideStoryCharaIds[0]] );
			return;
		}
		this.closed();
	}

	private bool IsInApartmentPage()
	{
		return ContentsBehaviour<Syrobex.PageManager>.Instance.currentPageCtrl is ApartmentPageController;
	}

	public struct ChangePageParam
	{
		public int charaId;
		public bool isApartment;
	}
}

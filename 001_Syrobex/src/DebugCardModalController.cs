/*
 * A debug modal that lists every card and, when one is pressed, asks the tools/item/get endpoint
 * to grant it. A toggle chooses whether the grant goes through mail or is given directly. Two more
 * toggles widen a request to all cards of the same character and repeat each card luckMax times,
 * and the text field sets the count sent for each entry. A sort-filter modal offers group and
 * character filters, and a changed filter rebuilds the list from master data without the unticked
 * characters.
 */
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class DebugCardModalController : ModalController
{
	[SerializeField]
	private DataViewListScrollComponent itemDataViewList;

	[SerializeField]
	private Toggle toggle;

	[SerializeField]
	private Toggle fashonableMaxToggle;

	[SerializeField]
	private Toggle sameCharaToggle;

	[SerializeField]
	[DisplayName("ソート&フィルターボタン")]
	private ButtonComponent btnSortFilterButton;

	/// <summary>
	/// Source for the list view; CharaFilterCheck replaces it whenever the filter changes.
	/// </summary>
	List<MstCardData> list = new List<MstCardData>();


	ApiAccessRapper apiAccess = new ApiAccessRapper();

	int addCount = 1;

	AppDefine.SortFilter.Card sortFilterStruct = new AppDefine.SortFilter.Card();

	protected override void ViewActionPrep()
	{
		txtTitle.SetLabel( "カード取得");

		if( btnSortFilterButton != null)
		{
			btnSortFilterButton.BtnInit( CreateSortFilterModal);
		}

		// The filter lists start empty, so the first filter edit begins with no character
		// excluded.
		sortFilterStruct.group = new List<int>();
		sortFilterStruct.charaList = new List<int>();
		sortFilterStruct.dicEventSpec = null;

		foreach( var data in Cache.mst.card.Values)
		{
			list.Add( data);
		}

		MakeItemViewList( list);

		base.ViewActionPrep();
	}


	protected void MakeItemViewList<T>( List<T> list) where T : class
	{
		if( itemDataViewList != null)
		{
			var prefabName = "Prefabs/Modal/Debug/DebugCardImageView";
			this.itemDataViewList.InitData<T>( list, prefabName, InitItemDataView);
		}
	}

	protected void InitItemDataView( PrefabBehaviour prefabComponent, System.Object data)
	{
		var view = prefabComponent as DebugCardImageView;
		view.SetData( data as MstCardData, OnItemButton);
		view.ViewWillApper();
	}


	public void EndEdit( InputField field)
	{
		AppDebug.Log( field.text, "Develop");
		// Throws on text that is not an integer; the count is passed to Request and sent as each
		// item's count.
		addCount = int.Parse( field.text);
	}


	void OnItemButton( DebugCardImageView view)
	{
		txtTitle.SetLabel( "送信します");

		// toggle.isOn is sent as the mail flag and also decides the success message.
		Request( view.mstItem.itemId, addCount, toggle.isOn);
	}


	void Request( int item_id, int num, bool mail = true)
	{
		var param = CreateRequestParam( item_id, mail);
		// Every item entry gets the same count, overwriting the 1 set when it was built. For
		// example, addCount 2 with 15 entries sends 15 entries of 2 each.
		foreach( var item in (List<IDictionary<object, object>>)param["items"])
		{
			item["num"] = num;
		}
		apiAccess.RequestApiAccess(
			"tools/item/get",
			param,
			ResponseSuccess);
	}

	private IDictionary<object, object> CreateRequestParam(int itemId, bool isMail = true)
	{
		List<IDictionary<object, object>> itemList = new List<IDictionary<object, object>>();
		var cardIdList = new List<int>{itemId};
		if (sameCharaToggle.isOn) {
			var mstCard = Cache.mst.GetCardData(itemId);
			// The resulting list includes the pressed card itself, since it shares its own
			// character.
			cardIdList = Cache.mst.card.Values.Where(c => c.charaData.charaId == mstCard.charaData.charaId).Select(c => c.cardId).ToList();
		}
		foreach (var id in cardIdList) {
			// With the max toggle on, each card is added luckMax times as separate items, so
			// 3 cards with luckMax 5 send 15 entries.
			var maxCount = fashonableMaxToggle.isOn ? Cache.mst.GetCardData(id).luckMax : 1;
			for (var i = 0; i < maxCount; i++){
				IDictionary<object, object> item = new Dictionary<object, object>();
				item.Add("item_id", id);
				item.Add("num", 1);
				itemList.Add(item);
			}
		}
		IDictionary<object, object> param = new Dictionary<object, object>
		{
			{ "message", "デバッグツールからの追加" },
			{ "mail", isMail },
		};
		param.Add( "items", itemList);
		return param;
	}

	void ResponseSuccess( ServerAccess access = null, AppData data = null)
	{
		if( toggle.isOn)
		{
			txtTitle.SetLabel( "プレゼントBOXに送信しました");
		}
		else
		{
			txtTitle.SetLabel( "アイテムを獲得しました");
		}
	}


	void CreateSortFilterModal()
	{
		var sorts = new AppDefine.CARD_SORT[]{ };
		var filters = new CardFilterGroup.Element[]{
			CardFilterGroup.Element.Group,
			CardFilterGroup.Element.Chara,
		};

		ModalMonoManager.Open(
								new DisplayOption( "Prefabs/Modal/Common/SortFilterModal"), true,
							  ( ModalController ctrl)=>
							  {
								var modal = ctrl as CardSortFilterModalController;
								if( null != modal)
								{
									modal.ButtonSetting( sorts, filters);
									// The modal edits a copy of sortFilterStruct and hands the
									// result back through FilterUpdate.
									modal.SetData( sortFilterStruct, FilterUpdate, 5);
								}
							  });
	}

	void DataViewUpdate( AppDefine.SortFilter.Card workSortFilterStruct)
	{
		CharaFilterCheck( workSortFilterStruct);

		MakeItemViewList( list);
	}


	void FilterUpdate( AppDefine.SortFilter.Card workSortFilterStruct)
	{
		//	パラメータの内容に差がなかったら処理を抜ける
		if( sortFilterStruct.EqualParam( workSortFilterStruct))
		{
			return;
		}

		sortFilterStruct = workSortFilterStruct;
		DataViewUpdate( workSortFilterStruct);
	}

	void CharaFilterCheck( AppDefine.SortFilter.Card workSortFilterStruct)
	{
		// charaList holds the unticked characters, so their cards are excluded; the group filter
		// is not applied here.
		list = new List<MstCardData>();
		foreach( var card in Cache.mst.card.Values)
		{
			if( !workSortFilterStruct.charaList.Contains(card.charactorId)){
				list.Add( card);
			}
		}
	}
}

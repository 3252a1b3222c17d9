/// <summary>
/// A debug modal that fills a grid with item icon views made from one template. When it appears, it
/// shows the user's communication items, growth items and every owned card. DisplayMstItem can
/// instead list master items of the grow, CCN and card types.
/// </summary>
public class DebugItemIconTestModalController : ModalController
{

	[UnityEngine.SerializeField]
	private ItemDataView gaugeBase;

	[UnityEngine.SerializeField]
	private UnityEngine.Transform gridParent;


	protected override void ViewActionWillApper()
	{
		base.ViewActionWillApper();

		this.DisplayUserItem();
 	}

	/// <summary>
	/// Clears the grid first. The switch lets only the three listed item types through; any other
	/// type is skipped by continue.
	/// </summary>
	private void DisplayMstItem()
	{
		UtilComponent.DestroyChildren(this.gridParent);

		//アイテム
		foreach (var d in Cache.mst.item.Values)
		{
			switch (d.itemType)
			{
				case AppDefine.ITEM_TYPE.GROW_ITEM:
				case AppDefine.ITEM_TYPE.CCN_ITEM:
				case AppDefine.ITEM_TYPE.CARD:
					break;
				default:
					continue;
			}
			var itemView = this.MakeItemDataView();
			itemView.InitItemData(d);
		}
	}

	/// <summary>
	/// Clears the grid first, then adds communication items, growth items and each card's master
	/// data, in that order.
	/// </summary>
	private void DisplayUserItem()
	{
		UtilComponent.DestroyChildren(this.gridParent);

		this.InitUserItemView(Cache.user.itemCommunication);
		this.InitUserItemView(Cache.user.growthItem);
		foreach (UserCardData userCard in Cache.user.card.Values)
		{
			var itemView = this.MakeItemDataView();
			itemView.InitItemData(userCard.mstCard);
		}
	}

	private void InitUserItemView(System.Collections.Generic.IDictionary<int, UserItemDataBase> userItemDict)
	{
		foreach (var userItem in userItemDict.Values)
		{
			var itemView = this.MakeItemDataView();
			itemView.InitItemData(userItem);
		}
	}

	/// <summary>
	/// Passes false to SetParent so the clone keeps its local layout under the grid.
	/// </summary>
	private ItemDataView MakeItemDataView()
	{
		var itemView = UnityEngine.Object.Instantiate<ItemDataView>(this.gaugeBase);
		itemView.transform.SetParent(this.gridParent, false);
		itemView.ViewWillApper(null);

		return itemView;
	}
}

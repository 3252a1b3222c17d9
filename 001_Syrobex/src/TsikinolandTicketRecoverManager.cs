/*
 * Opens a count-selection modal for the shop item held in the cached user params, then sends the
 * purchase for the chosen count and refreshes the scene header.
 */
using System.Collections.Generic;

/// <summary>
/// パークのプレイチケットの補充. 欠片ショップの商品（Cache.user.param.meltaniaTicketShopId）を
/// 個数を選んで買い、サーバの応答で購入回数を更新する（チケットの数は応答の user_data で入る）.
/// </summary>
public class TsikinolandTicketRecoverManager
{
	private static TsikinolandTicketRecoverManager _instance = new TsikinolandTicketRecoverManager();

	public static TsikinolandTicketRecoverManager instance
	{
		get { return _instance; }
	}

	/// <summary>
	/// 購入する個数を選ぶモーダルを開く.
	/// </summary>
	public void OpenMeltanialandTicketBuyModal()
	{
		// The id is read once when the modal opens and is captured, so the purchase uses it even
		// if the cache changes in between.
		int shopItemId = Cache.user.param.meltaniaTicketShopId;
		ModalMonoManager.Open(DEFINE_PREFAB.MODAL.COMMON.STONE_MULTIPLE_COMMSUMPTION_MODAL, true, (modal) =>
		{
			// If the opened modal is of another type, no purchase handler is attached.
			var buyModal = modal as StoneMultipleConsumptionModalController;
			if (buyModal != null)
			{
				buyModal.SetData(shopItemId, (count) => Buy(shopItemId, count));
			}
		});
	}

	private void Buy(int shopItemId, int count)
	{
		var request = new Dictionary<object, object> { { "shop_item_id", shopItemId }, { "count", count } };
		new ApiAccessRapper().RequestApiAccess(DEFINE_API.SHOP_BUY_PARK_PLAYTICKET, request, (access, data) =>
		{
			// Purchase data is updated only when the action block contains it; the header is
			// refreshed from the cached params in either case.
			AppData action = data["action"];
			if (action.ContainsKey("shop_park_play_ticket"))
			{
				Cache.user.param.UpdataMeltaniaTicketShopData(action["shop_park_play_ticket"]);
			}
			AppSceneManager.CurrentScene<AppScene>().headerCtrl.UpdateHeader(Cache.user.param);
		});
	}
}

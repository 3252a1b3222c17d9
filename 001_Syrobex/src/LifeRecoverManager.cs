/*
 * Runs the modal chain for restoring action points. The menu modal offers jewels, which lead to a
 * confirmation and then the shop recovery API. It also offers items, which lead through item
 * selection and count selection to the item recovery API. Each path ends in Done, which refreshes
 * the scene header from Cache.user.param and then runs the caller's callback. Each modal is
 * configured inside its open callback, so nothing is set up when the opened modal is not of the
 * expected type. Callers reach the class through the single static instance.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 体力（AP）の回復. ジュエルで全回復するか、回復アイテムを使うかを選ばせ、確認の後サーバで回復する
/// （回復後の値はサーバの応答の user_data で Cache.user に入る）.
/// </summary>
public class LifeRecoverManager
{
	/// <summary>ジュエルのアイテムID.</summary>
	private const int STONE_ITEM_ID = 1;

	private static LifeRecoverManager _instance = new LifeRecoverManager();

	public static LifeRecoverManager instance
	{
		get { return _instance; }
	}

	/// <summary>アイテムで最大値を超えて回復できる量（これを超えるとサーバが受け付けない）.</summary>
	public readonly int LIVE_OVER_COUNT_MAX = 999;

	/// <summary>
	/// 回復の方法を選ぶモーダルを開く. 回復すると endAction.
	/// </summary>
	public void ShowLifeRecoverMenu(Action endAction = null)
	{
		ModalMonoManager.Open(DEFINE_PREFAB.MODAL.SHOP.SHOP_LIFE_RECOVER_MODAL, true, (modal) =>
		{
			var recoverModal = modal as ShopLifeRecoverModal;
			if (recoverModal != null)
			{
				// The jewel choice and the item choice both carry endAction forward, so it runs
				// after whichever recovery finishes.
				recoverModal.SetData((shopData) => ConfilmUseStone(shopData, endAction), () => ShowSelectItemModal(endAction));
			}
		});
	}

	/// <summary>
	/// 回復アイテムを一つ使う確認.
	/// </summary>
	public void ConfilmUseRecoverItem(UserItemDataBase itemData, Action callback)
	{
		// Always uses exactly one item, and the amount shown is that item's effect value.
		OpenConfilmModal(itemData.itemId, itemData.itemCount, 1, itemData.itemData.effectData.effectValue,
			() => UseRecoverItem(itemData, 1, callback));
	}

	/// <summary>
	/// 回復アイテムを使う個数を選ぶモーダルを開く.
	/// </summary>
	public void ShowSelectNumberModal(UserItemDataBase itemData, Action callback)
	{
		ModalMonoManager.Open(DEFINE_PREFAB.MODAL.SHOP.SHOP_LIFE_SELECT_NUMBER_MODAL, true, (modal) =>
		{
			var numberModal = modal as ShopLifeSelectNumberModalController;
			if (numberModal != null)
			{
				numberModal.SetData(itemData, (item, count) => UseRecoverItem(item, count, callback));
			}
		});
	}

	private void ShowSelectItemModal(Action endAction)
	{
		ModalMonoManager.Open(DEFINE_PREFAB.MODAL.SHOP.SHOP_LIFE_RECOVER_SELECT_ITEM_MODAL, true, (modal) =>
		{
			var itemModal = modal as ShopLifeRecoverSelectItemModal;
			if (itemModal != null)
			{
				// A callback supplied by the item modal takes precedence; endAction is used only
				// when that callback is null.
				itemModal.SetData((item, callback) => ShowSelectNumberModal(item, callback ?? endAction));
			}
		});
	}

	/// <summary>
	/// ジュエルで最大値まで回復する確認（足りなければ確認モーダルが購入へ進む）.
	/// </summary>
	private void ConfilmUseStone(MstShopData shopData, Action endAction)
	{
		var param = Cache.user.param;
		// The jewel cost is the shop row's virtualMoneyNum, and the amount shown is the missing
		// points clamped at zero: with max 120 and current 30 it shows 90, and with current 150 it
		// shows 0.
		OpenConfilmModal(STONE_ITEM_ID, param.stone, shopData.virtualMoneyNum, Math.Max(0, param.actionPtMax - param.nowActionPt), () =>
		{
			var request = new Dictionary<object, object> { { "shop_id", shopData.shopId } };
			new ApiAccessRapper().RequestApiAccess(DEFINE_API.SHOP_EXEC_LIFE_RECOVER, request, (access, data) => Done(endAction));
		});
	}

	private void OpenConfilmModal(int itemId, int havingCount, int consumeCount, int recoverPt, Action decideAction)
	{
		ModalMonoManager.Open(DEFINE_PREFAB.MODAL.SHOP.SHOP_LIFE_RECOVER_CONFILM_MODAL, true, (modal) =>
		{
			var confilmModal = modal as ShopLifeRecoverConfilmModal;
			if (confilmModal != null)
			{
				confilmModal.SetData(itemId, havingCount, consumeCount, recoverPt);
				// Hides the confirmation before running decideAction, which starts the API
				// request.
				confilmModal.SetDecideButton(new BtnOption("決定", 1, () =>
				{
					confilmModal.HideModal();
					decideAction();
				}));
			}
		});
	}

	private void UseRecoverItem(UserItemDataBase itemData, int count, Action callback)
	{
		var request = new Dictionary<object, object> { { "item_id", itemData.itemId }, { "use_count", count } };
		// The response handler ignores access and data and only calls Done.
		new ApiAccessRapper().RequestApiAccess(DEFINE_API.ITEM_EXEC_LIFE_RECOVER, request, (access, data) => Done(callback));
	}

	private void Done(Action endAction)
	{
		AppDebug.Log("LifeRecover:" + Cache.user.param.nowActionPt, "Develop");
		AppSceneManager.CurrentScene<AppScene>().headerCtrl.UpdateHeader(Cache.user.param);
		if (endAction != null)
		{
			endAction();
		}
	}
}

/*
 * Runs a purchase from the product list through to the server credit. Purchase logs START and asks
 * StoreBilling to pay, then logs KEEP_TRANSACTION with the order id and calls EndPurchase.
 * EndPurchase posts the receipt, and once the server accepts it, consumes the order and logs END.
 * CheckItemConsume sends store purchases that were left unconsumed through the same EndPurchase,
 * one at a time. The static isPurchasing flag lets only one Purchase run at a time.
 */
using System;
using System.Collections.Generic;
using Billing;

/// <summary>
/// 課金の流れ. 商品の一覧はサーバ（stoneShop/list）、支払いはストア（StoreBilling）が決め、
/// 支払われた購入だけをサーバへ送って（purchase/end、石はサーバが付ける）ストアで消費する.
/// 途中の状態は AppKvsUser の購入ログに残し、支払われなかった購入はログを閉じて終える.
/// </summary>
public class PurchaseManager
{
	/// <summary>
	/// 一商品の購入ログ.
	/// </summary>
	public class PurchaseLogData
	{
		/// <summary>
		/// The status is stored as an int and cast back in the constructor, so the order of the
		/// members is what saved log values mean.
		/// </summary>
		public enum STATUS
		{
			NONE,
			/// <summary>ストアに支払いを頼んだ.</summary>
			START,
			/// <summary>支払われ、サーバへ送る前.</summary>
			KEEP_TRANSACTION,
			/// <summary>終わった.</summary>
			END,
		}

		public string productId { get; private set; }
		public string purchaseId { get; private set; }
		public int salesID { get; private set; }
		public string lastSubmittedTransactionId { get; private set; }
		public STATUS status { get; private set; }

		public PurchaseLogData(string productId, string purchaseId, int salesId, string lastSubmittedTransactionId, int status)
		{
			this.productId = productId;
			this.purchaseId = purchaseId;
			this.salesID = salesId;
			this.lastSubmittedTransactionId = lastSubmittedTransactionId;
			this.status = (STATUS)status;
		}
	}

	private static PurchaseManager _instance = new PurchaseManager();

	public static PurchaseManager instance
	{
		get { return _instance; }
	}

	/// <summary>購入の途中か.</summary>
	public static bool isPurchasing { get; private set; }

	/// <summary>デバッグ: 購入回数の上限に達した商品も買いに行く（支払いはストアが決める）.</summary>
	public bool isForcePurchase { get; private set; }

	public void DebugForcePurchase(bool isForce)
	{
		isForcePurchase = isForce;
	}

	public void ResetInfo()
	{
		Cache.purchase.Reset();
		isPurchasing = false;
	}

	/// <summary>
	/// 販売中の商品をサーバから読む.
	/// </summary>
	public void InitPurchaseInfo(Action endAction = null)
	{
		// A response without products still gives an empty list, and endAction runs only after the
		// cache is set.
		new ApiAccessRapper().RequestApiAccess(DEFINE_API.SHOP_TOP_INDEX, null, (access, data) =>
		{
			AppData action = data["action"];
			Cache.purchase.SetProductInfo(action.ContainsKey("products") ? action["products"] : null);
			if (endAction != null)
			{
				endAction();
			}
		});
	}

	/// <summary>
	/// 支払われたまま終わっていない購入をサーバへ送って終える. isShowResult なら終えたことを知らせる.
	/// </summary>
	public void CheckItemConsume(Action endAction, bool isShowResult = true)
	{
		var purchases = new Queue<StoreBilling.Result>(StoreBilling.GetUnconsumedPurchases());
		int count = purchases.Count;
		Action next = null;
		// next calls itself again through EndPurchase's callback, so purchases go out one after
		// another: with A and B pending it runs EndPurchase(A), then EndPurchase(B), then the
		// message or endAction.
		next = () =>
		{
			if (purchases.Count > 0)
			{
				EndPurchase(purchases.Dequeue(), next);
			}
			else if (isShowResult && count > 0)
			{
				// In this branch endAction runs from the close button, not directly.
				ModalMonoManager.OpenMessageModal(string.Empty, "完了していなかった購入を完了しました。", BTN_TYPE.CLOSE, null, new BtnOption("閉じる", 1, endAction));
			}
			else if (endAction != null)
			{
				endAction();
			}
		};
		next();
	}

	/// <summary>
	/// 商品の一覧を開く. 選んだ商品を買いに行き、購入が終わると endAction.
	/// </summary>
	public void ShowPurchaseMenu(Action endAction = null)
	{
		ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Shop/ShopPurchaseModal"), true, (modal) =>
		{
			var purchaseModal = modal as ShopPurchaseModal;
			if (purchaseModal != null)
			{
				purchaseModal.SetData(Cache.purchase.productInfo, (product) => Purchase(product, endAction));
			}
		});
	}

	/// <summary>
	/// 一つ買う. ストアが支払われなかったと答えればログを閉じて終わる.
	/// </summary>
	public void Purchase(AppProductInfo product, Action endAction = null)
	{
		// A blocked call returns without calling endAction; isForcePurchase lets an unbuyable
		// product through but never a second purchase while one is running.
		if (isPurchasing || (!product.canPurchase && !isForcePurchase))
		{
			return;
		}
		isPurchasing = true;
		AppKvsManager.user.SavePurchaseLogData(product.productId, product.salesId, string.Empty, (int)PurchaseLogData.STATUS.START);
		// Every path after this point must reach end, or isPurchasing stays true and later
		// purchases are refused.
		Action end = () =>
		{
			isPurchasing = false;
			if (endAction != null)
			{
				endAction();
			}
		};
		StoreBilling.Purchase(product.productId, (result) =>
		{
			if (!result.isPaid)
			{
				AppDebug.Log("Purchase.Unpaid:" + product.productId, "Develop");
				AppKvsManager.user.EndPurchaseLog(product);
				end();
				return;
			}
			// The store order id becomes the transaction id of the log.
			AppKvsManager.user.SavePurchaseLogData(product.productId, product.salesId, result.orderId, (int)PurchaseLogData.STATUS.KEEP_TRANSACTION);
			EndPurchase(result, end);
		});
	}

	/// <summary>
	/// 支払われた購入をサーバへ送り、受け付けられたらストアで消費してログを閉じる.
	/// </summary>
	private void EndPurchase(StoreBilling.Result result, Action next)
	{
		var param = new Dictionary<object, object>
		{
			{ "product_id", result.productId },
			{ "transaction_id", result.orderId },
			{ "receipt", result.receipt },
		};
		new ApiAccessRapper().RequestApiAccess(DEFINE_API.SHOP_END_PURCHASE, param, (access, data) =>
		{
			// Consume and the END log happen only on success; on failure the error callback just
			// calls next, so the purchase stays unconsumed for a later CheckItemConsume.
			StoreBilling.Consume(result);
			AppKvsManager.user.SavePurchaseLogData(result.productId, 0, result.orderId, (int)PurchaseLogData.STATUS.END, result.orderId);
			next();
		}, true, (access) => next());
	}
}

/*
 * Shows the Purchase page of the debug menu: a force-purchase toggle, a table of the purchase logs
 * stored locally for each product, and the purchase IDs the server reports as available. Select
 * sends one request for the product list and one for the available purchase IDs, each only while
 * its list is still null. The lists are filled from asynchronous callbacks, so they can appear
 * empty until the responses arrive. DrawContents reads each product's log from the user store on
 * every frame through ProductData.logData.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Syrobex
{
	//-----------------------------------------------------------
	public class DebugMenuContents_Purchase : DebugMenuContents
	{
		///	<summary>
		///	DebugMenuContents_Purchase用製品データ.
		///	</summary>
		private struct ProductData
		{
			public string productId;
			public int salesId;
			/// <summary>
			/// Looks the log up in the user store each time it is read, so changes saved by the
			/// clear button show on the next frame.
			/// </summary>
			public PurchaseManager.PurchaseLogData logData{get{return AppKvsManager.user.GetPurchaseLogData(productId);}}
		}

		//-----------------------------------------------------------
		private Vector2[] scrolls = new Vector2[2];
		private ApiAccessRapper rapper = new ApiAccessRapper();
		/// <summary>
		/// Null means not requested yet; the list is created before its request, so later
		/// selections don't fetch the products again.
		/// </summary>
		private List<ProductData> allProductList;
		/// <summary>
		/// Like allProductList, this is requested only on the first Select and filled by the
		/// response callback.
		/// </summary>
		private List<string> avaiablePurchaseIdList;

		//-----------------------------------------------------------
		public DebugMenuContents_Purchase()
		{
		}

		//-----------------------------------------------------------
		///	<summary>
		///	名称.
		///	</summary>
		public override string	Name	{get{return "Purchase";}}


		//-----------------------------------------------------------
		///	<summary>
		///	初期化.
		///	</summary>
		public override void	Initialize()
		{
			Priority = 9;
		}

		//-----------------------------------------------------------
		///	<summary>
		///	選択時.
		///	</summary>
		public override void	Select()
		{
			// コンテンツ用のスクロールをリセットしておく.
			for (int i = 0; i < scrolls.Length; i++)
			{
				// Both scroll positions go back to the top each time the page is selected.
				scrolls[i] = Vector2.zero;
			}

			// 商品一覧と、保持している状態の一覧を取っておく.
			if (null == allProductList)
			{
				allProductList = new List<ProductData>();
				rapper.RequestApiAccess("stoneShop/list", null,
						delegate(ServerAccess _access, AppData _data)
						{
							var productsData = _data["action"]["products"];
							foreach (AppData singleData in productsData)
							{
								// Entries without product_id are skipped, and sales_schedule_id is
								// cast straight to int.
								if (singleData.ContainsKey("product_id"))
								{
									ProductData addData;
									addData.productId = (string)singleData["product_id"];
									addData.salesId = (int)singleData["sales_schedule_id"];
									allProductList.Add(addData);
								}
							}

						});
			}

			if (null == avaiablePurchaseIdList)
			{
				avaiablePurchaseIdList = new List<string>();
				rapper.RequestApiAccess("purchase/list/available", null,
						delegate(ServerAccess _access, AppData _data)
						{
							var productsData = _data["action"];
							// The list stays empty when the response has no purchase_ids key.
							if (productsData.ContainsKey("purchase_ids"))
							{
								foreach (AppData singpleData in productsData["purchase_ids"])
								{
									avaiablePurchaseIdList.Add((string)singpleData);
								}
							}
						});
			}
		}

		//-----------------------------------------------------------
		///	<summary>
		///	ヘッダーを描画.
		///	</summary>
		public override void	DrawHeader()
		{
		}

		//-----------------------------------------------------------
		///	<summary>
		///	内容を描画.
		///	</summary>
		public override void	DrawContents(Rect area)
		{
			GUIStyle style = new GUIStyle(GUI.skin.box);

			// 課金強制ﾌﾗｸﾞの参照と、ﾎﾞﾀﾝまで描画.
			if (null != PurchaseManager.instance)
			{
				bool isForce = PurchaseManager.instance.isForcePurchase;
				if (GUILayout.Button("Force Purchase " + isForce))
				{
					// The button passes the opposite of the current flag, so each press toggles
					// force purchase.
					PurchaseManager.instance.DebugForcePurchase(!isForce);
				}
			}

			// Kvsのpurchase_logにSalseIdが存在するとsalseで引っかかるので消しておく.
			if (GUILayout.Button("ローカル保存のsalesIdを削除"))
			{
				foreach(var singpleData in allProductList)
				{
					PurchaseManager.PurchaseLogData clearNoSalesID = singpleData.logData;
					// Each log is written back with salesId 0 while its purchaseId, status and
					// last transaction id are kept, so only the stored sales id changes.
					AppKvsManager.user.SavePurchaseLogData(clearNoSalesID.productId, 0,
								clearNoSalesID.purchaseId, (int)clearNoSalesID.status, clearNoSalesID.lastSubmittedTransactionId);
				}
			}

			// 購入状態一覧の配置.
			GUILayout.Label("商品Id\t保持salesId\tpurcahse_id\tStatus");
			// Each row is tab-separated in the same column order as the header label above.
			scrolls[0] = GUILayout.BeginScrollView(scrolls[0], style, GUILayout.Height(70));
			foreach(var singpleData in allProductList)
			{
				PurchaseManager.PurchaseLogData logData = singpleData.logData;
				GUILayout.Label(string.Format("{0}\t{1}\t{2}\t{3}", singpleData.productId, logData.salesID, logData.purchaseId, logData.status));
			}
			GUILayout.EndScrollView();

			// 残留購入ID.
			scrolls[1] = GUILayout.BeginScrollView(scrolls[1], style, GUILayout.Height(80));

			GUILayout.Label("残留中のpurchaseID一覧", style);
			// Shows the IDs gathered from the available-purchase response.
			foreach(var singpleData in avaiablePurchaseIdList)
			{
                GUILayout.Label(singpleData);
			}

			GUILayout.EndScrollView();
		}
	}
	//-----------------------------------------------------------
}

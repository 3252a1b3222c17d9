/*
 * Keeps one shared list of products on sale, rebuilt from server data by SetProductInfo and set
 * back to null by Reset.
 */
using System.Collections.Generic;

/// <summary>
/// 課金の情報（Cache.purchase）. サーバから受け取った販売中の商品.
/// </summary>
public class PurchaseBase
{
	private static PurchaseBase _instance = new PurchaseBase();

	public static PurchaseBase instance
	{
		get { return _instance; }
	}

	/// <summary>販売中の商品. 読み込む前は null.</summary>
	public AppProductInfo[] productInfo { get; private set; }

	/// <summary>stoneShop/list の products から作る.</summary>
	public void SetProductInfo(AppData products)
	{
		var list = new List<AppProductInfo>();
		// Null input still yields an empty array, so productInfo is null only before a load or
		// after Reset.
		if (products != null)
		{
			foreach (AppData product in products)
			{
				if (product.ContainsKey("product_id"))
				{
					list.Add(new AppProductInfo(product));
				}
			}
		}
		productInfo = list.ToArray();
	}

	public void Reset()
	{
		productInfo = null;
	}
}

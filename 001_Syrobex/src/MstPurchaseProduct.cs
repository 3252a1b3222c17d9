/// <summary>
/// 課金パック(m_purchase_product)の一行。ストアの商品IDとプラットフォーム毎にある。
/// </summary>
public class MstPurchaseProduct
{
	public AppData appData { get; private set; }		// 親から受け取ったDictionaryデータ
	public string productId	{ get { return (string)appData["product_id"]; } }	// ストアの商品ID
	/// <summary>
	/// A product is identified by productId together with platform, so the same store ID can appear
	/// once per platform.
	/// </summary>
	public string platForm	{ get { return (string)appData["platform"]; } }		// "android" など
	public int getItemCount	{ get { return (int)appData["get_item_count"]; } }	// 購入で得る個数

	public MstPurchaseProduct( AppData appData )
	{
		this.appData = appData;
	}
}

/// <summary>
/// ショップ API のリクエスト定義
/// </summary>
public static class GameWebAPI
{
	/// <summary> shop/lineup </summary>
	public static class ShopLineupRequest
	{
		/// <summary> "type" に送るショップ種別 </summary>
		public enum ShopType
		{
			/// <summary> イベントのポイント交換(継続ポイント)ショップ </summary>
			EVENT = (int)AppDefine.SHOP_TYPE.CONTINUATION,
		}
	}

	/// <summary> shop/buy </summary>
	public static class ShopBuyRequest
	{
		/// <summary> "type" に送るショップ種別 </summary>
		public enum ShopType
		{
			/// <summary> イベントのポイント交換(継続ポイント)ショップ </summary>
			EVENT = (int)AppDefine.SHOP_TYPE.CONTINUATION,
		}
	}
}

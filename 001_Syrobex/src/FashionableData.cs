using UnityEngine;
/// <summary>
/// オシャレ必要なデータ.
/// </summary>
public class FashionableData
{
	/// <summary>
	/// 初期化処理.
	/// </summary>
	/// <param name="mstItemData">Mst item data.</param>
	/// <param name="itemCount">Item count.</param>
	public FashionableData(MstItemData mstItemData, int itemCount)
	{
		// itemCount is the number of items owned. SetItemCount replaces it after items are spent,
		// and the object is shared with the fashionable view.
		this.mstItemData = mstItemData;
		this.itemCount = itemCount;
	}

	/// <summary>
	/// Fashionableアイテムのマスタデータ.
	/// </summary>
	/// <value>The mst item data.</value>
	public MstItemData mstItemData{ get; private set; }

	/// <summary>
	/// Fashionableアイテムの所持数.
	/// </summary>
	/// <value>The item count.</value>
	public int itemCount { get; private set; }

	/// <summary>
	/// Fashionableアイテムの数を変更する
	/// </summary>
	/// <param name="itemCount">変更する数</param>
	public void SetItemCount(int itemCount) {
		this.itemCount = itemCount;
	}
}

using System.Collections.Generic;

/// <summary>
/// マスタデータパック.
/// </summary>
public partial class MasterDataPack
{
    /// <summary>
    /// スタジオ家具データ.
    /// </summary>
    public IDictionary<int, MstStudioFurnitureData> furniture
    {
        get { return GetMasterData(ref _furniture, "m_furniture", "item_id"); }
    }

    /// <summary>
    /// アイテムIDより家具データ取得
    /// </summary>
    /// <param name="itemId">アイテムID.</param>
    /// <returns>家具データ</returns>
    public MstStudioFurnitureData GetFurnitureData(int itemId)
    {
        // Returns null for an unknown item ID instead of throwing.
        return furniture.ContainsKey(itemId) ? furniture[itemId] : null;
    }
}

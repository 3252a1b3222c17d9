/*
 * Holds one drawing entry read from an AppData row. When the entry is tied to a growth group, the
 * constructor pulls that group's rows from Cache.mst and builds a de-duplicated list of their
 * sizes, so that growth data must already be loaded when these rows are built.
 */
using UnityEngine;
using System.Collections;using System.Collections.Generic;

public class MstDrawingItemData {
	/// 抽選グループID
	public int drawingItemId { get; private set;}

	public int drawingGrowthItemId { get; private set; }

	/// アイテムID
	public int itemId { get; private set;}

	public int num { get; private set;}

	/// %
	public int rate { get; private set;}

	public List<MstDrawingGrowthItemData> drawingGrowthItemList { get; private set; }

	public List<string> growthItemSizeList {get; private set; }

	public MstDrawingItemData(AppData appData) {
		this.drawingItemId = (int)appData["drawing_item_id"];
		this.drawingGrowthItemId = (int)appData["drawing_growth_item_id"];
		this.num = (int)appData["num"];
		this.itemId = (int)appData["item_id"];
		this.rate = (int)appData["rate"];
        
		// A zero growth id leaves both drawingGrowthItemList and growthItemSizeList null.
		if(drawingGrowthItemId != 0){//成長するアイテムの場合
			drawingGrowthItemList = Cache.mst.GetDrawingGrowthItemList(drawingGrowthItemId);

			growthItemSizeList = new List<string>();
			//サイズだけのリスト作成
			foreach(MstDrawingGrowthItemData itemData in drawingGrowthItemList){
				// Contains keeps only the first occurrence of each size, in row order, so sizes S,
				// M, S give S, M.
				if(!growthItemSizeList.Contains(itemData.size)) growthItemSizeList.Add(itemData.size);
			}
		}
	}

	public MstItemData itemData{
		get{
			return Cache.mst.GetItemData (itemId);
		}
	}
}

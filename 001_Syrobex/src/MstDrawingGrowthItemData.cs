/*
 * Holds one row of growth-item drawing data, copying its id, size label, count and rate out of the
 * AppData row when it is constructed.
 */
using UnityEngine;

public class MstDrawingGrowthItemData {
	public MstDrawingGrowthItemData(AppData appData) {
		this.drawingGrowthItemId = (int)appData["drawing_growth_item_id"];
		this.size = (string)appData["size"];
		this.num = (int)appData["num"];
		this.rate = (int)appData["rate"];
	}
	public int drawingGrowthItemId { get; private set;}
	public string size { get; private set;}
	public int num { get; private set;}
	public int rate { get; private set;}
}

/*
 * Holds a motion master row read from an AppData row. The name and icon come from the linked item
 * when one exists. Otherwise they come from the StudioMotionSetting entry for motionId, and
 * display order comes from Cache.mst.
 */
using System;
using UnityEngine;

public class MstMotionData {
	public int itemId;
    public int motionId;
	
    #region Properties
	private MstItemData _item;
    public MstItemData item{
		get{
			// The lookup runs only while _item is null, so an item id with no match is looked up
			// again on every access.
			if(_item == null){
				_item = Cache.mst.GetItemData(itemId);
			}
			return _item;
		}
	}
	public string itemName{
		get{
			if(item != null){
				return item.itemName;
			}
			return Syrobex.SyrobexScriptableObject<Syrobex.StudioMotionSetting>.Instance.GetMotion(motionId).keyword;
		}
	}
	public string iconFileName{
		get{
			if(item != null){
				return item.imageName;
			}
			// For example, a motion keyword "Wave" gives the path
			// "studio/motion_thumb/action_wave.png", because the keyword is lowercased first.
			return string.Format("studio/motion_thumb/action_{0}.png",Syrobex.SyrobexScriptableObject<Syrobex.StudioMotionSetting>.Instance.GetMotion(motionId).keyword.ToLower());
		}
	}
	
	public int orderNo{
		get{
			return Cache.mst.GetMotionOrder(motionId);
		}
	}
    #endregion
    public MstMotionData () {
    }
	public MstMotionData (AppData appData) {
		itemId = (int)appData["item_id"];
        motionId = (int)appData["motion_id"];
	}
	
}

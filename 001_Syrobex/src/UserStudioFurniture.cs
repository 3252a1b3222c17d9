/*
 * Holds one studio furniture set: its number, name, background item and the list of placed
 * furniture. UpdateData replaces everything from server data, fills in a default name when it is
 * empty, and sets isEmpty from layout_count and the background id. GetSettingObjectCountData
 * counts the placed pieces for each item id.
 */
using System.Collections.Generic;
using UnityEngine; 
public class UserStudioFurniture
{
	public int furnitureSetId;
	public int backGroundItemId;
	public List<LayoutData> layoutData = new List<LayoutData>();
	public string setName = string.Empty;

	public bool isEmpty {
		get;
		private set;
	}

	public string listIconImageName{
		// D4 pads the id to four digits, so set 12 gives "local_img/studio_set/0012.png".
		get{ return string.Format ("local_img/studio_set/{0:D4}.png", furnitureSetId); }
	}


	public UserStudioFurniture()
	{
	}

	/// <summary>
	///  現在配置モノ情報取得
	/// </summary>
	/// <returns>The setting object count data.</returns>
	public Dictionary<int,int> GetSettingObjectCountData()
	{
		Dictionary<int, int> countDataDic = new Dictionary<int, int> ();
		foreach (LayoutData ld in this.layoutData) 
		{
			if (countDataDic.ContainsKey (ld.itemId)) {
				// For example, placed items 5, 5 and 8 give {5: 2, 8: 1}.
				countDataDic [ld.itemId]++;
			} else {
				countDataDic.Add (ld.itemId, 1);
			}
		}
		return countDataDic;
	}
		
	public void UpdateData(AppData appData)
	{
		this.furnitureSetId = (int)appData ["furniture_set_no"];
		this.setName  = (string)appData ["name"];
		// An empty or missing name becomes a default built from the set number, such as "スタジオセット3"
		// for set 3.
		if( string.IsNullOrEmpty( this.setName ) ){
			this.setName = string.Format( "スタジオセット{0}",this.furnitureSetId);
		}
		this.backGroundItemId = (int)appData ["bg_item_id"];

		this.layoutData.Clear();

		if (appData.ContainsKey ("layout")) {
			foreach (AppData wk in appData["layout"]) {
				var newLd = new LayoutData (wk);
				this.layoutData.Add (newLd);
			}
		}

		// The count comes from "layout_count", not from the parsed layout list.
		int layoutLen = (int)appData ["layout_count"];

		// The set counts as empty only when that count is zero and the background id equals this
		// fixed item id.
		this.isEmpty = (0 == layoutLen && 10000001 == this.backGroundItemId );
	}

	public void ResetData()
	{
	}


	#region -- 内部データ

	public class LayoutData
	{
		public int furnitureSetId;
		public int layoutNo;
		public int baseLayoutNo;
		public int itemId;
		public int posX;
		public int posY;
		public LayoutData(AppData data)
		{
			this.furnitureSetId = (int)data ["furniture_set_no"];
			this.layoutNo = (int)data ["layout_no"];
			this.baseLayoutNo = (int)data ["base_layout_no"];
			this.itemId = (int)data ["item_id"];
			this.posX = (int)data ["pos_x"];
			this.posY = (int)data ["pos_y"];
		}

		/// <summary>
		/// Layouts built here have furnitureSetId 0 and leave baseLayoutNo at its default of 0.
		/// </summary>
		public LayoutData(int lno, int itemid, int posx, int posy)
		{
			this.furnitureSetId = 0;
			this.layoutNo = lno;
			this.itemId = itemid;
			this.posX = posx;
			this.posY = posy;
		}

		public MstStudioFurnitureData furniture{
			get { return Cache.mst.GetFurnitureData(this.itemId); }
		}

		public override string ToString()
		{
			return string.Format ("[setID={0}, itemId={1}, pos=({2},{3})]", this.furnitureSetId, this.itemId, this.posX, this.posY);
		}
	}
	#endregion -- 内部データ
}

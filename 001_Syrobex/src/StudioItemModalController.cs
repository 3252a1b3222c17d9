using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Detail of one studio furniture piece: the item with the count owned, its name and text, its size
/// in cells and how many of it are placed now.
/// </summary>
public class StudioItemModalController : ModalController
{
	[SerializeField, DisplayName("アイテム")]
	private ItemDataView itemView = null;
	[SerializeField, DisplayName("名前")]
	private Text txtName = null;
	[SerializeField, DisplayName("説明")]
	private Text txtDescription = null;
	[SerializeField, DisplayName("大きさ")]
	private Text txtSize = null;
	[SerializeField, DisplayName("配置数")]
	private Text txtSettingNum = null;

	public void SetData(UserItemDataBase userItem)
	{
		MstItemData item = userItem.itemData;
		itemView.InitItemData(item, userItem.itemCount, null, null);
		txtName.SetLabel(item.itemName);
		txtDescription.SetLabel(item.description);
		MstStudioFurnitureData furniture = Cache.mst.GetFurnitureData(userItem.itemId);
		txtSize.SetLabel(furniture != null ? string.Format("{0}×{1}", furniture.sizeX, furniture.sizeY) : string.Empty);
		int settingNum;
		StudioManager.instance.GetSettingObjectCountData().TryGetValue(userItem.itemId, out settingNum);
		txtSettingNum.SetLabel(settingNum);
	}
}

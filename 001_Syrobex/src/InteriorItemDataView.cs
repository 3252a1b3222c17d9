/*
 * Selectable list tile for one interior item that shows its icon and passes taps to a callback.
 * The two Init overloads differ only in selection: one passes the given flag to Selected, while
 * the other clears it through SetSelect, which sets gmoSelected and isSelect directly.
 */
using UnityEngine;

public class InteriorItemDataView : SelectListItemView
{
	[SerializeField]
	[DisplayName("アイコン")]
	private GameImageView iconImage;

	private System.Action<InteriorItemDataView> downAction;

	private MstItemData masterData;

	public MstItemData itemData
	{
		get
		{
			return masterData;
		}
	}

	public int ResourceId
	{
		get
		{
			// Without master data ResourceId returns 0 and itemName returns an empty string.
			return (masterData == null) ? 0 : masterData.resourceId;
		}
	}

	public string itemName
	{
		get
		{
			return (masterData == null) ? string.Empty : masterData.itemName;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		selectText.SetLabel(AppTextData.GetText("Apartment", 1420));
	}

	public void Init(UserItemDataBase data, bool selected, System.Action<InteriorItemDataView> _downAction = null)
	{
		downAction = _downAction;
		// Null data looks up item id 0, and the icon is loaded only when that lookup finds master
		// data.
		masterData = Cache.mst.GetItemData((data != null) ? data.itemId : 0);
		if (masterData != null && iconImage != null)
		{
			iconImage.LoadImage(DEFINE_FILE.IMAGE_TYPE.INTERIOR_ITEM, masterData.resourceId);
		}
		Selected(selected);
	}

	public void Init(UserItemDataBase data, System.Action<InteriorItemDataView> _downAction = null)
	{
		downAction = _downAction;
		masterData = Cache.mst.GetItemData((data != null) ? data.itemId : 0);
		if (masterData != null && iconImage != null)
		{
			iconImage.LoadImage(DEFINE_FILE.IMAGE_TYPE.INTERIOR_ITEM, masterData.resourceId);
		}
		SetSelect(false);
	}

	public override void OnButtonDown()
	{
		if (downAction != null)
		{
			downAction(this);
		}
	}

	public void SetSelect(bool isSelected)
	{
		gmoSelected.SafeActive(isSelected);
		isSelect = isSelected;
	}
}

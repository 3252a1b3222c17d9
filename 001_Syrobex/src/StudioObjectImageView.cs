/*
 * A studio item built from furniture master data: InitFurniture loads the image, copies size, item
 * id and top height, sizes the top slots to span the item's width, and moves and resizes the child
 * grid to match. It also sets stackability from the furniture type. SetButtonActive toggles input
 * through the raycaster.
 */
using UnityEngine;

public class StudioObjectImageView : StudioObject {

	[Header("ImageViewとしての設定")]
	[SerializeField] private GameImageView imageView	= null;
	[SerializeField] private UnityEngine.UI.GraphicRaycaster rayCaster 	= null;

	private	bool 	_isStackable = false;

	public override bool isStackable {
		get {return _isStackable;}
	}
	

	public void InitFurniture(MstStudioFurnitureData furnitureData) {
		if (imageView != null) {
			imageView.LoadImageName(furnitureData.fileName);
		}
		_sizeX 		= furnitureData.sizeX;
		_sizeY 		= furnitureData.sizeY;
		itemId 		= furnitureData.itemId;
		itemHeight 	= furnitureData.baseHeight;
		// Integer division: a 2-wide item has 3 slots of 172/3 = 57.
		_upperGridSize = 86*sizeX/sizeXOnObject;
		if (childGridGroup != null) {
			Vector2 trn = childGridGroup.transform.localPosition;
			trn.y = itemHeight - 20;
			childGridGroup.transform.localPosition = trn;
			var size = childGridGroup.cellSize;
			size.x = _upperGridSize;
			childGridGroup.cellSize = size;
		}
		_isStackable = furnitureData.stackableType == AppDefine.FURNITURE_SATCKABLE_TYPE.STACKABLE;
	}
	public override void SetButtonActive(bool isActive) {
		if (rayCaster != null) {
			rayCaster.enabled = isActive;
		}
	}
}

/*
 * Shows a wish's item icon and an optional ribbon. SetData looks up the wish in master data and
 * returns without changing anything when the id is unknown; otherwise it positions this view and
 * fills in the icon.
 */
#region Namespace

using UnityEngine;

#endregion // Namespace

public class ApartmentWishView : PrefabBehaviour
{
	#region Functions

	[SerializeField]
	private ItemDataView	iconView;
	[SerializeField]
	private GameObject     gmoRibbon;
	[SerializeField]
	private	Vector2	offset	= new Vector2(-15.0f, 15.0f);
	
	public void SetData(int wishId, bool isRibbon )
	{
		MstWishData	data	= Cache.mst.GetWishData(wishId);
		if( data == null )	return;
		
		// Anchors the view half its width to the left and half its height up, plus the offset. For
		// example, size (100, 60) with the default offset (-15, 15) gives (-65, 45).
		rectTransform.anchoredPosition = new Vector2( - (rectTransform.sizeDelta.x * 0.5f), rectTransform.sizeDelta.y * 0.5f) + offset;
		if( iconView != null )	iconView.InitItemData(data.itemData, null, null);
		gmoRibbon.SafeActive(isRibbon);

	}
	#endregion // Functions
}

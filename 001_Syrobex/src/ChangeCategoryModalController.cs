/*
 * Fills a grid with one selectable view for each growth item whose category id is between 1 and
 * 12, and highlights the view whose category matches selectCategoryId. Picking a view passes a
 * closure to HideModal that hands the chosen item to the caller's onClick.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// カテゴリ変更モーダルのコントローラです.
/// </summary>
public class ChangeCategoryModalController : ModalController
{

	[SerializeField] GridLayoutGroup layoutGroup;

	/// <summary>
	/// セットデータ.
	/// </summary>
	public void SetData( int selectCategoryId, System.Action<MstGrowthItemData> onClick )
	{
		// Only categories 1 to 12 inclusive are kept from the lookup's result.
		var categories = Cache.mst.GetGrowthItemDatas(
			"SS")
			.Where( item => 1 <= item.categoryId && 12 >= item.categoryId )
			.ToList();

		categories.ForEach( itemData =>
	{
		var mstData = Cache.mst.GetItemData( itemData.itemId );

		PrefabBehaviour.Load<BirthdaySelectView>( "Prefabs/Commu/Parts/BirthdaySelectView" , layoutGroup.transform , ( view ) =>
		{
				view.SetData( mstData, itemData.categoryId, itemData.categoryId == selectCategoryId , 
				() =>
{

	// onClick is not called directly; it is wrapped and given to HideModal as its completion
	// action.
	HideModal( () => onClick( itemData ) );
}

);

view.gameObject.SetActive( true );
});
} );
	}
}

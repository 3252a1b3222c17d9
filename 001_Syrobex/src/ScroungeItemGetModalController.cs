/*
 * Shows the items received from handouts. SetData turns the sharer array into UserParamData
 * entries and reads the received item rows. On instantiation the modal shows the item icon, its
 * name and the total count, plus one row for each sharer, capped at a display limit with a final
 * row for the rest.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScroungeItemGetModalController : ModalController
{
	[SerializeField, DisplayName("アイテムアイコン")]
	GameImageView imgGetItemIcon;

	[SerializeField, DisplayName("アイテムテキスト")]
	Text txtGetItemName;

	[SerializeField, DisplayName("アイテム数")]
	Text txtGetItemNum;

	[SerializeField, DisplayName("おすそ分けしてくれた人一覧親")]
	Transform gmoHandoutPeopleParent;

	public int itemId = 0;

	public int itemType = 0;

	public int itemGetNum;

	/// <summary>
	/// SetData appends to this list and never clears it.
	/// </summary>
	public List<UserParamData> userParamList = new List<UserParamData>();

	public void SetData(AppData sharingAppData, AppData getItemAppData)
	{
		foreach ( AppData ad in sharingAppData.getArray )
		{
			UserParamData userParam = new UserParamData( ad );
			userParamList.Add( userParam );
		}

		AppData result_handout = getItemAppData["item"]; // 取得したおすそ分けアイテムデータを取得
		foreach ( AppData ad in result_handout.getArray )
		{
			// Every row overwrites itemId and itemType, so the last row's item is the one
			// displayed, while num is summed over all rows. For example, rows of 2 and 3 give 5.
			itemId = (int)ad["item_id"];
			itemType = (int)ad["item_type"];
			itemGetNum += (int)ad["num"];
		}
	}

	protected override void ViewActionInstantiate()
	{
		MstItemData itemData = Cache.mst.GetItemData(itemId);	// アイテムデータを取得
		imgGetItemIcon.LoadImageName(itemData.imageName);
		txtGetItemName.SetLabel(itemData.itemName);
		txtGetItemNum.SetLabel(itemGetNum);


		// Counts the rows created so far, so the display limit can be checked.
		int count = 0;  // 人数を数える直接数値を取るのはあまり
		foreach ( UserParamData userParam in userParamList )
		{
			// データビュー一覧作成
			PrefabBehaviour.Load<HandoutPeopleDataView>( "Prefabs/Commu/Parts/HandoutPeopleDataView" , gmoHandoutPeopleParent , ( view ) =>
			{
				view.SetLabel( userParam.nickName );
				view.ViewWillApper();
			} );

			count++;
			// 表示制限
			if( count >= AppDefine.SCROUNGE_RECEIVE_USER_DISPMAX && userParamList.Count > AppDefine.SCROUNGE_RECEIVE_USER_DISPMAX )
			{
				PrefabBehaviour.Load<HandoutPeopleDataView>( "Prefabs/Commu/Parts/HandoutPeopleDataView" , gmoHandoutPeopleParent , ( view ) =>
				{
					view.SetLabel( string.Format( "ほか{0}人" , userParamList.Count - AppDefine.SCROUNGE_RECEIVE_USER_DISPMAX ));
					view.ViewWillApper();
				} );
				break;
			}
		}

		base.ViewActionInstantiate();
	}
}

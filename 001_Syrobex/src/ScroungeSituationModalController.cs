/*
 * Shows the user's current scrounge status from the cached scrounge information. It displays the
 * item icon and name, how many items have been received against the item's receive maximum, and
 * the time left until the receive end. Without scrounge information, the labels are left as they
 * are and only the base setup runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScroungeSituationModalController : ModalController
{
	[SerializeField, DisplayName("アイテムアイコン")]
	GameImageView imgItemIcon;

	[SerializeField, DisplayName("アイテムテキスト")]
	Text txtItemName;

	[SerializeField, DisplayName("貰えたアイテムテキスト")]
	Text txtGetItemNum;

	[SerializeField, DisplayName("貰るアイテム上限テキスト")]
	Text txtGetItemLimit;

	[SerializeField, DisplayName("残り時間")]
	Text txtLimitTime;

	protected override void ViewActionInstantiate()
	{
		UserScroungeInformationData scroungeData = Cache.user.scroungeInformation;
		if (scroungeData == null)
		{
			base.ViewActionInstantiate();
			return;
		}
		MstItemData item = Cache.mst.item[scroungeData.itemId];

		imgItemIcon.LoadImageName( item.imageName );
		txtItemName.SetLabel( item.itemName );

		var mstItem = scroungeData.GetGrowthItem();

		int max = mstItem.GetReceiveMax();

		// The received count is derived from the remaining count. For example, a maximum of 10
		// with 4 remaining shows "6個".
		int received = max - scroungeData.reminingNum;

		txtGetItemNum.SetLabel( string.Format( "{0}個" , received ) );
		txtGetItemLimit.SetLabel( max );

		// Only the hours and minutes of the remaining time are passed to text 1001.
		var time = AppDateTime.LimitTime( scroungeData.receiveEndData );
		txtLimitTime.SetLabel( string.Format( AppTextData.GetText( "Friend" , 1001 , time.Hours , time.Minutes ) ) );

		base.ViewActionInstantiate();

	}

	/// <summary>
	/// バックボタンで閉じる処理
	/// </summary>
	public override void OnCancelButton()
	{
		HideModal();
	}
}

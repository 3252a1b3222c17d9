/*
 * Holds one stamp slot of a login bonus, whose item group id is the key into
 * Cache.mst.loginBonsuItem. dispLoginBonusItem takes the first entry of that group for display.
 */
using System.Collections.Generic;

public class MstLoginBonusStampData
{
	/// <summary>
	/// Private key into the item group lookup, exposed only through the two item properties below.
	/// </summary>
	int loginBonusItemId;

	public MstLoginBonusStampData( AppData appData )
	{
		loginBonusId = ( int )appData[ "login_bonus_id" ];
		stampNo = ( int )appData[ "stamp_no" ];
		positonNo = ( int )appData[ "position_no" ];
		loginBonusItemId = ( int )appData[ "login_bonus_item_id" ];
	}

	public int loginBonusId{ get; private set; }
	public int stampNo{ get; private set; }
	public int positonNo{ get; private set; }

	public MstLoginBonusItemData dispLoginBonusItem
	{
		get
		{
			List<MstLoginBonusItemData> itemDatas = allLoginBonusItem;
			if ( itemDatas != null &&
				 itemDatas.Count > 0 )
			{
				return itemDatas[ 0 ];
			}
			return null;
		}
	}

	public List<MstLoginBonusItemData> allLoginBonusItem
	{
		get
		{
			if( Cache.mst.loginBonsuItem.ContainsKey( loginBonusItemId ) )
			{
				return Cache.mst.loginBonsuItem[ loginBonusItemId ];
			}
			return null;
		}
	}
}

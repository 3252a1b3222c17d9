/*
 * Holds one reward item of a login bonus item group. The item property resolves itemId against
 * Cache.mst.item on each read and gives null for an unknown id.
 */
using UnityEngine;

public class MstLoginBonusItemData
{
	public int loginBonusItemId;
	public int itemId;
	public int itemNum;

	public MstLoginBonusItemData( AppData appData )
	{
		loginBonusItemId = ( int )appData[ "login_bonus_item_id" ];
		itemId = ( int )appData[ "item_id" ];
		itemNum = ( int )appData[ "num" ];
	}

	public MstItemData item
	{
		get
		{
			if( Cache.mst.item.ContainsKey( itemId ) )
			{
				return Cache.mst.item[ itemId ];
			}
			return null;
		}
	}
}

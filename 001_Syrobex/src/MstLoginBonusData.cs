/*
 * Describes one login bonus campaign read from an AppData row and links it by id to the stamp,
 * item and character data held in Cache.mst. The stamp list is looked up by loginBonusId, and the
 * item list is flattened from the item groups of those stamps. The bonus type sets the sort
 * position and picks which modal prefab opens. For the birthday type, GetPrefabPath can also
 * register that prefab's asset bundle before it returns the path.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MstLoginBonusData
{
	public MstLoginBonusData( AppData appData )
	{
		loginBonusId = ( int )appData[ "login_bonus_id" ];
		loginBonusTypeNum = ( int )appData[ "login_bonus_type" ];
		// Only the last two decimal digits choose the enum value, so a stored 103 and a stored 3
		// give the same type, while loginBonusTypeNum keeps the raw number.
		loginBonusType = SystemUtility.ConvertEnumVaule<AppDefine.LOGIN_BONUS_TYPE>( loginBonusTypeNum % 100 );
		loginBonusCharaId = ( int )appData[ "login_bonus_chara_id" ];
		
		stampSeriesId = ( int )appData[ "stamp_series_id" ];
		repeat_flg = ( bool )appData[ "repeat_flg" ];
		resource = ( string )appData[ "resource" ];
		startDate = ( DateTime )appData[ "valid_from" ];
		endDate = ( DateTime )appData[ "valid_to" ];
	}
	
	public int loginBonusId{ get; private set; }
	public AppDefine.LOGIN_BONUS_TYPE loginBonusType{ get; private set; }
	public int loginBonusTypeNum{ get; private set; }

	/// ログインボーナス挿入位置
	public int orderParam
	{
		get
		{
			// Types not listed here get 9, which is larger than every listed case.
			switch ( loginBonusType )
			{
				case AppDefine.LOGIN_BONUS_TYPE.BEGINNER:
					return 0;
				case AppDefine.LOGIN_BONUS_TYPE.COMEBACK:
					return 1;
				case AppDefine.LOGIN_BONUS_TYPE.EVENT:
					return 2;
				case AppDefine.LOGIN_BONUS_TYPE.BIRTYDAY:
					return 3;
				case AppDefine.LOGIN_BONUS_TYPE.NORMAL:
					return 4;
				default:
					return 9;
			}
		}
	}
	
	public int stampSeriesId{ get; private set; }
	public bool repeat_flg{ get; private set; }
	public string resource { get; private set; }
	public DateTime startDate { get; private set; }
	public DateTime endDate { get; private set; }
	public string validFrom
	{
		get
		{
			// HH gives the 24-hour clock, so 09:30 and 21:30 print apart.
			return startDate.ToString( "MM月dd日 HH:mm" );
		}
	}

	public string validTo
	{
		get
		{
			return endDate.ToString( "MM月dd日 HH:mm" );
		}
	}
	public bool inValid
	{
		get
		{
			// Both bounds are inclusive, so the bonus counts as valid at exactly its start and end
			// instants.
			return ( startDate <= AppDateTime.Now && AppDateTime.Now <= endDate );
		}
	}

	public string resouceImage
	{
		get
		{
			return string.Format( "login_bonus/{0}.png",
				resource);
		}
	}

	public List<MstLoginBonusStampData> loginBonusStampList
	{
		get
		{
			// Returns null, not an empty list, when no stamps are registered for this id.
			if( Cache.mst.loginBonsuStamp.ContainsKey( loginBonusId ) )
			{
				return Cache.mst.loginBonsuStamp[ loginBonusId ];
			}
			return null;
		}
	}

	public List<MstLoginBonusItemData> loginBonusItemList
	{
		get
		{
			List<MstLoginBonusItemData> itemList = new List<MstLoginBonusItemData>();
			// The result is null only when there is no stamp list. Stamps whose item group is
			// missing are skipped, so an existing stamp list can still give an empty result.
			if ( loginBonusStampList != null )
			{
				foreach ( MstLoginBonusStampData stamps in loginBonusStampList )
				{
					List<MstLoginBonusItemData> items = stamps.allLoginBonusItem;
					if ( items != null )
					{
						itemList.AddRange( items );
					}
				}
				return itemList;
			}
			return null;
		}
	}

	public int loginBonusCharaId{ get; private set; }

	public string GetPrefabPath(bool registBundle = true)
	{
		string prefabPath = string.Empty;

		// Three types share the event modal, and NORMAL and any other type fall through to the
		// default modal.
		switch ( loginBonusType )
		{
			case AppDefine.LOGIN_BONUS_TYPE.BIRTYDAY:
				prefabPath = "Prefabs/Modal/LoginBonus/BirthayLoginBonusModal";
				break;
			case AppDefine.LOGIN_BONUS_TYPE.EVENT:
			case AppDefine.LOGIN_BONUS_TYPE.BEGINNER:
			case AppDefine.LOGIN_BONUS_TYPE.COMEBACK:
				prefabPath = "Prefabs/Modal/LoginBonus/EventLoginBonusModal";
				break;
			default:
				prefabPath = "Prefabs/Modal/LoginBonus/LoginBonusModal";
				break;
		}

		// Passing false returns the path without registering any bundle.
		if ( registBundle )
		{
			RegistAssetBunlde( prefabPath );
		}
		return prefabPath;
	}

	private void RegistAssetBunlde( string path )
	{
		string bundlePath = string.Empty;
		// Only the birthday type gets a bundle path. Other types leave it empty, and registration
		// also needs an existing AssetBundleManager instance.
		switch ( loginBonusType )
		{
			case AppDefine.LOGIN_BONUS_TYPE.BIRTYDAY:
				bundlePath = DEFINE_FILE.ASSET_BUNDLE.BIRTHAY_LOGINBONUS_MODAL_PATH;
				break;
		}

		if ( !string.IsNullOrEmpty( bundlePath ) &&
			 Syrobex.AssetBundleManager.instance != null )
		{
			Syrobex.AssetBundleManager.instance.RegistAssetData( bundlePath, bundlePath, path, Cache.ASSETBUNDLE_CACHE_TYPE.OTHER );
		}
	}

	public MstLoginBonusCharaData loginBonusCharaData
	{
		get
		{
			return Cache.mst.GetLoginBonusChara( loginBonusCharaId );
		}
	}
}

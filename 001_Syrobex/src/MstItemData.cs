/// <summary>
/// Wraps one item master row. Most properties read the AppData row on each access. itemType
/// converts item_type once and caches it, but converts again whenever the cached value is 0.
/// imageName chooses a path by type. Costumes and cards format their character's resourcePrefix
/// with resourceId, and avatars delegate to AvatarItemData. Other types format resourceId when it
/// is positive, else the resource string, and use the string too if that attempt throws. Failed
/// lookups give an empty string. effectData and isLimitedItem query Cache.mst on every read, and
/// isInfinity is false when is_infinity is absent.
/// </summary>
public class MstItemData
{
	//--------------------------
	// Function
	//--------------------------

	// コンストラクタ
	public MstItemData( AppData appData )
	{
		this.appData = appData;
	}

	//--------------------------
	// Get : Set
	//--------------------------

	// 生データ
	public AppData appData
	{ get; private set; }

	// アイテムID
	public int itemId
	{
		get { return (int)this.appData[ "item_id" ]; }
	}
	
	private int _itmType
	{
		get { return (int)this.appData[ "item_type" ]; }
	}

	private AppDefine.ITEM_TYPE _itemType = 0;
	public AppDefine.ITEM_TYPE itemType
	{
		get
		{
			if ( (int)this._itemType == 0 )
			{
				this._itemType = SystemUtility.ConvertEnumVaule<AppDefine.ITEM_TYPE>( this._itmType );
			}
			return _itemType;
		}
	}

	// アイテム名
	public string itemName
	{
		get { return (string)this.appData[ "name" ]; }
	}

	// レアリティ
	public int rareId
	{
		get { return (int)this.appData[ "rarity" ];	}
	}

	// 所持上限
	public int itemMaxHavingCount
	{
		get { return (int)this.appData[ "num_max" ]; }
	}	

	// アイテムの説明文
	public string description
	{
		get { return (string)this.appData[ "description" ]; }
	}

	/// <summary>
	/// アイテムのリソースID(imageName用、resourceではない点注意)
	/// </summary>	
	public string resource
	{
		get { return (string)this.appData[ "resource" ]; }
	}

	/// <summary>
	/// コスチューム、ActionCardの複数枚絵対応のResourceIdを取得する
	/// 画像ファイル名生成に使うにはできのがよくないため、別途取得用関数をつくる
	/// </summary>
	public int resourceId
	{
		get { return (int)this.appData[ "resource" ]; }
	}

	/// <summary>
	/// アイテム数が∞か取得する。
	/// is_infinity は Playerresponse の mst_items にのみ存在
	/// </summary>
	public bool isInfinity
	{
		get { return this.appData.ContainsKey( "is_infinity" ) ? (bool)this.appData[ "is_infinity" ] : false; }
	}

	/// <summary>
	/// ガチャくじ一覧の交換対象アイテムIDを取得
	/// </summary>
	public int extraItemId
	{
		get { return (int)this.appData[ "extra_item_id" ]; }
	}
	
	/// <summary>
	/// itemTypeを基に自動でリソース名をセットしてくれる
	/// </summary>
	public string imageName
	{
		get 
		{
			string imageFormatString = AppUtility.GetItemImageFormat(itemType);
			switch( this.itemType )
			{
				case AppDefine.ITEM_TYPE.COSTUME:
					if( resourceId < 0 )
						return string.Empty;

					if( Cache.mst.costume.ContainsKey(itemId) )
					{
						MstCostumeData mstCostume = Cache.mst.costume[itemId];
						return string.Format(imageFormatString, mstCostume.charaData.resourcePrefix, resourceId );
					}

					return string.Empty;
					
				case AppDefine.ITEM_TYPE.CARD:
					if( resourceId < 0 )
						return string.Empty;

					if( Cache.mst.card.ContainsKey(itemId) )
					{
						MstCardData mstCard = Cache.mst.card[itemId];
						return string.Format( imageFormatString, mstCard.charaData.resourcePrefix, resourceId, 1 );
					}

					return string.Empty;
					
				
				case AppDefine.ITEM_TYPE.AVATAR:
				case AppDefine.ITEM_TYPE.AVATAR_THUMB:
					if( Cache.mst.avatarItemData.ContainsKey( itemId ) )
					{
				        AvatarItemData mstAvatar = Cache.mst.avatarItemData[itemId];
				        return mstAvatar.GetAvatarPartsThumbImage(resourceId);							
					}
					return string.Empty;
					
				default:
					string ret;
					try
					{
						if( resourceId > 0 )
							ret = string.Format(imageFormatString, resourceId);
						else
							ret = string.IsNullOrEmpty( resource ) ? string.Empty : string.Format(imageFormatString, resource);
					}
					catch
					{
						ret = string.IsNullOrEmpty( resource ) ? string.Empty : string.Format(imageFormatString, resource);
					}
					return ret;
			}
		}
		
	}	

	//アイテム効果のID
	public int itemEffectId
	{
		get { return (int)this.appData[ "item_effect_id" ]; }
	}


	/// Itemが持つアイテム効果の毎に効果が異なるため
	/// アイテム効果データを取得する
	public MstItemEffectData effectData
	{
		get
		{
			return Cache.mst.GetItemEffectData( this.itemEffectId );
		}
	}

	/// <summary>
	/// リミテッドアイテムのチェック
	/// </summary>
	public bool isLimitedItem
	{
		get{ return Cache.mst.GetItemScheduleData( this.itemId ) != null; }
	}

	/// <summary>
	/// アイテム情報ダイアログ布プレハブのパスを取得する
	/// </summary>
	public string itemInfoModalPrefabPath
	{
		get{
			switch (this.itemType)
			{
				case AppDefine.ITEM_TYPE.DEGREE:
				// 称号表示
				return "Prefabs/Modal/Degree/DegreeInfoModal";

				default:
				return "Prefabs/Modal/Common/ItemInfoModal";
			}
		}
	}
	//--------------------------
	public bool isItemTypeParameter
	{
		get
		{
			switch( this.itemType )
			{
				case AppDefine.ITEM_TYPE.CHARA_CLOSENESS:
				case AppDefine.ITEM_TYPE.CHARA_FRIENDSHIP:
				case AppDefine.ITEM_TYPE.CARD_LUCK:
					return true;

				default:
					return false;
			}
		}
	}
}

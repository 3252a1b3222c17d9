/*
 * Holds one avatar item's master fields, read from and written back to an AppData map, and builds
 * that item's image names. GetAvatarPartsImage and GetAvatarPartsThumbImage pick a format string
 * by category, and for accessories by sub-category. They fill it with the passed resource id, or
 * with the one from the item master when none is passed. isSelect and setNo are not stored in the
 * map; they carry picker selection state and are reset by UpdateData and by reading appData.
 */
using UnityEngine;

public class AvatarItemData
{
	public int itemId;
	public int categoryId;
	public int subCategoryId;
	public string description;
	public string resource;
	public bool isSelect;
	public int setNo;
	public int orderNo;

	public AvatarItemData(AppData appData)
	{
		// A null map leaves every field at its default (0, null, false).
		if (appData == null)
		{
			return;
		}

		UpdateData(appData);
	}

	public void UpdateData(AppData appData)
	{
		if (appData == null)
		{
			return;
		}

		// Each cast expects its key to be present and to hold a value of the matching type.
		itemId = (int)appData["item_id"];
		categoryId = (int)appData["category_id"];
		subCategoryId = (int)appData["sub_category_id"];
		description = (string)appData["description"];
		resource = (string)appData["resource"];
		// Selection state is not read from the map, so reloading an item clears it.
		isSelect = false;
		setNo = 0;
		orderNo = (int)appData["order_no"];
	}

	public string name
	{
		get
		{
			// Looks the display name up in the item master by itemId on every read.
			return Cache.mst.item[itemId].itemName;
		}
	}

	/// <summary>
	/// パーツデータごとのイメージを取得
	/// </summary>
	public string GetAvatarPartsImage(int resourceId = 0)
	{
		string imageUrl = string.Empty;

		// A category, or accessory sub-category, not listed here leaves imageUrl empty, and
		// string.Format then returns an empty string.
		switch ((AppDefine.AVATAR_PARTS_CATEGORY)categoryId)
		{
			case AppDefine.AVATAR_PARTS_CATEGORY.BODY:
			{ 
				imageUrl = DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.AVATAR_PARTS_BODY];
			}
			break;
			case AppDefine.AVATAR_PARTS_CATEGORY.CLOTHES:
			{ 
				imageUrl = DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.AVATAR_PARTS_CLOTHES];
			}
			break;
			case AppDefine.AVATAR_PARTS_CATEGORY.ACCE:
			{
				switch ((AppDefine.AVATAR_PARTS_ACCE_CATEGORY)subCategoryId)
				{
					case AppDefine.AVATAR_PARTS_ACCE_CATEGORY.HEAD:
					{ 
						imageUrl = DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.AVATAR_PARTS_ACCE_HEAD];
					}
					break;
					case AppDefine.AVATAR_PARTS_ACCE_CATEGORY.FACE:
					{ 
						imageUrl = DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.AVATAR_PARTS_ACCE_FACE];
					}
					break;
					case AppDefine.AVATAR_PARTS_ACCE_CATEGORY.NECK:
					{ 
						imageUrl = DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.AVATAR_PARTS_ACCE_NECK];
					}
					break;
					case AppDefine.AVATAR_PARTS_ACCE_CATEGORY.HAND:
					{ 
						imageUrl = DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.AVATAR_PARTS_ACCE_HAND];
					}
					break;
					case AppDefine.AVATAR_PARTS_ACCE_CATEGORY.FOOT:
					{ 
						imageUrl = DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.AVATAR_PARTS_ACCE_FOOT];
					}
					break;
					case AppDefine.AVATAR_PARTS_ACCE_CATEGORY.BACK:
					{ 
						imageUrl = DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.AVATAR_PARTS_ACCE_BACK];
					}
					break;
					case AppDefine.AVATAR_PARTS_ACCE_CATEGORY.OTHER:
					{ 
						imageUrl = DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.AVATAR_PARTS_ACCE_OTHER];
					}
					break;
				}
			}
			break;
			case AppDefine.AVATAR_PARTS_CATEGORY.BG:
			{
				imageUrl = DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.AVATAR_PARTS_BG];
			}
			break;
		}

		// 0 means no id was passed, so the id comes from the item master; it stays 0 when the item
		// is not found. Example: resourceId 7 and a format holding {0} give that format with 7 in
		// place of {0}.
		if (0 == resourceId)
		{
			var item = Cache.mst.GetItemData(itemId);

			if (item != null)
			{
				resourceId = item.resourceId;
			}
		}

		return string.Format(imageUrl, resourceId);
	}

	/// <summary>
	/// パーツデータごとのイメージを取得
	/// </summary>
	public string GetAvatarPartsThumbImage(int resourceId = 0)
	{
		string imageUrl = string.Empty;

		// Same selection as GetAvatarPartsImage, but it uses the thumbnail formats.
		switch ((AppDefine.AVATAR_PARTS_CATEGORY)categoryId)
		{
			case AppDefine.AVATAR_PARTS_CATEGORY.BODY:
			{ 
				imageUrl = DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.AVATAR_PARTS_THUMB_BODY];
			}
			break;
			case AppDefine.AVATAR_PARTS_CATEGORY.CLOTHES:
			{ 
				imageUrl = DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.AVATAR_PARTS_THUMB_CLOTHES];
			}
			break;
			case AppDefine.AVATAR_PARTS_CATEGORY.ACCE:
			{
				switch ((AppDefine.AVATAR_PARTS_ACCE_CATEGORY)subCategoryId)
				{
					case AppDefine.AVATAR_PARTS_ACCE_CATEGORY.HEAD:
					{ 
						imageUrl = DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.AVATAR_PARTS_THUMB_ACCE_HEAD];
					}
					break;
					case AppDefine.AVATAR_PARTS_ACCE_CATEGORY.FACE:
					{ 
						imageUrl = DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.AVATAR_PARTS_THUMB_ACCE_FACE];
					}
					break;
					case AppDefine.AVATAR_PARTS_ACCE_CATEGORY.NECK:
					{ 
						imageUrl = DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.AVATAR_PARTS_THUMB_ACCE_NECK];
					}
					break;
					case AppDefine.AVATAR_PARTS_ACCE_CATEGORY.HAND:
					{ 
						imageUrl = DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.AVATAR_PARTS_THUMB_ACCE_HAND];
					}
					break;
					case AppDefine.AVATAR_PARTS_ACCE_CATEGORY.FOOT:
					{ 
						imageUrl = DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.AVATAR_PARTS_THUMB_ACCE_FOOT];
					}
					break;
					case AppDefine.AVATAR_PARTS_ACCE_CATEGORY.BACK:
					{ 
						imageUrl = DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.AVATAR_PARTS_THUMB_ACCE_BACK];
					}
					break;
					case AppDefine.AVATAR_PARTS_ACCE_CATEGORY.OTHER:
					{ 
						imageUrl = DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.AVATAR_PARTS_THUMB_ACCE_OTHER];
					}
					break;
				}
			}
			break;
			case AppDefine.AVATAR_PARTS_CATEGORY.BG:
			{
				imageUrl = DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.AVATAR_PARTS_THUMB_BG];
			}
			break;
		}

		// Falls back to the item master's resource id in the same way as GetAvatarPartsImage.
		if (0 == resourceId)
		{
			var item = Cache.mst.GetItemData(itemId);

			if (item != null)
			{
				resourceId = item.resourceId;
			}
		}

		return string.Format(imageUrl, resourceId);
	}

	/// <summary>
	/// Builds a new map on each read; order_no is written so UpdateData reads orderNo back.
	/// </summary>
	public AppData appData
	{
		get
		{
			var d = (AppData)TreeData.Map;

			d ["item_id"] = (TreeData)itemId;
			d ["category_id"] = (TreeData)categoryId;
			d ["sub_category_id"] = (TreeData)subCategoryId;
			d ["description"] = (TreeData)description;
			d ["resource"] = (TreeData)resource;
			d ["order_no"] = (TreeData)orderNo;
			// Reading this property also clears isSelect and setNo on this object.
			isSelect = false;
			setNo = 0;

			return d;
		}
	}
}

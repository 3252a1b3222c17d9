/*
 * Wraps one character row of AppData and reads each field from it again on every property access,
 * casting the stored object to int or string. Nothing is copied at construction. The prefab path
 * properties combine the row's prefix with the default costume, which they look up through
 * Cache.mst. AddSpecialCostumeAssetData uses the same special-resource naming as the SD path
 * helpers to build a costume bundle entry, then registers it with the asset bundle manager.
 */
using UnityEngine;

public class MstCharaData
{
	public AppData appData
	{
		get;
		private set;
	}

	public int charaId
	{
		get
		{
			// This is an unboxing cast, so the stored value must be a boxed int or the cast
			// throws; the other int properties follow the same rule.
			return (int)appData["chara_id"];
		}
	}

	public string charaName
	{
		get
		{
			return (string)appData["chara_name"];
		}
	}

	public string charaNameFamily
	{
		get
		{
			return (string)appData["chara_name_family"];
		}
	}

	public string charaNameFirst
	{
		get
		{
			return (string)appData["chara_name_first"];
		}
	}

	public string charaNameKanaFamily
	{
		get
		{
			return (string)appData["chara_name_kana_family"];
		}
	}

	public string charaNameKanaFirst
	{
		get
		{
			return (string)appData["chara_name_kana_first"];
		}
	}

	public string charaNameEnFamily
	{
		get
		{
			return (string)appData["chara_name_en_family"];
		}
	}

	public string charaNameEnFirst
	{
		get
		{
			return (string)appData["chara_name_en_first"];
		}
	}

	public string charaTitle
	{
		get
		{
			return (string)appData["chara_title"];
		}
	}

	public int combiCharaId
	{
		get
		{
			// The column key is spelled "conbi_chara_id", which differs from the property name, so
			// search by the key when tracing this value.
			return (int)appData["conbi_chara_id"];
		}
	}

	public int fanClubId
	{
		get
		{
			return (int)appData["fan_club_id"];
		}
	}

	public string resourcePrefix
	{
		get
		{
			return (string)appData["prefix"];
		}
	}

	public int defaultCostumeId
	{
		get
		{
			return (int)appData["costume_item_id"];
		}
	}

	public MstCostumeData defaultCostume
	{
		get
		{
			return Cache.mst.GetCostumeData(defaultCostumeId);
		}
	}

	public int personality
	{
		get
		{
			return (int)appData["ai_id"];
		}
	}

	public int mainGroupId
	{
		get
		{
			return (int)appData["main_group_id"];
		}
	}

	public int growthItemCategory
	{
		get
		{
			return (int)appData["growth_item_category"];
		}
	}

	public int orderNo
	{
		get
		{
			return (int)appData["order_no"];
		}
	}

	public string hexColor
	{
		get
		{
			return (string)appData["hex_color"];
		}
	}

	public bool isCatchphrase
	{
		get
		{
			return (int)appData["is_catchphrase"] == 1;
		}
	}

	public bool isEnterApartment
	{
		get
		{
			// A row that lacks is_enter_dormitory counts as allowed to enter. Only a present value
			// other than 1 yields false.
			if (!appData.ContainsKey("is_enter_dormitory"))
			{
				return true;
			}
			return (int)appData["is_enter_dormitory"] == 1;
		}
	}

	public string defaultCharaPrefabPath
	{
		get
		{
			// D4 zero-pads the costume resource id to four digits, so prefix "abc" with resource
			// 12 gives Prefabs/Characters/Actor/chara_abc_0012.
			return $"Prefabs/Characters/Actor/chara_{resourcePrefix}_{defaultCostume.resourceId:D4}";
		}
	}

	public string defaultSDCharaPrefabPath
	{
		get
		{
			return $"Prefabs/Characters/SD/sd_chara_{resourcePrefix}_{defaultCostume.resourceId:D4}";
		}
	}

	public string GetFaceIconPath(bool rev = false)
	{
		if (rev)
		{
			// Both branches fill the same SD face icon format. The reversed icon passes "rev_" as
			// the first argument, and the normal icon passes an empty string.
			return string.Format(DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.SD_FACE_ICON], "rev_", resourcePrefix);
		}
		return string.Format(DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.SD_FACE_ICON], string.Empty, resourcePrefix);
	}

	public string OrgCharaImage
	{
		get
		{
			return string.Format(DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.CHARA_ORG_FULL], resourcePrefix);
		}
	}

	public string ribonImage
	{
		get
		{
			return string.Format(DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.CHARA_RIBON], resourcePrefix);
		}
	}

	public Color signatureColor
	{
		get
		{
			Color result = default(Color);
			// TryParseHtmlString needs the leading '#'. Its return value is ignored, so an
			// unparsable hex column leaves result as default(Color), with all components zero.
			ColorUtility.TryParseHtmlString("#" + hexColor, out result);
			return result;
		}
	}

	public string GetSpecialSdPrefabPath(string specialResource)
	{
		string arg;
		// Every character in group 4004 resolves to sp_alta_all instead of sp_ plus its own
		// prefix. GetSpecialSdFilePath repeats this rule, and the two must stay in step.
		if (mainGroupId == 4004)
		{
			arg = "sp_alta_all";
		}
		else
		{
			arg = "sp_" + resourcePrefix;
		}
		return $"Prefabs/Characters/SD/sd_chara_{arg}_{specialResource}";
	}

	public string GetSpecialSdFilePath(string specialResource)
	{
		string arg;
		if (mainGroupId == 4004)
		{
			arg = "sp_alta_all";
		}
		else
		{
			arg = "sp_" + resourcePrefix;
		}
		return string.Format(DEFINE_FILE.ASSET_BUNDLE.COSTUME_ASSET_PATH, arg, specialResource);
	}

	public MstCharaData(AppData appData)
	{
		this.appData = appData;
	}

	public void AddSpecialCostumeAssetData(string specialResource)
	{
		// The bundle name equals the file name, and the only content is the matching prefab path,
		// so the bundle and the prefab lookup share one special resource key.
		Syrobex.AssetData assetData = new Syrobex.AssetData(Cache.ASSETBUNDLE_CACHE_TYPE.COSTUME, false);
		assetData.fileName = GetSpecialSdFilePath(specialResource);
		assetData.bundleName = assetData.fileName;
		assetData.AddContents(GetSpecialSdPrefabPath(specialResource));
		Syrobex.AssetBundleManager.instance.RegistAssetData(assetData);
	}
}

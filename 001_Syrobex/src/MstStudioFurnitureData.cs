/*
 * Holds a studio furniture master row read from an AppData row. The constructor copies the
 * columns, replaces a missing base height with 64, maps the stack_type text to an enum, picks a
 * resource type and looks up the linked item once. From these fields, layoutType picks the
 * placement layer, resourceName picks the prefab path, and fileName builds the image path.
 * fileName takes its name from studio_resource and falls back to the item's resource.
 */
using System;
using UnityEngine;

public class MstStudioFurnitureData
{
    public int itemId;
    /// <summary>
    /// The furniture type drives layoutType, resourceName and fileName, so a new type must be
    /// handled in all three.
    /// </summary>
    public AppDefine.FURNITURE_TYPE furnityreType;
    public AppDefine.FURNITURE_CATEGORY category;
    public int orderNo;
    public int baseHeight;
    private string _studioResource;
    public AppDefine.FURNITURE_RESOURCE_TYPE resourceType;

    //床の時のみ
    public AppDefine.FURNITURE_SATCKABLE_TYPE stackableType;
    public int sizeX              = 1;
    public int sizeY              = 1;
    public int sizeH              = 1;
    
    private MstItemData mItem;
    #region Constractor
    public MstStudioFurnitureData(AppData appData)
    {
        itemId = (int)appData["item_id"];
        furnityreType =  (AppDefine.FURNITURE_TYPE)(int)appData["furniture_type"];
        category = (AppDefine.FURNITURE_CATEGORY)(int)appData["category"];
        orderNo = (int)appData["order_no"];
        sizeX = (int)appData["size_x"];
        sizeY = (int)appData["size_y"];
        sizeH = (int)appData["size_height"];

        baseHeight = (int)appData["base_height"];
        // A base_height of 0 or less becomes 64, so a row with no height still gets a usable
        // value.
        if (baseHeight <= 0) baseHeight = 64; //家具の高さ初期値
        _studioResource = (string)appData["studio_resource"];
        switch ((string)appData["stack_type"])
        {
            case "disable":    stackableType = AppDefine.FURNITURE_SATCKABLE_TYPE.DISABLE; break;
            case "base":       stackableType = AppDefine.FURNITURE_SATCKABLE_TYPE.BASE; break;
            case "stackable":  stackableType = AppDefine.FURNITURE_SATCKABLE_TYPE.STACKABLE; break;
        }

        // Both branches assign IMAGE, so every furniture type built here ends with resourceType
        // IMAGE, and resourceName and fileName take their IMAGE paths.
        switch (furnityreType)
        {
            case AppDefine.FURNITURE_TYPE.CELLING:
            case AppDefine.FURNITURE_TYPE.BACKGROUND:
                resourceType = AppDefine.FURNITURE_RESOURCE_TYPE.IMAGE;
                break;
            default:
                resourceType = AppDefine.FURNITURE_RESOURCE_TYPE.IMAGE;
                break;
        }

        // The item is resolved once here, and fileName uses it only when studio_resource is empty.
        mItem = Cache.mst.GetItemData(itemId);        
    }
    #endregion

    #region Properties
    
    /// <summary>
    /// FLOOR and WALL map to their own layouts, and every other type, BACKGROUND included, maps to
    /// CELLING.
    /// </summary>
    public Studio.LAYOUT_TYPE layoutType
    {
        get
        {
            if (furnityreType == AppDefine.FURNITURE_TYPE.FLOOR)
            {
                return Studio.LAYOUT_TYPE.FLOOR;
            }
            else if (furnityreType == AppDefine.FURNITURE_TYPE.WALL)
            {
                return Studio.LAYOUT_TYPE.WALL;
            }
            return Studio.LAYOUT_TYPE.CELLING;
        }
    }
    /// <summary>
    /// Floor items with stack type BASE use the FloorTable prefab, and other floor items use the
    /// plain floor prefab. The ASSET_BUNDLE resource type, or a furniture type with no case,
    /// returns an empty string.
    /// </summary>
    public string resourceName
    {
        get
        {
            if (resourceType == AppDefine.FURNITURE_RESOURCE_TYPE.ASSET_BUNDLE)
            {
            }
            else
            {
                switch (furnityreType)
                {
                    case AppDefine.FURNITURE_TYPE.FLOOR:
                        if (stackableType == AppDefine.FURNITURE_SATCKABLE_TYPE.BASE)
                        {
                            return "Prefabs/Studio/Parts/Object/StudioItemImg_FloorTable";
                        }
                        else
                        {
                            return "Prefabs/Studio/Parts/Object/StudioItemImg_Floor";
                        }

                    case AppDefine.FURNITURE_TYPE.WALL:  return "Prefabs/Studio/Parts/Object/StudioItemImg_Wall";
                    case AppDefine.FURNITURE_TYPE.BACKGROUND: return "Prefabs/Studio/Parts/Object/StudioItemImg_Bg";
                    case AppDefine.FURNITURE_TYPE.CELLING: return "Prefabs/Studio/Parts/Object/StudioItemImg_Celling";
                }
            }
            return string.Empty;
        }
    }

    public string fileName
    {
        get
        {
            // A non-empty studio_resource takes priority over the item master's resource name.
            string fileName = _studioResource;
            if (string.IsNullOrEmpty(fileName))
            {
                fileName = mItem.resource;
            }
            
            // BACKGROUND is tested before resourceType, so backgrounds always use the FURNITURE_BG
            // format, whatever their resource type.
            if(furnityreType == AppDefine.FURNITURE_TYPE.BACKGROUND) {
                return string.Format(DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.FURNITURE_BG], fileName);
            }
            else if (resourceType == AppDefine.FURNITURE_RESOURCE_TYPE.ASSET_BUNDLE)
            {
            }
            else if (resourceType == AppDefine.FURNITURE_RESOURCE_TYPE.IMAGE)
            {
                return string.Format(DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.FURNITURE_IMG], fileName);
            }
            else if( resourceType == AppDefine.FURNITURE_RESOURCE_TYPE.IMAGE_TUMB)
            {
                return string.Format(DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.FURNITURE_ICON], fileName); ;
            }
            
            return String.Empty;
        }
    }
    #endregion
}

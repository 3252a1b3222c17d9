/*
 * Fills one reward row's icon, name and count. Three SetData overloads take an item id with a
 * count, a reward master row, or a reward row together with an already resolved item.
 */
using UnityEngine;
using UnityEngine.UI;

public class SideStoryResultItemView : PrefabBehaviour {


    /// <summary>アイテムのアイコン </summary>
    [SerializeField]
    public GameImageView iconView;
    /// <summary>アイテムのアイコン(カード)</summary>
    [SerializeField]
    public GameImageView iconCardView;
    /// <summary>アイテムのアイコン(カード)</summary>
    [SerializeField]
    public GameObject iconCardGroup;
	/// <summary>名称</summary>
	[SerializeField][DisplayName("名称")]	private Text nameText = null;
    /// <summary>個数</summary>
    [SerializeField][DisplayName("個数")]	private Text numText = null;

    /// <summary>
    /// データの設定
    /// </summary>
    public void SetData(int itemId, int num)
    {


        // An unknown item id leaves the icons and name untouched, but the count below is still
        // set.
        MstItemData data = Cache.mst.GetItemData(itemId);
        if (data != null)
        {
            // Both icon groups are hidden first, so only the one matching the item type is shown
            // again.
            iconView.SafeActive(false);
            iconCardGroup.SafeActive(false);
            if (data.itemType == AppDefine.ITEM_TYPE.CARD)
            {
                    //カード
                    if (null != iconCardView)
                    {
                        iconCardGroup.SafeActive(true);
                        iconCardView.LoadImageName(data.imageName);
						// Card names come from the card master indexed by the item's itemId, not
						// from itemName. A null iconCardView also skips the name.
						nameText.SetLabel( Cache.mst.card[ data.itemId ].cardName );
					}
            }
            else
            {
                if (null != iconView)
                {
                    iconView.SafeActive(true);
                    iconView.LoadImageName(data.imageName);
					nameText.SetLabel( data.itemName );
				}
            }
        }

		numText.SetLabel( num );
    }

    /// <summary>
    /// Unlike the id overload, this one never toggles icon visibility. Null data leaves the row
    /// unchanged, and an unknown item still sets the count.
    /// </summary>
    public void SetData(MstSideStoryRewardData data)
    {
        if(data ==null )
        {
            return;
        }
        MstItemData iData = Cache.mst.GetItemData(data.itemId);
        if (iData != null)
        {
            if (null != iconView)
            {
                iconView.LoadImageName(iData.imageName);
            }
			nameText.SetLabel( iData.itemName );
		}

		numText.SetLabel( data.num );
    }

    public void SetData(MstSideStoryRewardData data, MstItemData item)
    {
        // If either argument is null, the row is left entirely unchanged.
        if (data == null || item == null)
        {
            return;
        }
        if (null != iconView)
        {
            iconView.LoadImageName(item.imageName);
        }
		nameText.SetLabel( item.itemName );
		numText.SetLabel( data.num );
    }



}

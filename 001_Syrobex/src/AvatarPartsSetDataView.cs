/*
 * Loads the full-size image of one avatar item into its image view, with the image cached for the
 * scene.
 */
using UnityEngine;
using UnityEngine.UI;


public class AvatarPartsSetDataView : PrefabBehaviour
{
	[SerializeField]
	[DisplayName("パーツイメージ")]
	private GameImageView partsImage;

	private AvatarItemData avatarItem;

	public void InitDataView(AvatarItemData avatarItem, Material material = null)
	{
		if (null != partsImage) {
			partsImage.SetCacheType (Cache.CACHE_TYPE.SCENE);
		}
		partsImage.LoadImageName(avatarItem.GetAvatarPartsImage());
	}
}

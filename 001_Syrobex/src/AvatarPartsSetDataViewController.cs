/*
 * Loads one avatar part's full image, not its thumbnail, into a view, with the image cache scoped
 * to the scene before loading.
 */
using UnityEngine;
using UnityEngine.UI;

public class AvatarPartsSetDataViewController : PrefabBehaviour {
  // パーツサムネ
  [SerializeField, DisplayName("パーツイメージ")] private GameImageView partsImage;

  private AvatarItemData avatarItem;

  /// <summary>
  /// パーツアイテムのデータセット化
  /// </summary>
  public void InitDataView(AvatarItemData avatarItem, Material material = null) {

    if (null != partsImage) {
      partsImage.SetCacheType(Cache.CACHE_TYPE.SCENE);
    }

    partsImage.LoadImageName(avatarItem.GetAvatarPartsImage());
  }
}

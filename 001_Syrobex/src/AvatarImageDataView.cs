/*
 * Builds an avatar picture from a user's worn items. InitDataView looks up each wearingDataList
 * item id in the avatar item master. Body and background images load directly, while clothes and
 * accessories become AvatarPartsSetDataView children under a front or back parent transform. Part
 * views are recycled: each InitDataView call deactivates the views in use and moves them to a
 * pool, and later parts take from that pool before any new prefab is loaded. The Set and Delete
 * methods add or remove single parts afterwards and need the parent lookup that InitDataView
 * fills, so InitDataView must run first.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Collections;
using System.Collections.Generic;


public class AvatarImageDataView : PrefabBehaviour
{

	[SerializeField]
	[DisplayName("ボディーイメージ")]
	private GameImageView imgSetBody;

	[SerializeField]
	[DisplayName("服アクセサリー前配置親")]
	private Transform tranSetClothesAcceFrontParent;

	[SerializeField]
	[DisplayName("アクセサリー後配置親")]
	private Transform tranSetAcceBackParent;

	[SerializeField]
	[DisplayName("背景イメージ")]
	private GameImageView imgSetBg;

	[SerializeField]
	[DisplayName("お立ち台")]
	private GameObject gmoStand;

	[SerializeField]
	[DisplayName("サークルイメージ")]
	private Image imgCircle;

	[SerializeField]
	[DisplayName("服アクセサリー前")]
	private GameObject gmoClothesAcceFront;

	[SerializeField]
	[DisplayName("アクセサリー後")]
	private GameObject gmoAcceBack;

	[SerializeField]
	[DisplayName("Bodyイメージ")]
	private GameObject gmoBody;

	private AvatarPartsSetDataView bgSetDataView;
	/// <summary>
	/// These map an item id to the part view showing it, which is how DeleteAcceParts and
	/// DeleteClothesParts find the view to destroy.
	/// </summary>
	private IDictionary<int, AvatarPartsSetDataView> acceSetDataViewDict = new Dictionary<int, AvatarPartsSetDataView> ();
	private IDictionary<int, AvatarPartsSetDataView> clothesSetDataViewDict = new Dictionary<int, AvatarPartsSetDataView> ();

	/// <summary>
	/// Maps a category id to a parent transform: 300 and 400 go to the front parent and 500 to the
	/// back parent, filled by ParentSearchSetting.
	/// </summary>
	private IDictionary<int, Transform> parentSearch = new Dictionary<int, Transform> ();
	/// <summary>
	/// usingAvatarViews holds the part views placed by the current build; pooledAvatarViews holds
	/// deactivated ones waiting to be reused.
	/// </summary>
	private List <AvatarPartsSetDataView> usingAvatarViews = new List<AvatarPartsSetDataView>();
	private List <AvatarPartsSetDataView> pooledAvatarViews = new List<AvatarPartsSetDataView>();

	/// <summary>
	/// Moves the first pooled view into usingAvatarViews and returns it, or returns null when the
	/// pool is empty so the caller loads a new prefab instead.
	/// </summary>
	private AvatarPartsSetDataView GetAccesaryPool()
	{
		if (0 < pooledAvatarViews.Count) {
			var view = pooledAvatarViews [0];

			pooledAvatarViews.RemoveAt (0);

			usingAvatarViews.Add (view);

			return view;
		}

		return null;
	}

	/// <summary>
	/// アバター全体イメージの取得
	/// </summary>
	public void InitDataView(UserAvatarData avatarData, AppDefine.AVATAR_DISP_PATTERN dispPattern = AppDefine.AVATAR_DISP_PATTERN.DEFAULT)
	{
		// Declared outside the loop, so for categories with no parentSearch entry (100, 200) it
		// keeps the previous item's value; those cases never use it.
		Transform parent = null;

		// Must run before the loop, which indexes parentSearch[500] for sub-category 406.
		ParentSearchSetting();
		if (null != imgSetBody) {
			imgSetBody.SetCacheType (Cache.CACHE_TYPE.SCENE);
		}
		if (null != imgSetBg) {
			imgSetBg.SetCacheType (Cache.CACHE_TYPE.SCENE);
		}

		// DEFAULT and NOT_BG turn the circle image off; CIRCLE only shows the stand and leaves the
		// circle image as it was.
		switch (dispPattern) {
		case AppDefine.AVATAR_DISP_PATTERN.DEFAULT:
			if(imgCircle != null)
			{
				imgCircle.enabled = false;
			}
			break;
		case AppDefine.AVATAR_DISP_PATTERN.CIRCLE:
			gmoStand.SafeActive(true);
			break;
		case AppDefine.AVATAR_DISP_PATTERN.NOT_BG:
			gmoStand.SafeActive(false);
			imgSetBg.SafeActive(false);
			if(imgCircle != null)
			{
				imgCircle.enabled = false;
			}
			break;
		}

		// After this step the pool holds only the views used by the previous build.
		pooledAvatarViews.Clear();

		foreach (var view in usingAvatarViews)
		{
			view.gameObject.SetActive(false);

			pooledAvatarViews.Add(view);

		}

		usingAvatarViews.Clear();

		// Both part dictionaries are cleared here, and the ContainsKey checks below keep a repeated
		// item id from throwing.
		acceSetDataViewDict.Clear();
		clothesSetDataViewDict.Clear();

		foreach (var item in avatarData.wearingDataList)
		{

			// Worn items whose id is not in the avatar item master are skipped.
			if (!Cache.mst.avatarItemData.ContainsKey(item.itemId))
			{
				continue;
			}

            var avatarItem = Cache.mst.avatarItemData[item.itemId];

			if (parentSearch.ContainsKey(avatarItem.categoryId))
			{
				parent = parentSearch[avatarItem.categoryId];
			}

			// 200 loads the body image and 100 the background image; 300 and 400 each place a part
			// view under the chosen parent.
			switch (avatarItem.categoryId)
			{
				case 200:
				{
					imgSetBody.LoadImageName(avatarItem.GetAvatarPartsImage());
				}
				break;
				case 300:
				{
					// A pooled view is reused when available; a prefab is loaded only when the
					// pool is empty.
					var clothesView = GetAccesaryPool();

					if (clothesView != null)
					{
						clothesView.transform.SetParent (parent);

						clothesView.InitDataView (avatarItem);

						clothesView.ViewWillApper ();

						if (!clothesSetDataViewDict.ContainsKey(avatarItem.itemId))
						{
							clothesSetDataViewDict.Add(avatarItem.itemId, clothesView);
						}
					}
					else 
					{
						// A newly loaded view joins usingAvatarViews inside the callback, so it
						// becomes reusable on the next InitDataView call.
						Load<AvatarPartsSetDataView>("Prefabs/Other/Parts/AvatarPartsSetDataView", parent, (loadedView) =>
							{
								loadedView.InitDataView(avatarItem);

								loadedView.ViewWillApper();

								if (!clothesSetDataViewDict.ContainsKey(avatarItem.itemId))
								{
									clothesSetDataViewDict.Add(avatarItem.itemId, loadedView);
								}

								usingAvatarViews.Add (loadedView);
							}
						);
					}
				}
				break;
				case 400:
				{
					var acceView = GetAccesaryPool();

					// Sub-category 406 goes under the back parent (key 500) instead of the front
					// one. The next 300 or 400 item reassigns parent from parentSearch, so this
					// choice does not carry over.
					if (avatarItem.subCategoryId == 406)
					{
						parent = parentSearch[500];
					}

					if (acceView != null)
					{
						acceView.transform.SetParent (parent);

						acceView.InitDataView (avatarItem);

						acceView.ViewWillApper ();

						if (!acceSetDataViewDict.ContainsKey (avatarItem.itemId))
						{
							acceSetDataViewDict.Add (avatarItem.itemId, acceView);
						}
					}
					else 
					{
						Load<AvatarPartsSetDataView> ("Prefabs/Other/Parts/AvatarPartsSetDataView", parent, (loadedView) =>	
							{
							loadedView.InitDataView (avatarItem);

							loadedView.ViewWillApper ();

							if (!acceSetDataViewDict.ContainsKey (avatarItem.itemId))
							{
								acceSetDataViewDict.Add (avatarItem.itemId, loadedView);
							}

							usingAvatarViews.Add (loadedView);
							}
							);
					}
				}
				break;
				case 100:
				{
					imgSetBg.LoadImageName(avatarItem.GetAvatarPartsImage());
				}
				break;
			}
		}

	}

	/// <summary>
	/// アバター体型イメージの設定
	/// </summary>
	public void SetBodyParts(string resource)
	{
		imgSetBody.LoadImageName(resource);
	}

	/// <summary>
	/// アバター服パーツイメージの設定
	/// </summary>
	public void SetClothesParts(AvatarItemData avatarItem)
	{
		// Needs parentSearch filled by InitDataView; an unknown category key throws
		// KeyNotFoundException. Dictionary.Add throws ArgumentException if the item id is already
		// present. Views loaded here are not put in usingAvatarViews, so InitDataView does not
		// pool them.
		Load<AvatarPartsSetDataView>("Prefabs/Other/Parts/AvatarPartsSetDataView", parentSearch[avatarItem.categoryId], (view)	=>	{
			view.InitDataView(avatarItem);

			view.ViewWillApper();

			clothesSetDataViewDict.Add(avatarItem.itemId, view);
		}
		);
	}

	/// <summary>
	/// アバターアクセサリーパーツイメージの設定
	/// </summary>
	public void SetAcceParts(AvatarItemData avatarItem)
	{
		// Applies the same 406 rule as InitDataView: that sub-category is placed under the back
		// parent.
		if(avatarItem.subCategoryId == 406)
		{
			Load<AvatarPartsSetDataView>("Prefabs/Other/Parts/AvatarPartsSetDataView", parentSearch[500], (view)	=>	{
				view.InitDataView(avatarItem);

				view.ViewWillApper();

				acceSetDataViewDict.Add(avatarItem.itemId, view);
			}
			);
		}
		else
		{
			Load<AvatarPartsSetDataView>("Prefabs/Other/Parts/AvatarPartsSetDataView", parentSearch[avatarItem.categoryId], (view)	=>	{
				view.InitDataView(avatarItem);

				view.ViewWillApper();

				acceSetDataViewDict.Add(avatarItem.itemId, view);
			}
			);
		}
	}

	/// <summary>
	/// アバター背景パーツイメージの設定
	/// </summary>
	public void SetBgParts(string resource)
	{
		imgSetBg.LoadImageName(resource);
	}

	/// <summary>
	/// アバター服パーツイメージの削除（ID指定）
	/// </summary>
	public void DeleteClothesParts(int partsID)
	{
		// Throws KeyNotFoundException when partsID is absent. Removing the view from
		// usingAvatarViews before destroying it keeps it out of the pool.
		usingAvatarViews.Remove(clothesSetDataViewDict[partsID]);
		Destroy(clothesSetDataViewDict[partsID].gameObject);

		clothesSetDataViewDict.Remove(partsID);
	}

	/// <summary>
	/// アバターアクセサリーパーツイメージの削除（ID指定）
	/// </summary>
	public void DeleteAcceParts(int partsID)
	{
		usingAvatarViews.Remove(acceSetDataViewDict[partsID]);
		Destroy(acceSetDataViewDict[partsID].gameObject);

		acceSetDataViewDict.Remove(partsID);
	}

	/// <summary>
	/// アバターパーツ親配置検索用設定
	/// </summary>
	private void ParentSearchSetting()
	{
		// Clothes (300) and accessories (400) share the front parent.
		AddParentSearch(300, tranSetClothesAcceFrontParent);
		AddParentSearch(400, tranSetClothesAcceFrontParent);
		AddParentSearch(500, tranSetAcceBackParent);
	}

	/// <summary>
	/// Keeps the first value for each key, so repeated InitDataView calls do not throw on Add.
	/// </summary>
	private void AddParentSearch(int key, Transform val)
	{
		if(!parentSearch.ContainsKey(key)) 
		{
			parentSearch.Add(key, val);
		}
	}

	public void ScallSetting(float scall)
	{
		// Example: scall 0.5 gives localScale (0.5, 0.5, 1); z always stays 1.
		this.gameObject.transform.localScale = new Vector3 (scall,scall,1f);
	}

	public void SetOrderLayer()
	{
		// A Canvas is added to any group that lacks one, so that each group can override sorting.
		Canvas canvasBody = gmoBody.GetComponent<Canvas>();
		Canvas canvasFront = gmoClothesAcceFront.GetComponent<Canvas>();
		Canvas canvasBack = gmoAcceBack.GetComponent<Canvas>();

		if(canvasBody == null)
		{
			canvasBody = gmoBody.AddComponent<Canvas>();
		}

		if(canvasFront == null)
		{
			canvasFront = gmoClothesAcceFront.AddComponent<Canvas>();
		}

		if(canvasBack == null)
		{
			canvasBack = gmoAcceBack.AddComponent<Canvas>();
		}

		canvasBody.overrideSorting = true;
		canvasFront.overrideSorting = true;
		canvasBack.overrideSorting = true;

		// Front (3) draws over body (2), which draws over back (1).
		canvasFront.sortingOrder = 3;
		canvasBody.sortingOrder = 2;
		canvasBack.sortingOrder = 1;
	}


}

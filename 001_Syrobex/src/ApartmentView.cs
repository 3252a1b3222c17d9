/*
 * Builds an apartment scene from three layers (background, building and foreground), each loaded
 * asynchronously under a root object that Awake creates. SetData registers each layer's asset
 * bundle and then loads its prefab. A per-layer loading flag stops repeated calls from starting a
 * second load while one is pending. ReformSample hides the main root and loads a preview set under
 * a separate root, and ResetReformSample destroys that root and shows the main one again.
 * GetRoomListArray takes room views from the preview building when one exists, otherwise from the
 * main building, and gives each room the empty and outing sprites.
 */
#region Namespace

using System;
using UnityEngine;
using UnityEngine.UI;
using Syrobex;

#endregion // Namespace


public class ApartmentView : PrefabBehaviour
{
#region Attribute

	[SerializeField]
	private Transform parentTransform;

	[SerializeField, DisplayNameAttribute("画面スクロール")]
	private ScrollRect            scroll;
	[SerializeField, DisplayNameAttribute("空き部屋画像")]
	public  Sprite                emptyRoomSprite;
	[SerializeField, DisplayNameAttribute("おでかけ画像")]
	public  Sprite                outingRoomSprite;

	private Action                tapAction;

	private ApartmentBackgroundView bgView;
	/// <summary>
	/// Set to true just before the load starts and cleared in its callback. Together with the null
	/// check on bgView, it keeps SetData from starting a second background load while one is still
	/// pending.
	/// </summary>
	private bool isLoadingBgView = false;

	private ApartmentBuildingView   buildingView;
	private bool isLoadingBuildingView = false;

	private ApartmentForegroundView foregroundView;
	private bool isLoadingForegroundView = false;

	private ApartmentBackgroundView sampleBgView;
	private GameObject          sampleGmoBuilding;
	private GameObject          sampleGmoForeground;

	private GameObject          gmoRoot;
	private GameObject          sampleGmoRoot;
	private int resourceId;
	//スプライトのレイヤー
	[SerializeField]
	private UtilUnitySettingReader.SortingLayers sorting_layer = UtilUnitySettingReader.SortingLayers.Default;

#endregion // Attribute


#region Property

	public UtilUnitySettingReader.SortingLayers SortingLayer
	{
			get { return sorting_layer; }
	}
	/// <summary>
	/// Captured from the scroll content in Awake; ResetScrollPosition moves the content back to
	/// this value.
	/// </summary>
	public Vector3              defaultContentPosition { get; private set; }
	/// <summary>
	/// Write-only. It applies a uniform scale to the scroll content, so 0.5 gives a localScale of
	/// (0.5, 0.5, 0.5).
	/// </summary>
	public  float	            scale		{ set { if(scroll != null){ scroll.content.localScale = Vector3.one * value; } } }
	/// <summary>
	/// True only after all three load callbacks have stored a non-null view. A load that hands back
	/// null leaves this false.
	/// </summary>
	public	bool				isLoadComplete	{ get { return (bgView != null && buildingView != null && foregroundView != null); } }

#endregion // Property



#region Functions

	private void Awake()
	{
		// gmoRoot exists only when parentTransform is assigned. SetData and ReformSample use
		// gmoRoot as the parent for loaded prefabs, so Awake has to run before them.
		if(parentTransform != null)
			gmoRoot = ObjectManager.Create("Root", parentTransform);
		this.isDestory = false;
		this.isAutoInActive = true;
		// Stays at zero when there is no scroll or no scroll content.
		this.defaultContentPosition = new Vector3(0.0f, 0.0f, 0.0f);
		if(scroll != null && scroll.content != null)
		{
			this.defaultContentPosition = scroll.content.localPosition;
		}
	}
	protected override void OnDestroy()
	{
		bgView = null;
		buildingView = null;
		foregroundView = null;
		base.OnDestroy();
	}

	public  void    Init( Action _tapAction = null )
	{
		tapAction = _tapAction;
	}

	/// <summary>
	/// Registers asset data for the bundle only when it is not already registered, so calling
	/// SetData again with the same bundle adds nothing. The bundle name is returned unchanged.
	/// </summary>
	string RegistAssetBunlde(string path, string bundleName)
	{
		if(AssetBundleManager.instance != null && !AssetBundleManager.instance.IsRegistAssetData(bundleName))
		{
			AssetData   data	= new AssetData(Cache.ASSETBUNDLE_CACHE_TYPE.APARTMENT);
						data.fileName = bundleName;
						data.bundleName = bundleName;
						data.AddContents(path);
			AssetBundleManager.instance.RegistAssetData(data);
		}
		return bundleName;
	}
	
	public  void    SetData( MstApartmentExteriorData exteriorData )
	{
		if(bgView == null && !isLoadingBgView)
		{
			// A null exteriorData falls back to a fixed default prefab path and the default bundle
			// name; the other two layers follow the same rule.
			string	path		= exteriorData == null ? "Prefabs/Apartment/Background/Background001"	: exteriorData.backgroundPrefabPath;
			string	bundleName	= exteriorData == null? DEFINE_FILE.ASSET_BUNDLE.DEFAULT_APRTMENT_BACKGROUND_PATH : exteriorData.backgroundAssetBundleName;
			RegistAssetBunlde(path, bundleName);
			this.isLoadingBgView = true;
			// The load is asynchronous. Its callback stores the view, calls ViewWillApper when the
			// view is not null, and then clears the loading flag so a later call can retry.
			PrefabBehaviour.Load<ApartmentBackgroundView>(path, gmoRoot.transform, (_view) =>
				{
					bgView = _view;
					if(bgView != null)	bgView.ViewWillApper();
					this.isLoadingBgView = false;
				});
		}

		if(buildingView == null && !isLoadingBuildingView)
		{
			string	path		= exteriorData == null ? "Prefabs/Apartment/Building/Building001"		: exteriorData.buildingPrefabPath;
			string	bundleName	= exteriorData == null? DEFINE_FILE.ASSET_BUNDLE.DEFAULT_APRTMENT_BUILDING_PATH : exteriorData.buildingAssetBundleName;
			RegistAssetBunlde(path, bundleName);
			this.isLoadingBuildingView = true;
			PrefabBehaviour.Load<ApartmentBuildingView>(path, gmoRoot.transform, (_view) =>
				{
					buildingView = _view;
					if(buildingView != null)	buildingView.ViewWillApper();
					this.isLoadingBuildingView = false;
				});
		}
		
		if(foregroundView == null && !isLoadingForegroundView)
		{
			string	path		= exteriorData == null ? "Prefabs/Apartment/Foreground/Foreground001"	: exteriorData.foregroundPrefabPath;
			string	bundleName	= exteriorData == null? DEFINE_FILE.ASSET_BUNDLE.DEFAULT_APRTMENT_FOREGROUND_PATH : exteriorData.foregroundAssetBundleName;
			RegistAssetBunlde(path, bundleName);
			this.isLoadingForegroundView = true;
			PrefabBehaviour.Load<ApartmentForegroundView>(path, gmoRoot.transform, (_view) =>
				{
					foregroundView = _view;
					if(foregroundView != null)	foregroundView.ViewWillApper();
					this.isLoadingForegroundView = false;
				});
		}
	}
	
	public  void    OnButton()
	{
		if( tapAction != null )
		{
			tapAction();
		}
	}

	public ScrollRect GetScroll()
	{
		return this.scroll;
	}
	
	public  void    EnableScroll()		{ if(scroll != null)	scroll.vertical = true;		}
	public  void    DisableScroll()		{ if(scroll != null)	scroll.vertical = false;	}
	/// <summary>
	/// Returns the content position from before the reset, so a caller can put the content back
	/// there later.
	/// </summary>
	public  Vector3 ResetScrollPosition(){
		var localPosition = this.scroll.content.localPosition;
		this.scroll.content.localPosition = defaultContentPosition;
		return localPosition;
	}
	
	public  void    SetData( UserApartmentRoomData[] array )
	{
	}

	public void ChangeSortingLayer(string layer_name)
	{
		if (!string.IsNullOrEmpty(layer_name))
		{
			var sprites = this.transform.GetComponentsInChildren<SpriteRenderer>();
			
			foreach (var sprite in sprites)
			{
				AppDebug.Log(sprite.gameObject.name + " " + sprite.sortingLayerName + " → " + layer_name, "Develop"); 
				sprite.sortingLayerName = layer_name;
			}
		}
	}
	//背景を更新( 現実の時間 → ゲーム内時間 )
	public void ChageBackground(GameTimeManager.GameTime now)
	{
		// Updates both the main background and the preview background, so a preview shows the same
		// time of day.
		if(bgView != null)	bgView.ChageTime(now);
		if(sampleBgView != null)	sampleBgView.ChageTime(now);
	}

	public void Reform(int id)
	{
	}

	public void ReformSample(int id)
	{
		// Any earlier preview is removed first, and the main root is shown again before the id
		// comparison.
		ResetReformSample();

		//まったく同じならフェード演出を出さない
		if(resourceId == id) 
		{
			//背景
			gmoRoot.SafeActive(true);
			return;
		}

		//背景
		gmoRoot.SafeActive(false);
		// ResetReformSample has just destroyed any earlier preview root, so a new root is created
		// on each call that gets this far.
		if(sampleGmoRoot == null) sampleGmoRoot = ObjectManager.Create("RootSample", parentTransform);
		// The prefab path is built from the id without padding; for example, id 2 gives
		// "Prefabs/Apartment/Background/Background2".
		PrefabBehaviour.Load<ApartmentBackgroundView>(string.Format("Prefabs/Apartment/Background/Background{0}",id), sampleGmoRoot.transform, ( ApartmentBackgroundView _view ) => {
			sampleBgView = _view;
			if(sampleBgView != null)	sampleBgView.ViewWillApper();
		} );
		
		//マンション
		AppUtility.Instantiate(string.Format("Prefabs/Apartment/Building/Building{0}",id), sampleGmoRoot.transform,  ( GameObject ins ) => {
			sampleGmoBuilding = ins;
		} );

		//前景
		AppUtility.Instantiate(string.Format("Prefabs/Apartment/Foreground/Foreground{0}",id), sampleGmoRoot.transform,  ( GameObject ins ) => {
			sampleGmoForeground = ins;
		} );
	}

	public void ResetReformSample()
	{
		if( sampleGmoRoot != null )
		{
			// DestroyImmediate removes the preview at once, within this call, so a new preview
			// built straight afterwards does not exist alongside the old one.
			GameObject.DestroyImmediate(sampleGmoRoot);
			sampleGmoRoot = null;
		}
		sampleBgView		= null;
		sampleGmoBuilding	= null;
		sampleGmoForeground	= null;
		gmoRoot.SafeActive(true);
	}

	public ApartmentRoomView[] GetRoomListArray()
	{
		ApartmentRoomView[]	rooms = null;
		// The preview building takes priority over the main building.
		if( sampleGmoBuilding != null ){
			rooms	= sampleGmoBuilding.GetComponentsInChildren<ApartmentRoomView>();
		}
		else	rooms = buildingView.GetComponentsInChildren<ApartmentRoomView>();

		foreach( var room in rooms )
		{
			// The sprites are assigned again on every call, so rooms always carry the sprites
			// currently set in the inspector.
			room.emptyRoomSprite = emptyRoomSprite;
			room.outingRoomSprite = outingRoomSprite;
		}
		return rooms;
	}

	public void Raycast(bool flag)
	{
		// Forwarded only to the main building, not to a preview building.
		if( buildingView != null ) buildingView.Raycast(flag);
	}
#endregion // Functions
}

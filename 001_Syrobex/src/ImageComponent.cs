/*
 * Loads an image by file name and shows the resulting Texture2D on a target object. The image
 * comes from the cache, from a download queued with the access manager, from CRI binary data or
 * from an asset bundle. The target is checked for an Image, then a SpriteRenderer, then a
 * Renderer, and only the first one found receives the image. loadingFileName marks the request in
 * flight: it drops repeated requests and stale CRI results. isAccess drives an optional loader
 * object and hides the target while loading. SetTexture also resizes the image and fires
 * completeCallback, while DestoryTexture either just clears references or destroys the sprite or
 * texture, depending on useTexture2DCash.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

using Syrobex;

/**
 * 画像コンポーネント
 **/
public class ImageComponent : ContentsBehaviour
{
	/** フィットのパターン.*/
	public enum FIT_PATTERN
	{
		FREE,
		WIDTH,
		HEIGHT
	}

	/// <summary>
	/// Object that receives the image; Init falls back to this component's own GameObject when it
	/// is left null.
	/// </summary>
	[SerializeField, DisplayName("レンダーターゲット")] private GameObject targetObject;
	public GameObject objLoader;
	/// <summary>
	/// Instance of objLoader, created once under this object's parent on the first isAccess write
	/// and destroyed in OnDestroy.
	/// </summary>
	private GameObject insObjLoader;
	[Tooltip("読み込み中非表示フラグ")]
	public bool isLoadingHide = true;
	[Tooltip("ターゲットのカラー値を使用するかのフラグ")]
	public bool isKeepColor = true;
	[Tooltip("サイズを「aspectRatio」で調整するかのフラグ")]
	public bool isFitSize = false;
	[Tooltip("画像サイズをフルスクリーンに合わせるかどうか")]
	public bool isFullScreen = false;
	[SerializeField] private bool isThreadRead = false;

	public FIT_PATTERN fitPattern;

	/// <summary>
	/// Cap on the fitted edge in FitSize; zero or less turns the cap off.
	/// </summary>
	public float fitLimit = 0.0f;

	[SerializeField] private Cache.CACHE_TYPE cacheType = Cache.CACHE_TYPE.PAGE;


	/** フリー時の最大サイズ */
	[SerializeField]
	private Vector2 freeMaxSize = Vector2.zero;
	/// <summary>
	/// Scale factors on the native size for the FREE fit, set through SetChangeSizeRate; each part
	/// must exceed 0.01 to take effect.
	/// </summary>
	private Vector2 freeSizeRate = Vector2.zero;
	
	/// <summary>
	/// Passed as DestroyImmediate's allowDestroyingAssets argument. It is set true only after an
	/// asset-bundle load and reset to false by the other loads and after a release.
	/// </summary>
	private bool destoryEmmidiate;

	private bool isDestroyed;

	private bool isCreateImageLoader = false;

	private ImageAccess imgAccess;

	public Action completeCallback;

	public bool isError { get; private set; }

	private bool _isAccess;
	/// <summary>
	/// The setter stores the flag. When objLoader is assigned and the component is not destroyed,
	/// it shows the loader while the flag is true and, with isLoadingHide, hides the target for the
	/// same time.
	/// </summary>
	public bool isAccess
	{
		get
		{
			return this._isAccess;
		}
		private set
		{
			this._isAccess = value;

			if (this.isDestroyed)
			{
				return;
			}

			if (null != this.objLoader)
			{
				// ローダー生成
				if (!this.isCreateImageLoader)
				{
					this.isCreateImageLoader = true;

					// GOによるロード
					if (null == this.insObjLoader)
					{
						this.insObjLoader = ObjectManager.Instantiate(objLoader, base.transform.parent);
					}
				}

				this.insObjLoader.SetActive(value);

				if (isLoadingHide)
				{
					gameObjectTarget.SafeActive(!value);
				}
			}
		}
	}

	/// <summary>
	/// The setter resolves the renderer in the same order as Init: Image, then SpriteRenderer, then
	/// Renderer.
	/// </summary>
	public GameObject gameObjectTarget
	{
		get
		{
			return this.targetObject;
		}
		set
		{
			this.targetObject = value;
			this.texture = this.targetObject.GetComponent<Image>();
			if (null == this.texture)
			{
				this.targetSpRenderer = this.targetObject.GetComponent<SpriteRenderer>();
				if (null == this.targetSpRenderer)
				{
					this.objRenderer = this.targetObject.GetComponent<Renderer>();
				}
			}
		}
	}
	private Image texture;
	private SpriteRenderer targetSpRenderer;
	private Renderer objRenderer;

	private bool isInited = false;
	/// <summary>
	/// While true, DestoryTexture returns at once. It is cleared by the first SetTexture and by
	/// OnDestroy.
	/// </summary>
	private bool isFirstLoad = true;
	
	/// <summary>
	/// テクスチャ2Dキャッシュを使用するかどうか
	/// </summary>
	[HideInInspector] public bool useTexture2DCash = true;
	
	/// <summary>
	/// 初期化
	/// </summary>
	public void Init()
	{
		// Init runs only once per component; LoadImage and LoadImageAssetBundle call it, so
		// callers need not.
		if (this.isInited)
		{
			return;
		}
		
		this.isInited = true;
		this.isDestroyed = false;
		this.destoryEmmidiate = false;

		if (null == this.targetObject)
		{
			this.targetObject = base.gameObject;
		}
		
		this.texture = this.targetObject.GetComponent<Image>();
		if (null == this.texture)
		{
			this.targetSpRenderer = this.targetObject.GetComponent<SpriteRenderer>();
			if (null == this.targetSpRenderer)
			{
				this.objRenderer = this.targetObject.GetComponent<Renderer>();
			}
		}
		else
		{
			// An Image with no sprite is forced to the Simple type.
			if (null == this.texture.sprite)
			{
				this.texture.type = Image.Type.Simple;
			}
			
			// The default colour is captured only when colours are not kept; DestoryTexture and
			// ResetImage restore it.
			if (!this.isKeepColor)
			{
				this.defaultColor = this.texture.color;
			}
		}
	}

	/// <summary>
	/// Name of the file being loaded, or empty when idle.
	/// </summary>
	private string loadingFileName = string.Empty;

	private Color defaultColor = new Color(1f, 1f, 1f, 1f);


	public void SetCacheType(Cache.CACHE_TYPE type)
	{
		this.cacheType = type;
	}

	/**
	 * PNG形式の画像の読み込み開始
	 * @param fileName
	 **/
	protected void LoadImage(string fileName, bool isCpk = false)
	{
		LoadImage(fileName, DEFINE_FILE.RESOURCE_TYPE.IMAGE, isCpk);
	}

	public void SetChangeSizeRate(Vector2 sizeRate)
	{
		this.freeSizeRate = sizeRate;
	}
	
	/**
	 * PNG形式の画像の読み込み開始
	 * @param fileName
	 **/
	protected void LoadImage(string fileName, DEFINE_FILE.RESOURCE_TYPE resourceType, bool isCpk)
	{
		if (string.IsNullOrEmpty(fileName))
		{
			return;
		}
		
		// A repeated request for a file still loading is ignored. The name is cleared once the
		// load ends, so a later request for the same file goes through.
		if (this.loadingFileName.Equals(fileName))
		{
			return;
		}
		
		this.Init();
			
		bool isRemoveCache = false;
		// Any earlier request is cancelled before the cache is checked, so even a cache hit
		// replaces a pending download.
		this.CancelPrevImageAccess();

		Texture2D cacheTexture = null;
		var obj = Cache.GetUnityObject(fileName);
		if (null != obj)
		{
			cacheTexture = obj as Texture2D;

			if (null != cacheTexture)
			{
				this.loadingFileName = fileName;

				// A cached texture 10 pixels or less on either side counts as unusable. For
				// example, an 8x8 texture is removed from the PAGE cache and loaded again, and
				// isRemoveCache also makes LoadImagePng drop its preload entry.
				if ((cacheTexture.width > 10) && (cacheTexture.height > 10))
				{
					this.LoadSuccess(null, cacheTexture);
					return;
				}
				else
				{
					Cache.RemoveUnityObject(fileName, Cache.CACHE_TYPE.PAGE);
					isRemoveCache = true;
				}
			}
		}
		
		if (isCpk)
		{
			this.LoadImageCpk(fileName);
		}
		else 
		{
			this.LoadImagePng(fileName, resourceType, isRemoveCache);
		}
	}

	/// <summary>
	/// Returns before clearing anything, loadingFileName included, when there is no access manager.
	/// </summary>
	private void CancelPrevImageAccess()
	{
		if (null == AppMgrs.access)
		{
			return;
		}

		// 前のロード中のAccessがあれば、キャンセルして削除
		if (this.isAccess && this.imgAccess != null)
		{
			this.imgAccess.AccessCancel(true);
			AppMgrs.access.AccessCancel(this.imgAccess);
		}

		if (this.isAccess)
		{
			// Writes the backing field so the setter's loader and target toggling is skipped; the
			// loader is hidden by hand below.
			this._isAccess = false;
			if (null != this.insObjLoader)
			{
				this.insObjLoader.SetActive(false);
			}
		}
		this.loadingFileName = string.Empty;
	}
	
	private void LoadImagePng(string fileName, DEFINE_FILE.RESOURCE_TYPE resourceType, bool isRemoveCache)
	{
		// Going through the setter shows the loader, and with isLoadingHide hides the target,
		// before the request is queued.
		this.isAccess = true;
		this.isError = false;
		this.loadingFileName = fileName;
		this.imgAccess = new ImageAccess(fileName, resourceType, LoadSuccess, LoadError, this.useTexture2DCash);
		this.imgAccess.isAddGCCount = false;
		
		// 最初のロードの場合は、前で保存されたキャッシュは削除する
		if (isRemoveCache)
		{
			if (Cache.ContainsPreLoadResource(this.imgAccess.fileName))
			{
				Cache.RemovePreLoadResource(this.imgAccess.fileName);
			}
		}

		this.imgAccess.cacheType = this.cacheType;
		this.imgAccess.isOnlyDownLoad = false;
		this.imgAccess.isThreadReadLocalBytes = this.isThreadRead;
		
		if (null != AppMgrs.access)
		{
			// The request is queued only when the access manager exists; it ends in LoadSuccess or
			// LoadError.
			AppMgrs.access.AccessSet(this.imgAccess, Access.LOADER_TYPE.None);
		}
	}
	
	private void LoadImageCpk(string fileName)
	{
		this.isAccess = true;
		this.isError = false;
		this.loadingFileName = fileName;
		
		// The success lambda checks that loadingFileName still equals the requested name, so a
		// result that arrives after a cancel or a newer request is dropped.
		AppMgrs.fileCri.GetBinary(fileName, bytes => { if (this.loadingFileName == fileName) { this.LoadSuccess(bytes); } }, this.LoadError);
	}

	private void LoadSuccess(ImageAccess access, Texture2D texture)
	{
		this.destoryEmmidiate = false;
		this.SetTexture(texture);
	}
	
	private void LoadSuccess(byte[] bytes)
	{
		this.destoryEmmidiate = false;
		this.SetTexture(UtilFile.ConversionTexture(bytes, string.Empty));
	}

	/** AssetBundleによるロード.*/
	public void LoadImageAssetBundle(string assetbndleName, string resourceName)
	{
		this.Init();
		
		// Nothing happens without an asset bundle manager. No error callback is passed, so
		// isAccess and isError are left as they are.
		AssetBundleManager.instance?.Load<Texture2D>(assetbndleName, resourceName, this.LoadSuccessAssetBundle, null, Cache.ASSETBUNDLE_CACHE_TYPE.NONE, false);
	}

	private void LoadSuccessAssetBundle(Texture2D texture)
	{
		this.SetTexture(texture);
		// Set after SetTexture, so the next DestoryTexture passes true for allowDestroyingAssets.
		this.destoryEmmidiate = true;
	}
	
	/**
	 *	キャッシュテクスチャの読み込み開始
	 */
	public void SetTexture(Texture2D texture2D)
	{
		// NOTE : ここのフラグで破棄削除を行う
		
		if(!this.useTexture2DCash)
		{
			this.isFirstLoad = false;
			this.DestoryTexture();
		}
		
		if (null != this.texture)
		{
			this.texture.enabled = true;
			this.texture.SetImage(texture2D);
			
			// カラー値を変更可能にするか
			if (!this.isKeepColor)
			{
				this.texture.SetColor(Color.white);
			}
			
			// フルスクリーンサイズに大きさを変える
			if (this.isFullScreen)
			{
				// Scales the native size up until it covers the screen on both axes, and never
				// scales it down. For example, native 1000x500 on a 1920x1080 manualSize gives
				// 1.92 for width and 2.16 for height; the larger, 2.16, wins, so the image becomes
				// 2160x1080.
				this.texture.SetNativeSize();
				
				float ratio = 1.0f;
				float w = this.texture.rectTransform.sizeDelta.x;	// レンダーターゲットオブジェクトのサイズ
				float h = this.texture.rectTransform.sizeDelta.y;
				int iH = Screen.height;							// 縦横分割用の画面の大きさ
				int iW = Screen.width;

				AppScreenManager appScreenMgr = AppMgrs.screen;
				if (appScreenMgr != null)
				{
					iH = (int)appScreenMgr.manualSize.y;
					iW = (int)appScreenMgr.manualSize.x;
				}
				
				if (w < iW)
				{
					ratio = iW / w;
				}
				if (h < iH)
				{
					float rate2 = iH / h;
					if (ratio < rate2)
					{
						ratio = rate2;
					}
				}
				
				// An image already larger than the screen on both axes keeps ratio 1, its native
				// size.
				if (ratio < 1)
				{
					ratio = 1;
				}
				
				this.texture.rectTransform.sizeDelta = new Vector2(w * ratio, h * ratio);

			}
			else if (this.isFitSize)
			{
				/**
				 * [W - 1920 * H - 1080] 16:9
				 *   [320 * 180]
				 *   [480 * 270]
				 *   [640 * 360]
				 *   [720 * 405]
				 *   [768 * 432]
				 *   [800 * 450]
				 *   [896 * 504]
				 *   [1024 * 576]
				 *   [1280 * 720]
				 *   [1600 * 900]
				 *   
				 * [W - 1334 * H - 750] 24:13.5 //750
				 *   [256 * 144]
				 *
				 * [W - 2435 * H - 1125] 29:13.5 //1024
				 *   [497 * 256]
				 *   [409 * 216] aspect short
				 *   [366 * 192]短辺合わせるのはこちら
				 *   [342 * 180]
				 *   [331 * 174]
				 *   [320 * 168]
				 * 
				 * [W - 2208 * H - 1242] 16:9
				 *   [442 * 249]
				 *   [383 * 225]
				 */
				float sW = this.texture.rectTransform.sizeDelta.x;
				// sW and sH are the size before SetNativeSize, the box to fit; srcW and srcH below
				// are the native texture size.
				float sH = this.texture.rectTransform.sizeDelta.y;

				this.texture.SetNativeSize();

				float srcW = this.texture.rectTransform.sizeDelta.x;	// レンダーターゲットオブジェクトのサイズ
				float srcH = this.texture.rectTransform.sizeDelta.y;

				switch(this.fitPattern)
				{
					case FIT_PATTERN.HEIGHT:
						// Keeps the previous height and scales the width by the same factor. A
						// previous height of 200 with native 400x100 gives a rate of 2 and a size
						// of 800x200.
						float rateH = sH / srcH;
						
						this.texture.rectTransform.sizeDelta = new Vector2(srcW * rateH, sH);
						break;
					case FIT_PATTERN.WIDTH:
						float rateW = sW / srcW;
						
						this.texture.rectTransform.sizeDelta = new Vector2(sW, srcH * rateW);
						break;
					case FIT_PATTERN.FREE:
						// Without both rates set, the native size stays as the starting point for
						// the caps below.
						if (this.freeSizeRate.x > 0.01f && freeSizeRate.y > 0.01f)
						{
							this.texture.rectTransform.sizeDelta = new Vector2(srcW * this.freeSizeRate.x, srcH * this.freeSizeRate.y);
						}

						// 指定した最大サイズ以上であればサイズ調整をおこなう
						if (this.freeMaxSize.x > 0.01f)
						{
							if (this.freeMaxSize.x < this.texture.rectTransform.sizeDelta.x)
							{
								float rateFreeW = this.freeMaxSize.x / srcW;
								this.texture.rectTransform.sizeDelta = new Vector2(this.freeMaxSize.x, srcH * rateFreeW);
							}
						}

						if (this.freeMaxSize.y > 0.01f)
						{
							if (this.freeMaxSize.y < this.texture.rectTransform.sizeDelta.y)
							{
								float rateFreeH = this.freeMaxSize.y / srcH;
								this.texture.rectTransform.sizeDelta = new Vector2(srcW * rateFreeH, this.freeMaxSize.y);
							}
						}
						break;
				}
			}
		}
		else if (null != this.targetSpRenderer)
		{
			// A new Sprite is built on each call, covering the whole texture with a centred pivot
			// at 100 pixels per unit.
			this.targetSpRenderer.sprite = Sprite.Create(texture2D, new Rect(0, 0, texture2D.width, texture2D.height), new Vector2(0.5f, 0.5f), 100.0f);
		}
		else if (null != this.objRenderer)
		{
			// Reading Renderer.material gives this renderer its own material instance.
			this.objRenderer.material.mainTexture = texture2D;
		}
		
		// Marks the load as finished. Through the isAccess setter this hides the loader and, with
		// isLoadingHide, shows the target again.
		this.isFirstLoad = false;
		this.isAccess = false;
		this.isError = false;
		this.loadingFileName = string.Empty;

		this.completeCallback?.Invoke();
	}

	/**
	 * サイズの調整
	 */
	public void FitSize()
	{
		/**
		 * [W - 1920 * H - 1080] 16:9
		 *   [320 * 180]
		 *   [480 * 270]
		 *   [640 * 360]
		 *   [720 * 405]
		 *   [768 * 432]
		 *   [800 * 450]
		 *   [896 * 504]
		 *   [1024 * 576]
		 *   [1280 * 720]
		 *   [1600 * 900]
		 *   
		 * [W - 1334 * H - 750] 24:13.5 //750
		 *   [256 * 144]
		 *
		 * [W - 2435 * H - 1125] 29:13.5 //1024
		 *   [497 * 256]
		 *   [409 * 216] aspect short
		 *   [366 * 192]短辺合わせるのはこちら
		 *   [342 * 180]
		 *   [331 * 174]
		 *   [320 * 168]
		 * 
		 * [W - 2208 * H - 1242] 16:9
		 *   [442 * 249]
		 *   [383 * 225]
		 */
		// 作業用に一旦ターゲットの情報を保存
		float srcW = this.texture.rectTransform.sizeDelta.x;	// 元から入っていたサイズ
		float srcH = this.texture.rectTransform.sizeDelta.y;

		// ネイティブのサイズを取得
		this.texture.SetNativeSize();

		float rateW = this.texture.rectTransform.sizeDelta.x;	// レンダーターゲットオブジェクトのサイズ
		float rateH = this.texture.rectTransform.sizeDelta.y;
		
		// 短辺を合わせる
		switch (this.fitPattern)
		{
			case FIT_PATTERN.HEIGHT:
				
				// LimitSize以上は調整する
				if ((0.0f < this.fitLimit) && (this.fitLimit < srcH))
				{
					srcH = this.fitLimit;
				}
				
				// rateW and rateH hold the native size here, so limitH is the factor from native
				// to target height. A previous height of 300 with fitLimit 200 and native 400x100
				// gives 200, a factor of 2 and a size of 800x200.
				float limitH = srcH / rateH;
				
				this.texture.rectTransform.sizeDelta = new Vector2(rateW * limitH, srcH);
				break;
			case FIT_PATTERN.WIDTH:
				
				// LimitSize以上は調整する
				if ((0.0f < this.fitLimit) && (this.fitLimit < srcW))
				{
					srcW = this.fitLimit;
				}

				float limitW = srcW / rateW;
				
				this.texture.rectTransform.sizeDelta = new Vector2(srcW, rateH * limitW);
				break;
			case FIT_PATTERN.FREE:
				break;
		}
	}

	/**
	 * テクスチャの破棄
	 (するべき)
	 */
	public bool DestoryTexture()
	{
		// Nothing is released before the first texture is set, and false is returned.
		if (this.isFirstLoad)
		{
			return false;
		}

		// キャッシュ型が使用中なら参照を切るだけ
		if (this.useTexture2DCash)
		{
			if (null != this.texture)
			{
				this.texture.sprite = null;

				if (!isKeepColor)
				{
					texture.SetColor(this.defaultColor);
				}
			}
			else if (null != this.targetSpRenderer)
			{
				this.targetSpRenderer.sprite = null;
			}
			else if (null != this.objRenderer)
			{
				this.objRenderer.material.mainTexture = null;
			}

			return false;
		}
		// ファイルから読み込んだ場合は、 destroyでメモリのなかにいるTextureのインスタンスを消す
		else
		{
			if (null != this.texture)
			{
				if (null != this.texture.sprite)
				{
					// Destroys the Sprite object held by the Image and disables the Image.
					UnityEngine.Object.DestroyImmediate(this.texture.sprite, this.destoryEmmidiate);
					this.texture.sprite = null;
					this.texture.enabled = false;
				}
			}
			else if (null != this.targetSpRenderer)
			{
				if (null != this.targetSpRenderer.sprite)
				{
					UnityEngine.Object.DestroyImmediate(this.targetSpRenderer.sprite, this.destoryEmmidiate);
					this.targetSpRenderer.sprite = null;
				}
			}
			else if (null != this.objRenderer)
			{
				if (null != this.objRenderer.material.mainTexture)
				{
					UnityEngine.Object.DestroyImmediate(this.objRenderer.material.mainTexture, this.destoryEmmidiate);
					this.objRenderer.material.mainTexture = null;
				}
			}
		}

		// After the destroy branch, asks AppManager to unload unused assets, passing false.
		if (null != ContentsBehaviour<AppManager>.Instance)
		{
			ContentsBehaviour<AppManager>.Instance.MemoryUnloadUnusedAssets(false);
		}

		this.destoryEmmidiate = false;
		this.loadingFileName = string.Empty;

		// True means the destroy branch ran, even when the target held nothing to destroy.
		return true;
	}
	
	/**
	 * 画像を削除する
	 */
	public void ResetImage()
	{
		// Clears references on every target kind present, not just the first, and destroys
		// nothing; isFirstLoad is untouched.
		if (null != this.texture)
		{
			this.texture.sprite = null;
			if(!isKeepColor)
			{
				texture.SetColor(defaultColor);
			}
		}
		if (null != this.targetSpRenderer)
		{
			this.targetSpRenderer.sprite = null;
		}
		if (null != this.objRenderer && this.objRenderer.material != null)
		{
			this.objRenderer.material.mainTexture = null;
		}
	}
	
	private void LoadError(Access access)
	{
		this.LoadError();
	}

	/// <summary>
	/// Going through the setter hides the loader and, with isLoadingHide, shows the target again.
	/// </summary>
	private void LoadError()
	{
		this.isAccess = false;
		this.isError = true;

		this.loadingFileName = string.Empty;
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		// Set before the cancel so later isAccess writes skip the loader; isFirstLoad is forced
		// false so DestoryTexture does not return early.
		this.isDestroyed = true;
		
		this.CancelPrevImageAccess();

		if (null != this.insObjLoader)
		{
			UnityEngine.Object.Destroy(this.insObjLoader);
		}
		
		this.isFirstLoad = false;
		
		this.DestoryTexture();
	}

	/// <summary>
	/// Coroutine that shows one shared loader and waits for each component, in array order, to
	/// finish loading; null entries are skipped. On the first error it hides the loader and stops,
	/// leaving the targets and loadingHideObj hidden. Otherwise it enables every target and shows
	/// loadingHideObj again. isLoadingHide stays false afterwards.
	/// </summary>
	public static IEnumerator WaitForImageLoading(ImageComponent[] imageComponents, GameObject[] loadingHideObj, GameObject objLoader)
	{
		// 表示非表示操作
		foreach (var imageComponent in imageComponents)
		{
			if (null != imageComponent)
			{
				imageComponent.isLoadingHide = false;
				// Only the target is hidden here, so loads already in progress carry on.
				imageComponent.gameObjectTarget.SafeActive(false);
			}
		}
			
		loadingHideObj.SafeActive(false);
		objLoader.SetActive(true);

		foreach (var imageComponent in imageComponents)
		{
			if (null != imageComponent)
			{
				while (imageComponent.isAccess)
				{
					yield return null;
				}

				if (imageComponent.isError)
				{
					objLoader.SetActive(false);
					yield break;
				}
			}
		}
			
		foreach (var imageComponent in imageComponents)
		{
			if (null != imageComponent)
			{
				imageComponent.Enable();
			}
		}

		loadingHideObj.SafeActive(true);
		objLoader.SafeActive(false);
	}

	/// <summary>
	/// Checks the target kinds in the same order as loading, and returns null when none is present.
	/// </summary>
	public Texture GetTexture()
	{
		if (null != this.texture)
		{
			return this.texture.mainTexture;
		}
		else if (null != this.targetSpRenderer)
		{
			return this.targetSpRenderer.material.mainTexture;
		}
		else if (null != this.objRenderer)
		{
			return this.objRenderer.material.mainTexture;
		}

		return null;
	}

	/// <summary>
	/// Only Image and SpriteRenderer targets take a sprite; a plain Renderer is left unchanged.
	/// </summary>
	public void SetSprite(Sprite sprite)
	{
		if (null != this.texture)
		{
			this.texture.sprite = sprite;
		}
		else if (null != this.targetSpRenderer)
		{
			this.targetSpRenderer.sprite = sprite;
		}
		else if (null != this.objRenderer)
		{
		}
	}

	public Sprite GetSprite()
	{
		if (null != this.texture)
		{
			return this.texture.sprite;
		}
		else if (null != this.targetSpRenderer)
		{
			return this.targetSpRenderer.sprite;
		}
		else if (null != objRenderer)
		{
			return null;
		}
		
		return null;
	}

	/**
	 * GameObjectの有効化
	 */
	public override void Enable()
	{
		this.targetObject.SafeActive(true);
	}

	/**
	 * GameObjectの無効化
	 */
	public override void Disable()
	{
		this.targetObject.SafeActive(false);
		
		// 前のロード中のAccessがあれば、キャンセルして削除
		this.CancelPrevImageAccess();
	}
	
	public void SetColor(Color col)
	{
		if (null != this.texture)
		{
			this.texture.color = col;
		}
		else if (null != this.targetSpRenderer)
		{
			this.targetSpRenderer.color = col;
		}
	}

	/// <summary>
	/// Returns white for a Renderer-only target or when no target is present.
	/// </summary>
	public Color GetColor()
	{
		if (null != this.texture)
		{
			return this.texture.color;
		}
		else if (null != this.targetSpRenderer)
		{
			return this.targetSpRenderer.color;
		}
		
		return Color.white;
	}
	
	public void SetMaterial(Material mat)
	{
		if (null != this.texture)
		{
			this.texture.material = mat;
		}
		else if(null != this.targetSpRenderer)
		{
			this.targetSpRenderer.material = mat;
		}
	}

	/// <summary>
	/// Width and height come from the Image's rect and are 0 without an Image.
	/// </summary>
	public float width
	{
		get {
			return (null != this.texture)?this.texture.rectTransform.rect.width:0;
		}
	}

	public float height
	{
		get {
			return (null != this.texture)?this.texture.rectTransform.rect.height:0;
		}
	}

	public void SetSize(Vector2 size)
	{
		if(null != this.texture)
		{
			this.texture.rectTransform.sizeDelta = size;
		}
	}
}

/*
 * Fills one item cell from master item, user item or reward data. The MstItemGroupData, user-item,
 * reward and count overloads all funnel into InitItemData(MstItemData), which shows the card or
 * generic image by item type, sets name, id and description, picks background and frame sprites,
 * and wires the button to the stored callbacks; the count overloads then set the count label or an
 * infinity marker. Background and frame sprites are cached per instance in two dictionaries keyed
 * by BG_TYPE. Awake must run before SetItemName so best-fit resizing can be restored.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;


public class ItemDataView : PrefabBehaviour {
	/// <summary>
	/// 表示オブジェクト(画像)
	/// </summary>
	[SerializeField] protected GameImageView itemImage;

	/// <summary>表示オブジェクト(カード)</summary>
	[SerializeField] protected CardImageView cardImage;

	/// <summary>
	/// アイテムID
	/// </summary>
	[SerializeField] private Text txtItemId;

	/// <summary>
	/// アイテム名
	/// </summary>
	[SerializeField] protected Text txtItemName;

	/// <summary>
	/// アイテム所持数
	/// </summary>
	[SerializeField] protected Text txtItemCount;

	/// <summary>
	/// アイテム所持数 無限オブジェクト
	/// </summary>
	[SerializeField] protected GameObject gmoInfinityCount;

	/// <summary>
	/// アイテム説明
	/// </summary>
	[SerializeField] protected Text txtItemDescription;

	/// <summary>
	/// アイテム背景
	/// </summary>
	[SerializeField] public GameObject itemBg;
	
	/// <summary>
	/// アイテム枠
	/// </summary>
	[SerializeField] public GameObject itemFrame;

	/// <summary>
	/// アイテム用の画像を、No-Frame 対応の画像で表示する
	/// </summary>
	[SerializeField] protected bool isNoFrameIcon;

	/// <summary>
	/// ボタン用のコンポーネント
	/// </summary>
	[SerializeField] public ButtonComponent buttonComponent;

	/// <summary>
	/// アイテムマスタデータ
	/// </summary>
	public MstItemData mstItem;

	/// <summary>
	/// ユーザアイテムデータ
	/// </summary>
	public UserItemDataBase userItem;
	
	/// <summary>
	/// 決定コールバック
	/// </summary>
	private Action<ItemDataView> pushedAction;

	/// <summary>
	/// 長押しコールバック
	/// </summary>
	private Action<ItemDataView> longPressedAction;

	/// <summary>
	/// 背景イメージ
	/// </summary>
	protected Image imgItemBg;

	/// <summary>
	/// 枠イメージ
	/// </summary>
	protected Image imgItemFrame;

	/// <summary>
	/// 背景種別
	/// </summary>
	protected enum BG_TYPE
	{
		NORMAL,
		AVATAR,
		STUDIO,
		COMMU,
		DEGREE,
	}

	/// <summary>
	/// 背景画像辞書
	/// </summary>
	protected Dictionary<BG_TYPE, Sprite> bgSpriteDict = new Dictionary<BG_TYPE, Sprite>();
	/// <summary>
	/// 枠画像辞書
	/// </summary>
	protected Dictionary<BG_TYPE, Sprite> frameSpriteDict = new Dictionary<BG_TYPE, Sprite>();

	/// <summary>
	/// アイテム名の半角スペース自動改行 有効/無効<br />
	/// trueはon、falseはoff
	/// </summary>
	[SerializeField]
	[DisplayName("アイテム名表示設定")]
	[Tooltip("半角スペースの自動改行 有効/無効")]
	private bool isOnByteSpaceReturn = true;

	/// <summary>
	/// 背景スプライトを取得する
	/// </summary>
	protected Sprite GetBackGroundSprite(BG_TYPE bgType, bool isFrame = false)
	{
		// The frame and background caches are separate, so one BG_TYPE maps to two different
		// sprites.
		var dict = isFrame ? frameSpriteDict : bgSpriteDict;
		if (dict.ContainsKey(bgType))
		{
			return dict[bgType];
		}

		var path = string.Empty;

		// isNoFrameIcon switches to a separate image set; NORMAL and any unlisted value take the
		// default path.
		if (isNoFrameIcon)
		{
			switch (bgType)
			{
				case BG_TYPE.AVATAR: path = isFrame ? "Images/IconBg_NoFrame/avatar_icon" : "Images/IconBg_NoFrame/avatar_bg"; break;
				case BG_TYPE.COMMU: path = isFrame ? "Images/IconBg_NoFrame/comm_icon" : "Images/IconBg_NoFrame/comm_bg"; break;
				case BG_TYPE.STUDIO: path = isFrame ? "Images/IconBg_NoFrame/studio_icon" : "Images/IconBg_NoFrame/studio_bg"; break;
				case BG_TYPE.DEGREE: path = isFrame ? "Images/IconBg_NoFrame/degree_icon" : "Images/IconBg_NoFrame/degree_bg"; break;
				default: path = isFrame ? "Images/IconBg_NoFrame/clear" : "Images/IconBg_NoFrame/item_bg"; break;
			}
		}
		else
		{
			switch (bgType)
			{
				case BG_TYPE.AVATAR: path = isFrame ? "Images/IconBg/ava_item_frame" : "Images/IconBg/ava_item_bg"; break;
				case BG_TYPE.COMMU: path = isFrame ? "Images/IconBg/comm_item_frame" : "Images/IconBg/comm_item_bg"; break;
				case BG_TYPE.STUDIO: path = isFrame ? "Images/IconBg/studio_item_frame" : "Images/IconBg/studio_item_bg"; break;
				case BG_TYPE.DEGREE: path = isFrame ? "Images/IconBg/degree_item_frame" : "Images/IconBg/degree_item_bg"; break;
				default: path = isFrame ? "Images/IconBg/item_frame" : "Images/IconBg/item_bg"; break;
			}
		}

		Sprite sprite = null;
		// The sprite is returned only if the load callback has set it by the time Load returns. A
		// null result is not stored, so a later call tries the load again.
		AppUtility.Load<Sprite>(path, (_sprite) => sprite = _sprite, Cache.CACHE_TYPE.PANEL);
		if (null != sprite)
		{
			dict.Add(bgType, sprite);
		}
		return sprite;
	}

	/// <summary>
	/// Awake
	/// </summary>
	void Awake()
	{
		// Saves the name text's designed font size and best-fit flag before any text is set, for
		// SetItemName to restore.
		if (null != txtItemName)
		{
			itemNameTextBaseFontSize = txtItemName.fontSize;
			itemNameResizeTextForBestFit = txtItemName.resizeTextForBestFit;
		}
	}

	/// <summary>
	/// txtItemName から文字列を取得する
	/// </summary>
	/// <returns>生の文字列</returns>
	public string GetItemName()
	{
		return (null != txtItemName) ? txtItemName.text : string.Empty;
	}

	/// <summary>itemNameTextにテキストセットする時のfontSize自動調整対策 変数</summary>
	private int itemNameTextBaseFontSize;
	/// <summary>itemNameTextにテキストセットする時のfontSize自動調整対策 変数</summary>
	private bool itemNameResizeTextForBestFit;
	/// <summary>
	/// アイテム名を設定する
	/// </summary>
	/// <param name="name">アイテム名</param>
	public void SetItemName(string name)
	{
		if(null != txtItemName)
		{
			// With isOnByteSpaceReturn on, the one-argument SetLabel is used; otherwise false is
			// passed, and best fit is reset first when the prefab had it enabled.
			if (isOnByteSpaceReturn)
			{
				txtItemName.SetLabel(name);
			}
			else
			{
				if (itemNameResizeTextForBestFit)
				{
					//resizeTextForBestFitを有効にしたままテキストセットすると変更前テキストを含めて判断してしまう
					//戻してからから新しいテキストセットすれば大丈夫
					txtItemName.fontSize = itemNameTextBaseFontSize;
					txtItemName.resizeTextForBestFit = true;
				}
				txtItemName.SetLabel(name, false);
			}
		}
	}

	/// <summary>
	/// マスタアイテム表示初期化
	/// </summary>
	/// <param name="item">MstItemGroupData</param>
	/// <param name="pushedAction">押下時のコールバック</param>
	/// <param name="longPressedAction">長押し時のコールバック</param>
	public void InitItemData(MstItemGroupData item, Action<ItemDataView> pushedAction = null, Action<ItemDataView> longPressedAction = null)
	{
		InitItemData(item.itemData, pushedAction, longPressedAction);
	}

	/// <summary>
	/// マスタアイテム表示初期化
	/// </summary>
	/// <param name="item">MstItemData</param>
	/// <param name="itemCount">アイテム数</param>
	/// <param name="pushedAction">決定時のコールバック処理</param>
	/// <param name="longPressedAction">長押し時のコールバック処理</param>
	public void InitItemData(MstItemData item, int itemCount, Action<ItemDataView> pushedAction = null, Action<ItemDataView> longPressedAction = null)
	{
		InitItemData(item, pushedAction, longPressedAction);
		// When item is null the call above returns early, but the count is still set here, with
		// the infinity marker off.
		var isInfinity = (item != null && item.isInfinity);
		SetItemCount(itemCount, isInfinity);
	}

	/// <summary>
	/// マスタアイテム表示初期化
	/// </summary>
	/// <param name="item">MstItemData</param>
	/// <param name="pushedAction">押下時のコールバック</param>
	/// <param name="longPressedAction">長押し時のコールバック</param>
	public void InitItemData(MstItemData item, Action<ItemDataView> pushedAction = null, Action<ItemDataView> longPressedAction = null)
	{
		// A null item leaves every field and label from the previous item untouched.
		if (item == null)
		{
			return;
		}

		mstItem = item;

		this.pushedAction = pushedAction;
		this.longPressedAction = longPressedAction;

		//表示オブジェクト非表示
		if (null != cardImage) cardImage.Disable();
		if (null != itemImage) itemImage.Disable();
		
		// Both image components were just hidden, so each branch enables at most one; CARD_LUCK
		// enables neither.
		switch (item.itemType)
		{
			//カード
			case AppDefine.ITEM_TYPE.CARD:
			{
				if (null != cardImage)
				{
					cardImage.Enable();
					// Card items show the card image built from Cache.mst.card and take their name
					// from the card data joined with a single space; if GetCardData finds nothing,
					// the name label keeps its old text.
					cardImage.InitCardImage(Cache.mst.card[item.itemId], 0);
				}

				var mstCardData = Cache.mst.GetCardData( mstItem.itemId );
				if( null != mstCardData) SetItemName( mstCardData.GetCardName( " " ) );
				break;
				}

			case AppDefine.ITEM_TYPE.CARD_LUCK:
				SetItemName(item.itemName);
				break;

			//家具
			case AppDefine.ITEM_TYPE.APART_INTERIOR:
				if (null != itemImage)
				{
					itemImage.Enable();
					itemImage.LoadImage(DEFINE_FILE.IMAGE_TYPE.INTERIOR_ITEM, item.resourceId );
				}

				SetItemName(item.itemName);
				break;

			//忠誠度アイテム
			case AppDefine.ITEM_TYPE.DEGREE:
				if (null != itemImage)
				{
					const float nearlyZero = 0.001f;
					var trans = itemImage.rectTransform;
					// Anchors closer than 0.001 count as a single point. A stretched image with
					// anchorMin (0,0) and anchorMax (1,1) is not, so its current rect size is
					// read, the anchors move to the centre and sizeDelta is set to that size,
					// keeping the on-screen size before width fitting.
					bool isPointAnchor = trans.anchorMax.x - trans.anchorMin.x <= nearlyZero
						&& trans.anchorMax.y - trans.anchorMin.y <= nearlyZero;
					if (isPointAnchor)
					{
						// アンカーが一点に設定されていたらそのまま FitWidth にする
						itemImage.isFitSize = true;
						itemImage.fitPattern = ImageComponent.FIT_PATTERN.WIDTH;
					}
					else
					{
						// 現在の画像サイズ
						var width = trans.rect.width;
						var height = trans.rect.height;
						// アンカーを Fit の中心に設定、サイズ再設定
						trans.anchorMax = Vector2.one * 0.5f;
						trans.anchorMin = Vector2.one * 0.5f;
						trans.sizeDelta = new Vector2(width, height);

						// FitWidth 設定
						itemImage.isFitSize = true;
						itemImage.fitPattern = ImageComponent.FIT_PATTERN.WIDTH;

						// アンカー位置再設定メッセージ出力
						AppDebug.LogWarning("画像サイズを無理に変更しました。動作を確認してください:" + gameObject.name, "Develop");
					}

					itemImage.Enable();
					itemImage.LoadImageName(item.imageName);
				}

				SetItemName(item.itemName);
				break;

			default:
				if (null != itemImage)
				{
					itemImage.Enable();
					itemImage.LoadImageName(item.imageName);
				}

				SetItemName(item.itemName);
				break;
		}

		// Id, description and background are set after the type branch for every non-null item.
		txtItemId.SetLabel(item.itemId);
		txtItemDescription.SetLabel(item.description);
		SetBackGround(item.itemId, item.itemType);

		// The push handler is always registered; the long-hold trigger is registered only when a
		// long-press callback was given.
		buttonComponent.SetBtnInit(OnPushed);
		if (this.longPressedAction != null)
		{
			buttonComponent.SetBtnInit(OnLongPressed, ButtonComponent.Trigger.OnLongHold);
		}
	}

	/// <summary>
	/// 背景表示
	/// </summary>
	protected void SetBackGround(int itemId, AppDefine.ITEM_TYPE itemType)
	{
		// Maps item type to a background family; unlisted types, including CARD and
		// APART_INTERIOR, get NORMAL.
		switch (itemType)
		{
			//アバター
			case AppDefine.ITEM_TYPE.AVATAR:
			case AppDefine.ITEM_TYPE.AVATAR_THUMB:
				SetBackGround(BG_TYPE.AVATAR);
				break;
			//試着室
			case AppDefine.ITEM_TYPE.FURNITURE:
			case AppDefine.ITEM_TYPE.MOTION:
				SetBackGround(BG_TYPE.STUDIO);
				break;
			//コミュ
			case AppDefine.ITEM_TYPE.CCN_ITEM:
				MstCommunicationItemData commuItem = Cache.mst.GetCommuninationItemData(itemId);
				// Only communication items with category 1 use the COMMU background; any other
				// category or a missing master entry falls back to NORMAL.
				if (commuItem != null && commuItem.categoryId == 1)
				{
					SetBackGround(BG_TYPE.COMMU);
				}
				else
				{
					SetBackGround(BG_TYPE.NORMAL);
				}
				break;
			case AppDefine.ITEM_TYPE.DEGREE:
			case AppDefine.ITEM_TYPE.DEGREE_FRAME:
				SetBackGround(BG_TYPE.DEGREE);
				break;
			default:
				SetBackGround(BG_TYPE.NORMAL);
				break;
		}
	}

	/// <summary>
	/// 背景を表示する
	/// </summary>
	protected void SetBackGround(BG_TYPE bgType)
	{
		//アイテムの背景
		if (null != itemBg && null == imgItemBg)
		{
			// The Image is looked up once and kept; GetComponentInChildren also checks itemBg
			// itself.
			imgItemBg = itemBg.GetComponentInChildren<Image>();
		}

		//アイテムの枠
		if (null != itemFrame && null == imgItemFrame)
		{
			imgItemFrame = itemFrame.GetComponentInChildren<Image>();
		}

		if (null != imgItemBg)
		{
			// Both layers are filled from the cache, and a missing itemBg or itemFrame simply
			// skips that layer.
			imgItemBg.sprite = GetBackGroundSprite(bgType);
		}

		if (null != imgItemFrame)
		{
			imgItemFrame.sprite = GetBackGroundSprite(bgType, true);
		}
	}

	/// <summary>
	/// 管理アイテム表示初期化
	/// </summary>
	/// <param name="item">UserItemDataBase</param>
	/// <param name="pushedAction">押下時のコールバック</param>
	/// <param name="longPressedAction">長押し時のコールバック</param>
	public void InitItemData(UserItemDataBase userItem, Action<ItemDataView> pushedAction = null, Action<ItemDataView> longPressedAction = null)
	{
		// userItem is stored before the null check, so passing null clears the previous user item
		// while leaving the rest of the display as it was.
		this.userItem = userItem;
		if (this.userItem == null)
		{
			return;
		}

		
		InitItemData(this.userItem.itemData, pushedAction, longPressedAction);

		bool isInfinity = (userItem.itemData != null && userItem.itemData.isInfinity);

		// The count comes from the user's holdings rather than from a caller argument.
		SetItemCount(this.userItem.itemCount, isInfinity);
	}
	/// <summary>
	/// 報酬表示初期化
	/// </summary>
	/// <param name="item">MstRewardBaseData</param>
	/// <param name="pushedAction">押下時のコールバック</param>
	/// <param name="longPressedAction">長押し時のコールバック</param>
	public void InitItemData(MstRewardBaseData rewardData, Action<ItemDataView> pushedAction = null, Action<ItemDataView> longPressedAction = null)
	{
		bool isInfinity = false;
		// Only rewards that are items and exist in Cache.mst.item reset the display. Other rewards
		// update just the count, shown as rewardValue, and keep the previous image and name.
		if( rewardData.isItemData && Cache.mst.item.ContainsKey(rewardData.rewardId) )
		{
			var mstItemData = Cache.mst.item[rewardData.rewardId];
			InitItemData( mstItemData, pushedAction, longPressedAction);
			isInfinity = mstItemData.isInfinity;
		}
		SetItemCount(rewardData.rewardValue, isInfinity);
	}
	/// <summary>
	/// アイテム数表記
	/// </summary>
	/// <param name="count">アイテム数</param>
	private void SetItemCount(int itemCount, bool isInfinity = false)
	{
		// The label and marker swap only when the infinity object exists; the number is written
		// either way, so a prefab without the marker always shows the count.
		if (gmoInfinityCount != null)
		{
			txtItemCount.SafeActive(!isInfinity);
			gmoInfinityCount.SafeActive(isInfinity);
		}
		txtItemCount.SetLabel(itemCount);
	}

	/// <summary>
	/// 押下時
	/// </summary>
	private void OnPushed()
	{
		if (pushedAction != null)
		{
			// Passes this view so the handler can read mstItem or userItem.
			pushedAction(this);
		}
	}

	/// <summary>
	/// 長押し時
	/// </summary>
	private void OnLongPressed()
	{
		if(longPressedAction != null)
		{
			longPressedAction(this);
		}
	}

	public Sprite GetItemSprite()
	{
		// Reads only the generic image, not the card image used by CARD items.
		return (null != itemImage) ? itemImage.GetSprite() : null;
	}

	/// <summary>
	/// アイテム数を表示する
	/// </summary>
	public void DisplayItemCount(bool enable)
	{
		// Toggles only the number label, not the infinity marker.
		txtItemCount.SafeActive(enable);
	}
}

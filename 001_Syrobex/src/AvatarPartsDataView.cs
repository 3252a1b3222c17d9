/*
 * Shows one avatar item as a thumbnail button and reports taps to callbacks the caller supplies. A
 * short tap selects or deselects the part and calls the set or delete callback; a long hold opens
 * the item's details through the info callback. Which tap rules apply depends on whether a set
 * callback was passed. The highlight only mirrors avatarItem.isSelect, which this view reads but
 * never writes, so the caller keeps the flag current and calls ViewUpdate.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class AvatarPartsDataView : PrefabBehaviour
{

	[SerializeField]
	[DisplayName("パーツ背景")]
	private Image imgPartsBack;

	[SerializeField]
	[DisplayName("パーツイメージ")]
	private GameImageView imgviewParts;

	[SerializeField]
	[DisplayName("パーツボタン")]
	private ButtonComponent btnParts;

	[SerializeField]
	[DisplayName("パーツボタンイメージ")]
	private Image imgParts;

	[SerializeField]
	[DisplayName("パーツ設定番号")]
	private Text txtPartsSetNo;

	[SerializeField]
	[DisplayName("選択番号オブジェクト")]
	private GameObject gmoNoPartsSelect;

	[SerializeField]
	[DisplayName("選択時表示イメージ")]
	private Image imgSelect;

	private System.Action<AvatarItemData> PartsInfoCreateModl;
	private System.Action<AvatarItemData> PartsButtonDeleteAction;
	private System.Action<AvatarItemData, System.Action> PartsButtonSetAction;

	private AvatarItemData avatarItem;

	private void Awake()
	{
		if (null != btnParts) {
			// A long hold fires after 0.2 seconds.
			btnParts.longTapDuration = 0.2f;
		}
	}

	/// <summary>
	/// パーツ情報の設定
	/// </summary>
	public void InitDataView(AvatarItemData avatarItem
        , System.Action<AvatarItemData> PartsInfoCreateModl = null
        , System.Action<AvatarItemData> PartsButtonDeleteAction = null
        , System.Action<AvatarItemData, System.Action> PartsButtonSetAction = null
    )
	{
		this.avatarItem = avatarItem;
		this.PartsInfoCreateModl = PartsInfoCreateModl;
		this.PartsButtonDeleteAction = PartsButtonDeleteAction;
		this.PartsButtonSetAction = PartsButtonSetAction;

		imgviewParts.LoadImageName(avatarItem.GetAvatarPartsThumbImage());

		if (btnParts != null)
		{
			//選択ボタン
			btnParts.BtnInit(OnPartsButton);

			//パーツ詳細モーダル表示ボタン
			btnParts.BtnInit(OnPartsButtonHold, 1, ButtonComponent.Trigger.OnLongHold);
		}

		gmoNoPartsSelect.gameObject.SetActive(false);

		// The set-number badge shows only for a selected 300 or 400 item when a set callback was
		// given.
		if(!this.avatarItem.isSelect)
		{
			PartsSelectObjectSetting(false);
		}
		else 
		{
			PartsSelectObjectSetting(true);

			if(PartsButtonSetAction != null)
			{
				if(this.avatarItem.categoryId == 400 || this.avatarItem.categoryId == 300)
				{
					gmoNoPartsSelect.gameObject.SetActive(true);

					txtPartsSetNo.SetLabel(this.avatarItem.setNo);
				}
			}
		}
	}

	public override void ViewUpdate()
	{
		// Refreshes the badge and the highlight from avatarItem, reflecting any change the caller
		// made to setNo or isSelect.
		txtPartsSetNo.SetLabel (avatarItem.setNo);

		if (avatarItem.isSelect)
		{
			PartsSelectObjectSetting(true);
		}
		else 
		{
			PartsSelectObjectSetting(false);
		}

		base.ViewUpdate();
	}

	/// <summary>
	/// パーツボタン押下時の処理
	/// </summary>
	private void OnPartsButton()
	{
		// Without a set callback, tapping any category except 100 hides the badge and reports the
		// item for deletion, whether or not it is selected.
		if(PartsButtonSetAction == null)
		{
			if(avatarItem.categoryId != 100)
			{
				gmoNoPartsSelect.gameObject.SetActive(false);
				if(PartsButtonDeleteAction != null)
				{
					PartsButtonDeleteAction(avatarItem);
				}
			}
		}
		else
		{
			if(!avatarItem.isSelect)
			{	
				SelectAction();

				if(PartsButtonSetAction != null)
				{
					if(avatarItem.categoryId == 400 || avatarItem.categoryId == 300)
					{
						// For 300 and 400 the caller receives Deselect, so it can clear this
						// button's highlight later.
						PartsButtonSetAction(avatarItem, Deselect);
					}
					else 
					{
						PartsButtonSetAction(avatarItem, null);
					}
				}
			}
			else
			{
				// A selected body (200) or background (100) part cannot be removed by tapping.
				if(avatarItem.categoryId != 200 && avatarItem.categoryId != 100)
				{
					Deselect();

					if(PartsButtonDeleteAction != null)
					{
						PartsButtonDeleteAction(avatarItem);
					}

				}
			}
		}
	}

	/// <summary>
	/// パーツ選択中のパーツの選択状態を切り替える
	/// </summary>
	public void SelectAction()
	{
		PartsSelectObjectSetting(true);

		if(avatarItem.categoryId == 400 || avatarItem.categoryId == 300)
		{
			gmoNoPartsSelect.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// パーツを選択状態を切られる
	/// </summary>
	public void Deselect()
	{
		PartsSelectObjectSetting(false);
	}

	/// <summary>
	/// パーツ詳細モーダルの表示
	/// </summary>
	private void OnPartsButtonHold()
	{
		// Requires exactly one touch, so a multi-touch hold does not open the modal.
		if (Input.touchCount == 1 && PartsInfoCreateModl != null)
		{
			PartsInfoCreateModl(avatarItem);
		}
	}

	/// <summary>
	/// パーツを選択中にする時の処理
	/// </summary>
	private void PartsSelectObjectSetting(bool isActive)
	{
		if(isActive)
		{
			imgSelect.gameObject.SetActive(isActive);
			 
			// Clothes, body and accessory parts get their own highlight colour; BG leaves the
			// colour unchanged.
			switch((AppDefine.AVATAR_PARTS_CATEGORY)avatarItem.categoryId)
			{
				case AppDefine.AVATAR_PARTS_CATEGORY.CLOTHES:
				{
					imgPartsBack.color = AppDefine.CLOTHES_COLOR;
				}
				break;
				case AppDefine.AVATAR_PARTS_CATEGORY.BODY:
				{
					imgPartsBack.color = AppDefine.BODY_COLOR;
				}
				break;
				case AppDefine.AVATAR_PARTS_CATEGORY.ACCE:
				{
					imgPartsBack.color = AppDefine.ACCE_COLOR;
				}
				break;
				case AppDefine.AVATAR_PARTS_CATEGORY.BG:
				{

				}
				break;
			}	
		}
		else 
		{
			// Deselecting also hides the set-number badge and restores NOT_SELECT_COLOR.
			imgSelect.gameObject.SetActive(isActive);
			gmoNoPartsSelect.gameObject.SetActive(isActive);
			imgPartsBack.color = AppDefine.NOT_SELECT_COLOR;
		}
	}

}

/*
 * Asks the player to confirm spending items to unlock a music track, showing the jacket, the item
 * and the counts before and after. SetData fills the texts only when the player holds enough
 * items. The message comes from text entry "Shop" 2050, with a built-in formatted string as
 * fallback. Decide and cancel run the base handler first and then the stored callback.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class TsukiTunesBuyModalController : ModalController
{

	/// <summary>
	/// 説明文
	/// </summary>
	[SerializeField]
	Text txtDescription = null;

	[SerializeField]
	GameImageView jacketImage = null;

	[SerializeField]
	Text txtItemName = null;

    [SerializeField]
    Text txtNowCnt = null;

	[SerializeField]
	Text txtAfterCnt = null;

	MstShopMusicData shopMusic;
	Action<MstShopMusicData> selectAction;
	Action cancelAction;

	public void SetData(MstShopMusicData shopMusic, MstItemData useItem, int itemHaving, Action<MstShopMusicData> selectAction, Action cancelAction)
	{
		this.shopMusic = shopMusic;
		this.selectAction = selectAction;
		this.cancelAction = cancelAction;

		if (this.jacketImage != null)
		{
			this.jacketImage.LoadImageName(shopMusic.releaseMusicDat.jacketImageResource);
		}

		// When the held count is below the cost, the description and counts are left as they were;
		// only the jacket is loaded.
		if (itemHaving >= shopMusic.costItemNum)
		{
			var mes = AppTextData.GetText("Shop", 2050,
										  useItem.itemName,
										  shopMusic.costItemNum,
										  shopMusic.releaseMusicDat.musicName
			);
			// An empty text entry falls back to the literal, with the cost and track name
			// highlighted in colour.
			if (string.IsNullOrEmpty(mes))
			{
				mes = string.Format("{0}を<color=#ED003EFF>{1}</color>個消費して\n<color=#ED003EFF>{2}</color>を解放しますか？",
									useItem.itemName,
									shopMusic.costItemNum,
									shopMusic.releaseMusicDat.musicName
				);
			}

			this.txtDescription.SetLabel(mes);
			this.txtItemName.SetLabel(useItem.itemName);
			this.txtNowCnt.SetLabel(itemHaving);
			// For example, holding 5 with a cost of 3 shows 2 remaining.
			this.txtAfterCnt.SetLabel(itemHaving - shopMusic.costItemNum);
		}

	}

	/// <summary>
	/// 決定押下時
	/// </summary>
	public override void OnDecideButton()
	{
		base.OnDecideButton();
		if (this.selectAction != null)
			this.selectAction(shopMusic);
	}

	public override void OnCancelButton()
	{
		base.OnCancelButton();
		if (this.cancelAction != null)
			this.cancelAction();
	}

}

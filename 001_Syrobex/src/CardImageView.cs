/*
 * Keeps the current card and awakening count so background switches can reuse them. InitCardImage
 * loads the card art and the list background, while a null card clears both images without hiding
 * the view. Until a card is set, ChangeCardBg and ChangeCardBigBg do nothing.
 */
using UnityEngine;

/// <summary>
/// カード画像の表示. カードの絵とカード一覧用の背景を読み込み、背景はカード詳細用の大きい背景にも切り替えられる.
/// </summary>
public class CardImageView : PrefabBehaviour
{
	[SerializeField, DisplayName("カード画像")]
	private GameImageView imgCard = null;

	[SerializeField, DisplayName("背景画像")]
	private GameImageView imgBg = null;

	private MstCardData mstCard;
	private int awakingCount;

	/// <summary>
	/// card の絵（覚醒数 awakingCnt のもの）と一覧用の背景を読み込む.
	/// </summary>
	public void InitCardImage(MstCardData card, int awakingCnt = 0)
	{
		mstCard = card;
		awakingCount = awakingCnt;
		if (null == card)
		{
			ResetImage();
			return;
		}
		gameObject.SafeActive(true);
		if (null != imgCard)
		{
			imgCard.LoadImageName(card.GetCardImageFilePath(awakingCnt));
		}
		// A newly set card always gets the list background, so a big background chosen earlier
		// through ChangeCardBigBg is replaced.
		ChangeCardBg();
	}

	/// <summary>
	/// 画像を外す. isHide ならビューも隠す.
	/// </summary>
	public void ResetImage(bool isHide = false)
	{
		if (null != imgCard)
		{
			imgCard.ResetImage();
		}
		if (null != imgBg)
		{
			imgBg.ResetImage();
		}
		if (isHide)
		{
			gameObject.SafeActive(false);
		}
	}

	/// <summary>
	/// 背景を一覧用にする.
	/// </summary>
	public void ChangeCardBg()
	{
		if (null != mstCard && null != imgBg)
		{
			imgBg.LoadImageName(mstCard.GetCardBackGroundListImage(awakingCount));
		}
	}

	/// <summary>
	/// 背景をカード詳細用の大きいものにする.
	/// </summary>
	public void ChangeCardBigBg()
	{
		if (null != mstCard && null != imgBg)
		{
			imgBg.LoadImageName(mstCard.GetCardBackGroundBigImage(awakingCount));
		}
	}

	/// <summary>
	/// 縦横比を保ったまま高さを height にする. card が今のカードと違えばその絵にする.
	/// </summary>
	public void CardFitSize(float height, MstCardData card)
	{
		// This is a reference comparison, so passing the card already shown skips reloading, and a
		// different card keeps the current awakening count.
		if (null != card && card != mstCard)
		{
			InitCardImage(card, awakingCount);
		}
		var rect = transform as RectTransform;
		if (null != rect && 0f < rect.sizeDelta.y)
		{
			// Width scales by the same factor as height; for example, 200×300 fitted to 150
			// becomes 100×150, and a zero height is skipped to avoid dividing by zero.
			rect.sizeDelta = new Vector2(rect.sizeDelta.x * height / rect.sizeDelta.y, height);
		}
	}
}

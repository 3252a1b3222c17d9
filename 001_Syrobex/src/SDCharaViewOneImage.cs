using UnityEngine;

/// <summary>
/// SD character drawn as one picture (the light SD mode of the live and attraction screens): the
/// costume's SD image of the card stands in for the jointed sprites.
/// </summary>
public class SDCharaViewOneImage : SDCharaView
{
	[SerializeField, DisplayName("SD画像")]
	private GameImageView oneImage = null;

	public void LoadSDOneImage(UserCardData card)
	{
		if (oneImage != null && card != null && card.costumeData != null)
		{
			oneImage.LoadImageName(card.costumeData.sdCostumeImage);
		}
	}
}

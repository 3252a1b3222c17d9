using UnityEngine;
using UnityEngine.UI;
using Syrobex;

public class LiveRaidEventMiniBottleController : MonoBehaviour
{
	[SerializeField]
	private Sprite[] bottlePercentImages;

	[SerializeField]
	private Image percentImage;

	/// <summary>
	/// Sets the percent image.
	/// </summary>
	/// <param name="imageIndex">Image index.</param>
	public void SetPercentImage(int imageIndex)
	{
		// imageIndex is the percent stage 0..4, so at least five sprites must be assigned.
		percentImage.sprite = bottlePercentImages[imageIndex];
	}
}

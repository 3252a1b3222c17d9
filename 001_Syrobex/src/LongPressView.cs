/*
 * Long-press gauge. Setting fillAmont fills the circle image and, at thresholds in the same units,
 * reveals the circle group with the white rabbit at dispStartTime, then swaps it for the yellow
 * rabbit at colorRabittTime. Awake empties the circle and hides the white rabbit and the circle
 * group.
 */
using UnityEngine;
using UnityEngine.UI;

public class LongPressView : PrefabBehaviour {

	[SerializeField, DisplayName("円")]
	private Image imgCircle;

	[SerializeField, DisplayName("白ウサ")]
	private Image imgTsukiusaW;

	[SerializeField, DisplayName("黄ウサ")]
	private Image imgTsukiusaY;

	[SerializeField, DisplayName("円グループ")]
	private GameObject gmoCircleGroup;

	[SerializeField , DisplayName("表示開始時間")]
	private float dispStartTime = 0;

	[SerializeField , DisplayName("ウサギ色変更時間")]
	private float colorRabittTime = 0;
	private bool		isActive = false;
	// ----------------------------------------------
	void Awake()
	{
		imgCircle.fillAmount = 0f;
		imgTsukiusaW.SafeActive(false);
		gmoCircleGroup.SafeActive( false );
	}

	/// <summary>
	/// ゲージの制御
	/// </summary>
	public float fillAmont
	{
		get
		{
			return imgCircle != null ?  imgCircle.fillAmount : 0.0f;
		}
		set
		{
			if( dispStartTime <= value && ! isActive )
			{
				imgTsukiusaW.SafeActive(true);
				gmoCircleGroup.SafeActive( true );
			}
			
			if( colorRabittTime <= value )
			{
				imgTsukiusaW.SafeActive(false);
				imgTsukiusaY.SafeActive(true);
			}
			
			if( imgCircle != null )
			{
				imgCircle.fillAmount = value;
			}
		}
	}
}

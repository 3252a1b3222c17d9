/*
 * Lights the first N of a row of Image plates and shows the rest as off, or shows all of them in
 * an unreleased style. How a plate changes depends on displayType: SPRITE swaps only the sprite,
 * COLOR changes only the color, and EACH does both. Off plates are hidden only when hideOffItem is
 * set, while unreleased plates are always shown. The extension methods let callers holding a null
 * view call the initializers without a check.
 */
using UnityEngine;

public class ListCountView : ContentsBehaviour
{
	/// <summary>
	/// 表示するプレートの制御関数
	/// </summary>
	private enum DISPLAY_TYPE
	{
		SPRITE,						// 画像Spriteの差し替え
		COLOR,						// color値の変更
		EACH,						// Spriteとcolor値の個別指定を行う
	}

	[Header("表示対象オブジェクト")]
	[SerializeField]
	private UnityEngine.UI.Image[] listItems;

	[Header("---点灯時設定---")]
	[SerializeField , DisplayName("点灯時の色") ]
	private Color onColor = Color.white;
	[SerializeField, DisplayName("点灯時の画像Sprite")]
	private Sprite onSprite;

	[Header("---消灯時設定---")]
	[SerializeField , DisplayName("消灯時の色") ]
	private Color offColor = Color.white;
	[SerializeField , DisplayName("消灯時の画像Sprite") ]
	private Sprite offSprite;

	[Header("---未解放、ランダム時の設定---")]
	[SerializeField , DisplayName("未解放、ランダム時の色") ]
	private Color unreleasedColor = new Color(0.6f , 0.6f , 0.6f);
	[SerializeField , DisplayName("未解放、ランダム時のSprite") ]
	private Sprite unreleasedSprite;

	[Header("---表示タイプ設定---")]
	[SerializeField]
	private DISPLAY_TYPE displayType = DISPLAY_TYPE.COLOR;

	/// <summary>
	/// その表示対象のプレートを非表示にするか
	/// 使わない時、表示を消すかどうか
	/// </summary>
	[SerializeField]
	private bool hideOffItem;

	public const int MIN_COST = 1;

	/// <summary>
	/// リストの初期化
	/// </summary>
	/// <param name="displayCount"></param>
	public void InitListView(int displayCount)
	{
		for (int index = 0; index < listItems.Length; index++)
		{
			// Example: displayCount 3 with five plates turns on indices 0 to 2 and turns off 3 and
			// 4; a count of zero or less turns all off, and one above the array length turns all
			// on.
			bool isOn = (displayCount > index);
			DisplayActiveItem(listItems[index], isOn);
		}
	}

	/// <summary>
	/// 全部オフの状態にする
	/// </summary>
	public void InitListViewOff()
	{
		for (int index = 0; index < listItems.Length; index++)
		{
			// Unlike InitListView, this ignores hideOffItem and forces every plate visible.
			DisplayUnReleased(listItems[index]);
		}
	}

	/// <summary>
	/// 対象プレートの表示、非表示を設定する
	/// </summary>
	/// <param name="item"></param>
	/// <param name="isActive"></param>
	private void DisplayActiveItem(UnityEngine.UI.Image item, bool isActive)
	{
		// Null entries in the array are skipped, so gaps in the serialized list are tolerated.
		if (item == null)
			return;

		item.gameObject.SetActive(isActive || !hideOffItem);		// HideOffItem == false の時は常に見せる。

		if (displayType == DISPLAY_TYPE.SPRITE || displayType == DISPLAY_TYPE.EACH)
			item.sprite = isActive ? onSprite : offSprite;

		if (displayType == DISPLAY_TYPE.COLOR || displayType == DISPLAY_TYPE.EACH)
			item.color = isActive ? onColor : offColor;
	}

	/// <summary>
	/// コストが未解放の時の表示。ランダム時の表示
	/// </summary>
	/// <param name="item"></param>
	private void DisplayUnReleased(UnityEngine.UI.Image item)
	{
		if (item == null)
			return;
		
		item.gameObject.SafeActive(true);

		if (displayType == DISPLAY_TYPE.SPRITE || displayType == DISPLAY_TYPE.EACH)
			item.sprite = unreleasedSprite;

		if (displayType == DISPLAY_TYPE.COLOR || displayType == DISPLAY_TYPE.EACH)
			item.color = unreleasedColor;
	}


}

public static class ListCounterExtension
{
	public static void SetInitListView(this ListCountView self, int displayCount)
	{
		if (self != null)
			self.InitListView(displayCount);
	}

	public static void SetInitListViewOff(this ListCountView self)
	{
		if (self != null)
			self.InitListViewOff();
	}
}

/*
 * Sets up one tab button in a row of birthday achievement tabs. SetData fills in the character
 * name and the received-count badge, and it picks the off/on sprites by the button's position in
 * the row. It then wires the button so that a press turns the button on and passes the stored
 * birthday id back to the caller's callback. SetData must run before presses do anything, because
 * OnPushButton ignores a press while no callback is stored.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AchievementsTabButton : PrefabBehaviour
{
	/// <summary>
	/// Position of the tab in the row. LEFT and RIGHT share one sprite pair, and LEFT shows it
	/// mirrored.
	/// </summary>
	public enum BUTTON_TYPE
	{
		LEFT,
		CENTER,
		RIGHT
	}

	[SerializeField]
	[DisplayName("誕生日キャラ名テキスト")]
	private Text txtCharaName;

	[SerializeField]
	[DisplayName("ボタンOFFの素材 左右")]
	private Sprite btnOffLeftRight;

	[SerializeField]
	[DisplayName("ボタンOFFの素材 中央")]
	private Sprite btnOffCenter;

	[SerializeField]
	[DisplayName("ボタンONの素材 左右")]
	private Sprite btnOnLeftRight;

	[SerializeField]
	[DisplayName("ボタンONの素材 中央")]
	private Sprite btnOnCenter;

	[SerializeField]
	[DisplayName("OFF")]
	private Image imgOff;

	[SerializeField]
	[DisplayName("ON")]
	private Image imgOn;

	[SerializeField]
	[DisplayName("ボタン")]
	public ButtonComponent btnBirthday;

	[SerializeField]
	[DisplayName("オブジェクト")]
	private GameObject btnObj;

	[SerializeField]
	[DisplayName("受け取りバッジオブジェクト")]
	private GameObject gmoReceiveBadge;

	[SerializeField]
	[DisplayName("受け取りバッジテキスト")]
	private Text txtReceiveBadge;

	/// <summary>
	/// Id passed back to the callback on a press. Only SetData sets it.
	/// </summary>
	private int achievementBirthdayId;

	private Action<int> callback;

	public void SetData(AchievementConstansData achievementData, int achievementBirthdayId, BUTTON_TYPE type, Action<int> callback)
	{
		txtCharaName.SetLabel(achievementData.birthdayCharaData.charaName);
		gmoReceiveBadge.SafeActive(achievementData.isReceive);
		// The count label is written only when the badge is shown, so a hidden badge keeps
		// whatever text it had before.
		if (achievementData.isReceive)
		{
			txtReceiveBadge.SetLabel(achievementData.receiveNum);
		}
		this.achievementBirthdayId = achievementBirthdayId;
		this.callback = callback;
		switch (type)
		{
		case BUTTON_TYPE.CENTER:
			imgOff.sprite = btnOffCenter;
			imgOn.sprite = btnOnCenter;
			break;
		case BUTTON_TYPE.LEFT:
			imgOff.sprite = btnOffLeftRight;
			imgOn.sprite = btnOnLeftRight;
			// A local X scale of -1 flips the shared left/right art so that it faces the other
			// way. RIGHT uses the same art unflipped.
			imgOff.transform.SetLocalScaleX(-1f);
			imgOn.transform.SetLocalScaleX(-1f);
			break;
		case BUTTON_TYPE.RIGHT:
			imgOff.sprite = btnOffLeftRight;
			imgOn.sprite = btnOnLeftRight;
			break;
		}
		btnBirthday.SetBtnInit(BtnOption.GetDone(OnPushButton), true);
	}

	public void OnPushButton()
	{
		// Until SetData has stored a callback, a press does nothing, not even changing the button
		// state.
		if (callback != null)
		{
			btnBirthday.State = true;
			callback(achievementBirthdayId);
		}
	}
}

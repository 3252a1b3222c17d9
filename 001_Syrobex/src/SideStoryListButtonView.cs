/*
 * Draws a character's face icon and name as a list button and reports that character's id when it
 * is tapped.
 */
using UnityEngine;
using UnityEngine.UI;

public class SideStoryListButtonView : PrefabBehaviour {

	[SerializeField, DisplayName("アイコン")]
	private GameImageView iconView;

	[SerializeField, DisplayName("名前")]
	private Text nameText;

	[SerializeField, DisplayName("ボタン")]
	private ButtonComponent button;

	System.Action<int> tapAction;
	private int charaId = 0;

	private void Awake()
	{
		button.SetBtnInit(new BtnOption(string.Empty,1,OnButton));
	}

	/// <summary>
	/// The character is looked up in master data first; the icon is optional, but the name text is
	/// always set. The callback is stored for OnButton.
	/// </summary>
	public void SetData(int _charaId, System.Action<int> tap)
	{
		charaId = _charaId;
		MstCharaData chara = Cache.mst.GetCharaData(charaId);

		if (null != iconView)
		{
			iconView.LoadImageName(chara.GetFaceIconPath(false));
		}
		
		nameText.SetLabel(chara.charaName);
		tapAction = tap;
	}

	/// <summary>
	/// Sends the id stored by the last SetData; with no callback a tap does nothing.
	/// </summary>
	public void OnButton()
	{
		if (tapAction != null)
		{
			tapAction(charaId);
		}
	}
}

/*
 * Draws one character icon in the dormitory setting list and reports taps on it. SetData looks up
 * the player's copy of the master character and checks whether it already lives in a room.
 * ViewUpdate then picks the ribbon and overlays from those flags plus isSelect, and SetSelectFrame
 * changes the selection and redraws. Taps reach the callback only for an owned character that is
 * not outing.
 */
using UnityEngine;
using UnityEngine.UI;

public class ApartmentSettingCharaIconView : PrefabBehaviour
{
	[SerializeField]
	[DisplayName("charaDataView")]
	private CharaDataView charaView;

	[SerializeField]
	[DisplayName("選択中フレーム")]
	private GameObject gmoSelectFrame;

	[SerializeField]
	[DisplayName("GrayOut")]
	private GameObject gmoGrayOut;

	[SerializeField]
	[DisplayName("リボン")]
	private Image imgRibbon;

	[SerializeField]
	[DisplayName("リボン文言")]
	private Text txtRibbon;

	[SerializeField]
	[DisplayName("選択不可能時オブジェクト")]
	private GameObject gmoUnSelect;

	[SerializeField]
	[DisplayName("選択ボタン")]
	private ButtonComponent btnSelect;

    public MstCharaData charaData { get; private set; }
    /// <summary>
    /// Null when the player does not own the character; the icon then shows the unselectable
    /// overlay and leaves the button unwired.
    /// </summary>
    private UserCharaData userCharaData;
    public bool isSelect { get; private set; }
    /// <summary>
    /// True when the character's id is a key of the room map given to SetData, meaning the
    /// character already occupies a room.
    /// </summary>
    public bool isLiving { get; private set; }

    private System.Action<UserCharaData> callback;

    [SerializeField]
    [DisplayName("おでかけ中の色")]
    private Color colorOuting;
    [SerializeField]
    [DisplayName("選択中の色")]
    private Color colorSelect;
    [SerializeField]
    [DisplayName("居住中の色")]
    private Color colorLiving;

	public void SetData(MstCharaData data, System.Collections.Generic.Dictionary<int, MapRoomDataView> mapCharaData, System.Action<UserCharaData> tapAction = null)
	{
		isSelect = false;
		isLiving = false;
		this.charaData = data;
		userCharaData = Cache.user.GetUserChara(data.charaId);
		isLiving = mapCharaData.ContainsKey(data.charaId);
        callback = tapAction;

        // Characters that are outing or not owned get no tap handler, so pressing them does
        // nothing.
        if (userCharaData != null && !userCharaData.isOuting)
        {
            btnSelect.SetBtnInit(OnClickDataView);
        }

		charaView.SetData(data);
		ViewUpdate();
	}

	/// <summary>
	/// Ribbon priority: a selected icon shows the selection ribbon. Otherwise an outing character
	/// shows the outing ribbon, and a character living in a room shows the living ribbon only if it
	/// is not outing. An unowned, unselected icon shows none.
	/// </summary>
	public override void ViewUpdate()
	{
		gmoSelectFrame.SafeActive(isSelect);
		// Starts from the selection look and hides it unless the icon is selected; the branch
		// below may then recolor the ribbon and show it.
		imgRibbon.SetColor(colorSelect);
		txtRibbon.SetLabel(AppTextData.GetText("Apartment", 1420));
		imgRibbon.gameObject.SafeActive(isSelect);

		gmoGrayOut.SafeActive(userCharaData != null && userCharaData.isOuting);
		gmoUnSelect.SafeActive(userCharaData == null);

		if (userCharaData != null && !isSelect)
		{
			if (userCharaData.isOuting)
			{
				imgRibbon.gameObject.SafeActive(true);
				imgRibbon.SetColor(colorOuting);
				txtRibbon.SetLabel(AppTextData.GetText("Apartment", 1011));
			}
			else if (isLiving)
			{
				imgRibbon.gameObject.SafeActive(true);
				imgRibbon.SetColor(colorLiving);
				txtRibbon.SetLabel(AppTextData.GetText("Apartment", 1010));
			}
		}
	}

    /// <summary>
    /// 選択フレーム切り替え
    /// </summary>
    public void SetSelectFrame(bool _isSelected)
    {
        isSelect = _isSelected;
        ViewUpdate();
    }

	/// <summary>
	/// キャラ詳細を開く
	/// </summary>
	private void OnClickDataView()
	{
        if (callback != null)
        {
            // Passes the player's character data, not the master data.
            callback(userCharaData);
        }
	}

}

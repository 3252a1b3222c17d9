/*
 * Lets the player pick auto-formation conditions through toggle groups and hands them back on
 * decide. Each group's active toggle is read by parsing its GameObject name as an int, and an
 * empty group or a non-numeric name falls back to a default. The callback is passed to HideModal
 * rather than called directly, and the attraction value stays 0 unless SetData enabled it.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 自動編成の条件を選ぶモーダル. グループ、並べ方、イベント（ランドではアトラクションも）をトグルで選び、
/// 決定で閉じてから action(グループID, 並べ方, イベントID, アトラクションID) を呼ぶ.
/// 各トグルの名前がその値で、選ばれていなければ 0（指定なし）、並べ方は総合値.
/// </summary>
public class AutoSettingModalController : ModalController
{
	[SerializeField, DisplayName("グループ")]
	private ToggleGroup groupToggles = null;

	[SerializeField, DisplayName("並べ方")]
	private ToggleGroup sortToggles = null;

	[SerializeField, DisplayName("イベント")]
	private ToggleGroup eventToggles = null;

	[SerializeField, DisplayName("アトラクション")]
	private ToggleGroup attractionToggles = null;

	private Action<int, AppDefine.CARD_SORT, int, int> action;
	private bool isAttraction;

	public void SetData(Action<int, AppDefine.CARD_SORT, int, int> action, bool isAttraction = false)
	{
		this.action = action;
		this.isAttraction = isAttraction;
		attractionToggles.SafeActive(isAttraction);
	}

	public override void OnDecideButton()
	{
		// All values are read before hiding, so the callback gets the choices as they stood when
		// decide was pressed.
		int groupId = GetSelected(groupToggles, 0);
		var sortId = (AppDefine.CARD_SORT)GetSelected(sortToggles, (int)AppDefine.CARD_SORT.ALL_STATE);
		int eventId = GetSelected(eventToggles, 0);
		int attractionId = isAttraction ? GetSelected(attractionToggles, 0) : 0;
		HideModal(() =>
		{
			if (null != action)
			{
				action(groupId, sortId, eventId, attractionId);
			}
		});
	}

	/// <summary>
	/// 選ばれているトグルの名前の値. なければ defaultValue.
	/// </summary>
	private static int GetSelected(ToggleGroup group, int defaultValue)
	{
		var toggle = (null != group) ? group.ActiveToggles().FirstOrDefault() : null;
		int value;
		// Example: an active toggle named "3" gives 3, while one named "Toggle" fails TryParse and
		// gives defaultValue.
		return (null != toggle && int.TryParse(toggle.name, out value)) ? value : defaultValue;
	}
}

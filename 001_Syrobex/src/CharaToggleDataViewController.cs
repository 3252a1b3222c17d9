/*
 * Shows one character as a toggle row. InitDataView stores the character, loads its face icon and
 * name, and records its main group id so that a parent list can check or uncheck the row by group
 * through ToggleCheck.
 */
using UnityEngine;
using Syrobex;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CharaToggleDataViewController : PrefabBehaviour
{
	#region declarations
	/// <summary>
	/// SDキャラ画像.
	/// </summary>
	[SerializeField] [DisplayName("SDキャラ画像")] GameImageView gimgSDChara;

	/// <summary>
	/// Charaの名称.
	/// </summary>
	[SerializeField] [DisplayName("キャラ名")] Text txtChara;

	/// <summary>
	/// トグル.
	/// </summary>
	[SerializeField] [DisplayName("トグル")] Toggle _togChara;
	#endregion

	public Toggle togChara {
		get {
			return _togChara;
		}
	}

	public MstCharaData chara
	{
		get;
		private set;
	}

	public int groupId
	{
		get;
		private set;
	}
	/// <summary>
	/// アイテムリストデータビュー初期化.
	/// </summary>
	public void InitDataView(MstCharaData chara)
	{
		// A null character leaves the view untouched, so chara and groupId keep whatever values
		// they already had.
		if (chara == null)
		{
			return;
		}
		this.chara = chara;
		this.gimgSDChara.LoadImageName(chara.GetFaceIconPath(true));
		this.txtChara.SetLabel(chara.charaName);
		this.groupId = chara.mainGroupId;
	}

	public void ToggleCheck(bool isCheck)
	{
		this._togChara.isOn = isCheck;
	}
}

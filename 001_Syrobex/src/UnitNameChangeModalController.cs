/*
 * Modal for renaming a unit. The decide button passes the typed name to the stored callback and
 * hides the modal, and cancel only hides it.
 */
using UnityEngine;
using System;

public class UnitNameChangeModalController : ModalController {
	[DisplayName("変更テキスト名")] public UnityEngine.UI.InputField inpUnitName;

	public int unitId;

	public Action<string> unitNameChangeEnterAction;

	public void SetData(int unitId, Action<string> unitNameChangeEnterAction) {
		
		this.unitId                  = unitId;
		this.unitNameChangeEnterAction  = unitNameChangeEnterAction;
	}

	/// <summary>
	/// 決定ボタン事前のフック
	/// </summary>
	public override void OnDecideButton()
	{
		string name = inpUnitName.text.ToString ();
		// An empty field falls back to "ユニット" plus the unit id; for example, unit 3 gives ユニット3.
		if (name == string.Empty) 
		{
			name = string.Format ("ユニット{0}", unitId);
		}

		unitNameChangeEnterAction(name);
		HideModal ();
	}

	/// <summary>
	/// キャンセルボタン事前のフック
	/// </summary>
	public override void OnCancelButton()
	{
		HideModal ();
	}
}

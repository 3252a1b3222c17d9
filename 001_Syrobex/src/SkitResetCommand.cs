/*
 * Resets the home room of each given resident, then backs out of the current panel, all within one
 * frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// 宿舎SkitCommand-状態の回復
public class SkitResetCommand : ISkitCommand
{
	private Resident[]array;

	public SkitResetCommand(Resident[] _array)
	{
		this.array = _array;
	}

	// 通常皆無を想定。クラス名でコールはしない！
	public void SetData( params object[] args )
	{
	}

	// 実行
	public IEnumerator Execute()
	{
		// Residents whose living room is not found are skipped. OnBack runs once after the loop,
		// even for an empty array.
		foreach(Resident resident in this.array)
		{
			// ビジターは取り合えず宿舎に戻すことにする
			ApartmentRoomView roomView = ApartmentManager.GetRoom(resident.livingRoomNo);
			if (null != roomView)
			{
				roomView.ResetRoom();
			}
		}

		// 戻る
		PanelController panelOBJ = Syrobex.PageManager.GetCurrentPanel<PanelController>();
		panelOBJ.OnBack();

		yield return null;
	}
}

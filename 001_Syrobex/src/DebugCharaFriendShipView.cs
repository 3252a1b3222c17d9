using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// 絆デバッグビュー
/// </summary>
public class DebugCharaFriendShipView : PrefabBehaviour 
{
	[SerializeField] private CharaDataView charaDataView		= null;
	[SerializeField] private ButtonComponent btnIcon			= null;
	[SerializeField] private GameObject objFrame				= null;
	[SerializeField] private Text txtFriendShip					= null;

	/// <summary>CharaData</summary>
	public UserCharaData charaData {get; private set;}

	/// <summary>
	/// セットデータ
	/// </summary>
	/// <param name="data"></param>
	/// <param name="onClick"></param>
	public void SetData(UserCharaData data,Action onClick)
	{
		charaData = data;

		charaDataView.SetData(data.charaData);
		btnIcon.BtnInit(onClick);
	}

	/// <summary>
	/// フレーム表示切替
	/// </summary>
	/// <param name="isActive"></param>
	public void SetActiveFrame(bool isActive)
	{
		objFrame.SafeActive(isActive);
	}

	/// <summary>
	/// 絆情報の更新
	/// </summary>
	/// <param name="friendship"></param>
	/// <param name="isActive"></param>
	public void UpdateFriendShip(int friendship,bool isActive = true)
	{
		// Passing false still sets the number first, then overwrites it with an empty string.
		txtFriendShip.SetLabel(friendship);	
		if(isActive == false)
		{
			txtFriendShip.SetLabel(string.Empty);
		}
	}
}

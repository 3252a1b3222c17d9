/*
 * A character row that shows the name and a playing marker. On a press it passes its character and
 * itself to the callback given to SetData.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DebugAdvVoiceView : PrefabBehaviour
{
	[SerializeField]
	ButtonComponent playButton = null;

	[SerializeField]
	Text txtCharaName = null;

	[SerializeField]
	GameObject gmoPlaying = null;


	MstCharaData charaData;

	Action<MstCharaData> action;


	public void SetData(MstCharaData chara, Action<MstCharaData, DebugAdvVoiceView> _action)
	{
		charaData = chara;

		txtCharaName.SetLabel( chara.charaName);

		//選択時のボタンを有効化
		playButton.SetBtnInit( ()=>
		{
			_action( this.charaData, this);
		});
	}


	public void SetState( bool isPlaying)
	{
		gmoPlaying.SafeActive( isPlaying);
	}
}

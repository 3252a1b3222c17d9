/*
 * Reports that a music track has been unlocked, showing its jacket and a message from text entry
 * "Shop" 2051, or a built-in string if that entry is empty. Decide and cancel run the base handler
 * first and then pass to the stored callbacks.
 */
using UnityEngine;
using System;
using UnityEngine.UI;


public class TsukiTunesResultModalController : ModalController
{

	/// <summary>
	/// 説明文
	/// </summary>
	[SerializeField]
	Text txtDescription = null;

	[SerializeField]
	GameImageView jacketImage = null;

	MstLiveMusicData musicData;
	Action<MstLiveMusicData> selectAction;
	Action cancelAction;

	public void SetData(MstLiveMusicData music, Action<MstLiveMusicData> selectAction, Action cancelAction)
	{
		this.musicData = music;
		this.selectAction = selectAction;
		this.cancelAction = cancelAction;

		if (this.jacketImage != null)
		{
			this.jacketImage.LoadImageName(musicData.jacketImageResource);
		}
		var mes = AppTextData.GetText("Shop", 2051,
									  musicData.musicName
		);
		// An empty text entry falls back to the literal, with the track name highlighted in
		// colour.
		if (string.IsNullOrEmpty(mes))
		{
			mes = string.Format("<color=#ED003EFF>{0}</color>を解放しました\n楽曲が遊べるようになりました", musicData.musicName);
		}

		this.txtDescription.SetLabel(mes);
	}

	/// <summary>
	/// 決定押下時
	/// </summary>
	public override void OnDecideButton()
	{
		base.OnDecideButton();
		if (this.selectAction != null)
			this.selectAction(musicData);
	}

	public override void OnCancelButton()
	{
		base.OnCancelButton();
		if (this.cancelAction != null)
			this.cancelAction();
	}

}

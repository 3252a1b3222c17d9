/*
 * Shows one music entry in its data view; cancel runs the stored callback, if any, before the base
 * cancel closes the modal.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Drama 楽曲 のコントローラ
/// </summary>
public class DramaMusicReleaseModalController :ModalController
{
	[SerializeField]
	[DisplayName("楽曲view")]
	private MusicDataView musicDataView;

	public Action callback;
	private MstLiveMusicData musicData;

	/// <summary>
	/// Must be called before ViewActionPrep, which passes musicData to the view.
	/// </summary>
	public void SetData(MstLiveMusicData _musicData,Action _callback)
	{
		musicData = _musicData;
		callback = _callback;
	}

	protected override void ViewActionPrep()
	{
		if(null != musicDataView)
		{
			musicDataView.Init(musicData);
		}
		base.ViewActionPrep();
	}

	public override void OnCancelButton()
	{
		if(callback != null)
		{
			callback();
		}
		base.OnCancelButton();
	}
}

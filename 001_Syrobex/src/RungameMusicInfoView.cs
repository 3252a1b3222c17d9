/*
 * One jacket button in the run game's music list. SetButtonDelegate stores the music data, the
 * callback and the list index, and loads the jacket image. A tap shows this entry's selection
 * frame and passes the index, boxed as object, to the callback. SetSelectFrame lets the owner turn
 * frames on or off.
 */
using UnityEngine;

public class RungameMusicInfoView : PrefabBehaviour
{
	[SerializeField] private ButtonComponent musicButton = null;
	[SerializeField][DisplayName("ジャケット")] private GameImageView imgJaket = null;
	[SerializeField][DisplayName("選択中フレーム")] private GameObject objSelectFrame = null;
	private System.Action<object> action = null;
	public int index = 0;

	public MstLiveMusicData mstLiveMusicData {get; private set;}

	public void SetButtonDelegate(MstLiveMusicData mstLiveMusicData, System.Action<object> dele, int index)
	{
		this.action = dele;
		this.index = index;
		this.mstLiveMusicData = mstLiveMusicData;
		musicButton.SetBtnInit(OnMusicButton, true);

		imgJaket.useTexture2DCash = true;
		imgJaket.LoadImageName(mstLiveMusicData.jacketImageResource);
	}

	protected override void ViewActionPrep()
	{
		base.ViewActionPrep();
	}	

	private void OnMusicButton()
	{
		objSelectFrame.gameObject.SetActive(true);

		if (null != action)
		{
			action(index);
		}
	}

	// 選択フレームを非表示
	public void SetSelectFrame(bool flag)
	{
		objSelectFrame.gameObject.SetActive(flag);
	}
}

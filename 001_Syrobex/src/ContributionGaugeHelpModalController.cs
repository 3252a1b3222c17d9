/*
 * Help modal that loads a fixed help image when it is instantiated. When it is closed while a
 * handout callback is set, it opens the handout check modal before hiding itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContributionGaugeHelpModalController : ModalController
{
	public GameImageView imgHelp;

	public UserScroungePlayerData uScroungePlayerData;

	public System.Action<int> HandoutRequestCallBack;

	public void SetData(UserScroungePlayerData uScroungePlayerData = null, System.Action<int> HandoutRequestCallBack = null)
	{
		this.uScroungePlayerData = uScroungePlayerData;
		this.HandoutRequestCallBack = HandoutRequestCallBack;
	}

	protected override void ViewActionInstantiate()
	{
		imgHelp.LoadImageName("commu/help_img.png");

		base.ViewActionInstantiate();
	}

	//閉じる時に貢献度ゲージが設置されていたら呼ばれるメソッド
	public override void OnCancelButton( )
	{
		// Only whether a callback is set matters here, because it decides whether the handout
		// check modal is opened.
		if(null != HandoutRequestCallBack)
		{
			ModalMonoManager.Open( new DisplayOption( "Prefabs/Modal/Commu/HandoutCheckModal" ) );
		}
		HideModal();
	}
}

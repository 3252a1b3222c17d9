/*
 * Page-level controls for the rungame music select: it shows the clear score, handles the auto
 * play toggle and its help, and plays or stops the music preview through the inherited playBgm.
 * The panel controller calls SetClearScore, SetAutoPlayButtonState, ChangeBgm and SetAnimState as
 * the player picks music and difficulty.
 */
using UnityEngine;
using UnityEngine.UI;
using Syrobex;

public class RungamePageController : LivePageController
{
	[DisplayName("クリアスコア")]
	[SerializeField]
	private Text txtClearScore;
	[DisplayName("オートプレイヘルプボタン")]
	[SerializeField]
	private ButtonComponent autoPlayHelpButton;
	[DisplayName("オートプレイボタン")]
	[SerializeField]
	private ButtonComponent autoPlayButton;
	[DisplayName("オートプレイOFFボタン")]
	[SerializeField]
	private ButtonComponent autoPlayGrayoutButton;
	[DisplayName("ツキノパス")]
	[SerializeField]
	private ItemDataView ticketDataView;

	private int autoPlayTicketCnt = 0;

	private void Awake()
	{
		autoPlayHelpButton.SetBtnInit( () => OnAutoPlayHelp(), true );
		autoPlayButton.SetBtnInit( () => OnAutoPlay(), true );
	}

	protected override void ViewActionWillApper()
	{
		UserItemDataBase item = Cache.user.GetConsumableItem( 901 );	// 自動プレイ用ツキノ
		// Recounted on each appearance; a missing item counts as zero.
		autoPlayTicketCnt = (item != null) ? item.itemCount : 0;

		ticketDataView.InitItemData( Cache.mst.GetItemData(110001) );

		base.ViewActionWillApper();
	}

	public void SetAnimState(int param)
	{
		if( livePageAnimator != null )
		{
			livePageAnimator.SetInteger("musicSelectState", param);
		}
	}

	public void SetClearScore(int score)
	{
		txtClearScore.SetLabel(score);
	}

	/// <summary>
	/// Every new live selection turns auto play off; state picks whether the toggle, reset to off,
	/// or the grayed-out button is shown.
	/// </summary>
	public void SetAutoPlayButtonState(bool state)
	{
		RungameInterface.Instance.IsAutoPlay = false;
		if(state)
		{
			autoPlayButton.gameObject.SetActive(true);
			autoPlayButton.State = false;
			autoPlayGrayoutButton.gameObject.SetActive(false);
		}
		else
		{
			autoPlayButton.gameObject.SetActive(false);
			autoPlayGrayoutButton.gameObject.SetActive(true);
		}
	}

	// 自動ぷれいへるぷ
	private void OnAutoPlayHelp()
	{
		ModalMonoManager.Open( new DisplayOption( "Prefabs/Modal/Other/HelpContentModal" ), true, (modal) =>
		{
			var modalBuff = modal as HelpContentModalController;
			if( modalBuff != null )
			{
				modalBuff.SetData( "help/", "オートプレイについて", "101/meltanialand_autoplay.html" );
			}
		} );
	}

	// 自動ぷれい
	private void OnAutoPlay()
	{
		// ON/OFF状態 もしくはツキノパスが１枚以上所持している場合、オートプレイを行う
		if( MusicOptionData.isAutoPlayMode || autoPlayTicketCnt >= 1 )
		{
			// ON/OFFの切り替え
			RungameInterface.Instance.IsAutoPlay = !RungameInterface.Instance.IsAutoPlay;
			// ツキノパスで設定する場合は、ON/OFF状態が解除されているのでここで再設定する
			// ※ON/OFFによって、ツキノパスを使用するかが変わるため
			UpdateTicketSetting();
		}
		else
		{
			// Reached when the option mode is off and the held count is 0.
			DispShortageAutoTicket();
		}
	}
	
	// 足りてない場合のポップアップ
	private void DispShortageAutoTicket()
	{
		string message = string.Empty;
		message = AppTextData.GetText("Live", 1015);
		ModalMonoManager.OpenMessageModal("エラー" , message, BTN_TYPE.DONE
			, new BtnOption("閉じる", ((int)BtnOption.BTNTAG.POSITIVE), () =>
			{
				// ON/OFF状態を解除し、ボタンの見た目を更新する
				MusicOptionData.isAutoPlayMode = false;
				// Closing the popup turns the option mode off and resyncs the toggle's look.
				UpdateTicketSetting();
			}));
	}

	// ON/OFFボタンの見た目を初期化する
	private void UpdateTicketSetting()
	{
		// The toggle's look mirrors RungameInterface.Instance.IsAutoPlay.
		autoPlayButton.State = RungameInterface.Instance.IsAutoPlay;
	}

	public void ChangeBgm( MstLiveMusicData musicData )
	{
		AppDebug.Log("ChangeBGM","Develop");
		// A null music is ignored, and nothing plays without a playBgm.
		if( musicData == null ) return;
		if( playBgm != null )
		{
			playBgm.ChangeBGM( musicData );
		}
	}

	public void StopBgm()
	{
		if( playBgm != null )
		{
			playBgm.StopMusic();
		}
	}
}

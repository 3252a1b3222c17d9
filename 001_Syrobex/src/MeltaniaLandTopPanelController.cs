/*
 * Drives the park top screen: ViewActionPrep requests park/top, and the response handler stores
 * the first-entry flag and pending story ids, updates cached shop and unit data, and only then
 * calls base.ViewActionPrep. ViewActionWillApper then wires the buttons and plays each pending
 * story in turn through PlayAdv and EndADV, which share the playAdvNum counter. Once the list is
 * used up, the action saved by the first PlayAdv call runs and opens the help modal when this is a
 * first entry. The other buttons open pages by name.
 */
using Syrobex;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// パーク移動画面
/// </summary>
public class MeltaniaLandTopPanelController : PanelController
{
	/// <summary>
	/// メリーゴーランドパーク移動
	/// </summary>
	[SerializeField]
	[DisplayName("メリーゴーランド")]
	private ButtonComponent btnRunGame;
	/// <summary>
	/// 占い館
	/// </summary>
	[SerializeField]
	[DisplayName("占いの館")]
	private ButtonComponent btnFortune;
	/// <summary>
	/// 店
	/// </summary>
	[SerializeField]
	[DisplayName("交換所")]
	private ButtonComponent btnShop;
	/// <summary>
	/// ヘルプボタン
	/// </summary>
	[SerializeField]
	[DisplayName("ヘルプボタン")]
	private ButtonComponent btnHelp;
	/// <summary>
	/// 編成
	/// </summary>
	[SerializeField]
	[DisplayName("編成ボタン")]
	private ButtonComponent btnUnit;

	/// <summary>
	/// 再生したストーリーの数
	/// </summary>
	private int playAdvNum;
	/// <summary>
	/// Set from the server response; when true, the help modal opens after any stories have
	/// finished.
	/// </summary>
	private bool isFirstEnter;
	private Action endDramaAction;


	ADVStoryPlayer advPlayer = new ADVStoryPlayer();
	DramaApiData dramaApiData = new DramaApiData();
	/// <summary>
	/// Filled by the park/top response; PlayAdv reads it from index playAdvNum upward, so entries
	/// before playAdvNum count as already played.
	/// </summary>
	List<int> storyIdList = new List<int> ();

	protected override void ViewActionPrep() 
	{
		var param = new Dictionary<object, object>();

		RequestApiAccess("park/top", param,
			 ResponseSuccessMeltaniaLandTop);
	}
		
	/// <summary>
	/// ハッカソン用にaudio mst idだけ
	/// </summary>
	protected override void AddPreloadResource(ref ResourceDownLoad downloader)
	{
		// The same BGM id is preloaded here and played in ViewActionWillApper.
		downloader.AddBgm(9900);
	}

	protected override void ViewActionWillApper()
	{
		ContentsBehaviour<PageManager>.Instance.SetBackGroundImage("meltanialand/top/background.png");

		// ハッカソン用
		ContentsBehaviour<AppAudioManager>.Instance.PlayBgm (9900, null, Cache.CACHE_TYPE.SCENE);

		btnRunGame.SetBtnInit(this.OnRunGameButton);
		btnFortune.SetBtnInit(this.OnFortuneButton);
		btnShop.SetBtnInit(this.OnShopButton);
		btnUnit.SetBtnInit(this.OnUnitButton);
		// Help opens the same tutorial modal that a first entry opens on its own.
		btnHelp.SetBtnInit(() => {
			OpenSubTutorial();
		});
		// Example: with two story ids and playAdvNum at 0, PlayAdv plays the first and then the
		// second, and after the second ends playAdvNum is 2, so CheckeNextOpenModal runs; with no
		// ids it runs at once.
		if (storyIdList.Count > playAdvNum) {
			PlayAdv (() => {
				CheckeNextOpenModal();
			});
		} else {
			CheckeNextOpenModal();
		}

		base.ViewActionWillApper();
	}

	private void CheckeNextOpenModal () {
		if (isFirstEnter) {
			OpenSubTutorial();
		}
	}

	/// <summary>
	/// 公園表示
	/// </summary>
	/// <param name="access">Access.</param>
	/// <param name="appData">App data.</param>
	private void ResponseSuccessMeltaniaLandTop(ServerAccess access, AppData appData) 
	{
		AppData action = appData["action"];

		if (action.ContainsKey("is_first_enter")) {
			isFirstEnter = (bool)action["is_first_enter"];
		}
		if (action.ContainsKey("get_main_story_ids"))
		{
			foreach (AppData d in action["get_main_story_ids"].getArray)
			{
				storyIdList.Add((int)d);
			}
		}

		// 欠片ショップ
		if (action.ContainsKey("shop_park_play_ticket"))
		{
			var paramData = action["shop_park_play_ticket"];
			Cache.user.param.UpdataMeltaniaTicketShopData(paramData);
		}

		// park_user_data
		if (action.ContainsKey("park_user_data")) {
			var paramData = action["park_user_data"];
			Cache.user.param.UpdateMeltaniaLandUnitData (paramData);
		}

		// Preparation goes on only after the response, so storyIdList and isFirstEnter are filled
		// before ViewActionWillApper reads them.
		base.ViewActionPrep();
	}

	/// <summary>
	/// アドベンチャー再生
	/// </summary>
	private void PlayAdv(Action action = null)
	{
		// ここにストーリー再生の分岐を入れる
		var storyId = storyIdList[playAdvNum++];

		// Chained calls pass no action and keep the one from the first call.
		if (null != action) {
			endDramaAction = action;
		}

		// playAdvNum was advanced when the id was read, so the end callbacks compare it with the
		// list length to decide whether another story follows.
		var advStory = Cache.mst.GetMainStoryData (storyId);
		if (null != advStory) {
			advPlayer.PlayMainStory (advStory, AppDefine.TITLE_TYPE.EVENT, null, 
				(AppData _data) => {
					// これは上書きで大丈夫
					AppKvsManager.user.ReadDrama(storyId, true);
					// Marks the story as read locally before EndADV updates released-drama data
					// and moves on.
					EndADV(_data);
				},
				()=>{
					if(playAdvNum >= storyIdList.Count){
						if(null != endDramaAction){
							endDramaAction();
						}
					}else{
						PlayAdv();
					}
				}
			);
		}
	}
	/// <summary>
	/// アドベンチャー終了
	/// </summary>
	/// <param name="resultData">Result data.</param>
	private void EndADV(AppData resultData)
	{
		AppData action = resultData["action"];
		if (action.ContainsKey("main_story_info"))
		{
			dramaApiData.UpdateReleasedDramaData(action["main_story_info"]);
		}

		// Same end-of-list test as the player's close callback: play the next id, or run the
		// action saved by the first PlayAdv call.
		if(playAdvNum >= storyIdList.Count){
			if(null != endDramaAction){
				endDramaAction();
			}
		}else{
			PlayAdv();
		}
	}

	/// <summary>
	/// 公園説明モーダルを開く
	/// </summary>
	/// <param name="action">Action.</param>
	private void OpenSubTutorial(System.Action action = null)
	{
		// The action is passed on to the modal's SetData; the calls in this class pass none.
		ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Event/EventTutorialModal"), true, (ModalController modal) => {
			EventTutrialModalController tutrial = modal as EventTutrialModalController;
			if (null != tutrial) {
				tutrial.SetData ("LAND_TOP_HELP", true, action);
			}
		});
	}

	private void OnRunGameButton()
	{
		Syrobex.PageManager.NewOpen ("RUNGAME_MUSIC_SELECT", true, 1);
	}

	private void OnFortuneButton()
	{
		Syrobex.PageManager.NewOpen ("LAND_FORTUNE_TOP", true);
	}

	private void OnShopButton()
	{
		Syrobex.PageManager.NewOpen ("LAND_SHOP_TOP", true);
	}

	private void OnUnitButton()
	{
		Syrobex.PageManager.NewOpen ("LAND_UNIT_TOP", true);
	}

	// backボタン
	public override void OnBack()
	{
		// Back always opens the home top page rather than returning to the previous page.
		Syrobex.PageManager.NewOpen ("HOME_TOP", true);
	}
}

/*
 * Shows the unlock conditions of one main story chapter. SetData stores the released-story record
 * and API data, and ViewActionPrep reads both with master data to fill in the title, the required
 * user rank against the current rank, a previous-story condition and a live-clear condition. The
 * live button opens live music selection and closes the modal.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DramaConditionModalController : ModalController
{
	[SerializeField]
	[DisplayName("タイトル")]
	private Text txtDramaTitle;
	[SerializeField]
	[DisplayName("解放条件 楽曲クリア")]
	private GameObject gmoDramaTitle;
	[SerializeField]
	[DisplayName("ランク情報")]
	private Text txtRank;
	[SerializeField]
	[DisplayName("ストーリー情報")]
	private Text txtMainStory;
	[SerializeField]
	[DisplayName("楽曲情報")]
	private Text txtMusic;
	[SerializeField]
	[DisplayName("難易度")]
	private LiveDifficultyButton liveDifficult;

	[SerializeField]
	[DisplayName("難易度星数")]
	private ListCountView stageLvCounter;

	[SerializeField]
	[DisplayName("ユーザーランク")]
	private Text txtUserRank;
	[SerializeField]
	[DisplayName("ライブへボタン")]
	private ButtonComponent btnToLive;

	[SerializeField]
	[DisplayName("非表示にする項目")]
	private GameObject[] displayGmo;

	[SerializeField]
	[DisplayName("ランクチェック")]
	private GameObject rankCheck;
	[SerializeField]
	[DisplayName("ストーリーチェック")]
	private GameObject episodeCheck;

	/// <summary>
	/// Must be set through SetData before ViewActionPrep, which reads it without a null check.
	/// </summary>
	public ReleasedMainStoryData releasedData;
	public DramaApiData dramaApiData;

	public void SetData(ReleasedMainStoryData data, DramaApiData apiData)
	{
		releasedData = data;
		dramaApiData = apiData;
	}

	protected override void ViewActionPrep()
	{
		var dramaData = dramaApiData;

		var mainStory = Cache.mst.MainStoryData[releasedData.mainStoryId];
		var mstChapter = Cache.mst.MainStoryChapterData[mainStory.chapterId];
		var chManager = Cache.mst.GetCharaTeam(mstChapter.workId);
		// With a team record, the title uses the Drama text 1101; otherwise it falls back to the
		// work name in a fixed chapter and episode format.
		if (chManager != null)
		{
			// Line breaks are removed from the story title so it fits on one line inside the
			// quotes.
			var dramaTitle = AppTextData.GetText("Drama", 1101, chManager.teamName, mstChapter.chapterNo, mainStory.orderNo, mainStory.title.Replace("\n", string.Empty));
			txtDramaTitle.SetLabel(dramaTitle);
		}
		else
		{
			MstMainStoryWorkData workData = Cache.mst.GetMainStoryWorkData(mstChapter.workId);
			txtDramaTitle.SetLabel(string.Format("{0}{1}章{2}話\n「{3}」", workData.mainStoryWorkName, mainStory.chapterData.chapterNo, mainStory.orderNo, mainStory.title.Replace("\n", string.Empty)));
		}
		
		//解放条件テキスト
		txtRank.SetLabel(AppTextData.GetText("Drama", 1102, mainStory.conditionUserRank));
		txtUserRank.SetLabel(Cache.user.param.rank.ToString());
		
		//ランク未解放の場合はチェックを入れない
		if (mainStory.isRankReleased == false)
		{
			rankCheck.SetActive(false);
		}

		//ストーリー 00章 ～ 楽曲解放去など
		if (releasedData.hasStoryCondition && !releasedData.hasLiveCondition)
		{
			gmoDramaTitle.SafeActive(true);
			//ストーリー解放されていればチェックを付ける
			episodeCheck.SafeActive(dramaData.isStoryClear(releasedData.mainStoryData.conditionMainStoryId));
			//ストーリー解放されていない場合はチェックをつけない
			txtMainStory.SetLabel(AppTextData.GetText("Drama", 1103, releasedData.conditionEpisodeName));
		}
		else
		{
			gmoDramaTitle.SafeActive(false);
			episodeCheck.SafeActive(false);
		}

		//楽曲情報
		if (releasedData.hasLiveCondition && Cache.mst.live.ContainsKey(releasedData.conditionLiveId))
		{
			var music = Cache.mst.live[releasedData.conditionLiveId];
			txtMusic.SetLabel(music.music.musicName);
			liveDifficult.InitDifficultyButton(music);
			stageLvCounter.SetInitListView(music.starCount);
			btnToLive.SafeActive(true);
		}
		else
		{
			foreach (GameObject gmo in displayGmo)
			{
				if (null != gmo)
				{
					gmo.SafeActive(false);
				}
			}
		}

		//ライブへボタン
		btnToLive.BtnInit(new BtnOption("決定", 1, ToLiveAction));

		base.ViewActionPrep();
	}
	/// <summary>
	/// Opens the live music selection page, then closes this modal through OnCancelButton.
	/// </summary>
	private void ToLiveAction()
	{
		//リザルトからくると解放状態が残っているのでライブ選択を投げる
		Syrobex.PageManager.Open("LIVE_MUSIC_SELECT");
		this.OnCancelButton();
	}

	
	public override void OnCancelButton()
	{
		HideModal();
	}
}

/*
 * Drives the drama top screen. On first display it requests "story/top/index", stores the main
 * story list and release missions in dramaApiData, and then calls ViewPreped. On later displays it
 * takes a DramaApiData argument when one is given and continues with the base preparation. Before
 * appearing, it sorts the released works by orderNo and hands them to the work views. Tapping a
 * work stores it in workData and downloads that work's chapter images; completion opens the
 * chapter page, and cancelling clears workData. The checkDramaMission flag, set by the request,
 * lets the released missions show once after the subtutorial ends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DramaTopPanelController : DramaCommonPanelController
{
	/// <summary>
	/// Holds the tapped work between WorkViewTapped and the download callbacks, because
	/// PreLoadCallBack only receives the AccessKeeper.
	/// </summary>
	private @MstMainStoryWorkData workData;

	[SerializeField] [DisplayName("作品")]
	private DramaWorkView[] workArray;

	[SerializeField] [DisplayName("イベントドラマ")]
	private DramaWorkView eventWorkView;

	[SerializeField] [DisplayName("スペシャルドラマ")]
	private DramaWorkView specialWorkView;

	[SerializeField] [DisplayName("スペシャルドラマ-非アクティブ")]
	private GameObject   gmoNoSpecialWork;

	[SerializeField] [DisplayName("ユニットプロフィールボタン")]
	private ButtonComponent BtnUnitProfile;

	[SerializeField] [DisplayName("サイドストーリーボタン")]
	private ButtonComponent sidestoryButton;

	[SerializeField]
	private GameObject gmoSpecialWorkEffect;

	[SerializeField] [DisplayName("データ一括ダウンロードボタン")]
	private ButtonComponent btnDownload;

    /// <summary>
    /// Set only in RequestDramaTop, so the mission display in EndSubtutorialDisplay runs once for
    /// each server request and then is cleared.
    /// </summary>
    private bool checkDramaMission = false;

    protected override string dataViewPrefabPath { get { return "Prefabs/Drama/Parts/DramaWorkView"; } }

	private void Awake()
	{
		ButtonComponentExtension.SetBtnInit(BtnUnitProfile, OnUnitProfileButton, true);
		ButtonComponentExtension.SetBtnInit(sidestoryButton, OnSideStoryButton, true);
		ButtonComponentExtension.SetBtnInit(btnDownload, OnDownloadClick, true);
	}

	protected override void ViewActionPrep()
	{
		// On the first display nothing is prepared here; the server response path calls ViewPreped
		// instead of base.ViewActionPrep.
		if (displayed == false)
		{
			RequestDramaTop();
		}
		else
		{
			// DramaApiDataを上書きする
			if (GetArgument<DramaApiData>() != null)
			{
				dramaApiData = GetArgument<DramaApiData>();
			}

			base.ViewActionPrep();
		}
	}

	/// <summary>
	/// ローディング処理時に常駐リソースを定義する
	/// (ヘッダ・フッダなど)
	/// </summary>
	/// <param name="preDownloader"></param>
	protected override void AddPreloadResource(ref ResourceDownLoad preDownloader)
	{
		preDownloader.AddImage("drama/story_bg.png", false, false, Cache.CACHE_TYPE.PANEL);

		var checkedDict = new Dictionary<int, MstMainStoryWorkData>();

		// メインストーリー
		foreach (ReleasedMainStoryWorkData releasedWorkData in this.dramaApiData.releasedWorks)
		{
			// Only non-event works preload their background, logo and team images; event works
			// derive their images from chapter resources when tapped.
			if (releasedWorkData.workData.isEvent == false)
			{
				preDownloader.AddImage(releasedWorkData.workData.bgResource, false, false, Cache.CACHE_TYPE.PANEL);
				preDownloader.AddImage(releasedWorkData.workData.logoResource, false, false, Cache.CACHE_TYPE.PANEL);
				preDownloader.AddImage(releasedWorkData.workData.teamResource, false, false, Cache.CACHE_TYPE.PANEL);
			}
		}

		foreach (var pair in Cache.mst.charaGroup)
		{
			var charaGroupData = pair.Value;
			if (1 == charaGroupData.profileFlg)
			{
                // Groups 4004 and 2001 skip the button image but still queue the white logo and
                // name image.
                if (charaGroupData.groupId != 4004 && charaGroupData.groupId != 2001)
                {
					preDownloader.AddImage(charaGroupData.btnResource, false, false, Cache.CACHE_TYPE.PANEL);
				}
				preDownloader.AddImage(charaGroupData.logoWhiteResource, false, false, Cache.CACHE_TYPE.PANEL);
				preDownloader.AddImage(charaGroupData.nameImgResource, false, false, Cache.CACHE_TYPE.PANEL);
			}
		}
	}

	protected override void ViewActionWillApper()
	{
		// 背景抹る
		currentPage.dramaBgView.ShowDefaultBG(true);
		currentPage.dramaBgView.showTeamImage(false);
		Syrobex.PageManager.Instance.backGroundBlurEffect = false;

		var workList = dramaApiData.releasedWorks;

		// The sort is in place, so dramaApiData.releasedWorks itself stays in orderNo order; for
		// orderNo 3 against 5 the comparer returns -2, so the first comes first.
		workList.Sort((x, y) => {
			return x.workData.orderNo - y.workData.orderNo;
		});

		// Every slot is told to disappear first; slots that the loop below does not reach are not
		// shown again.
		foreach (DramaWorkView work in workArray)
		{
			if (work != null)
			{
				work.ViewWillDisappear();
			}
		}

		// The "no special drama" placeholder stays visible unless a work with id 2000 is found and
		// specialWorkView is assigned.
		gmoNoSpecialWork.SafeActive(true);

		// 作品ビュー初期化
		int index = 0;
		foreach (var work in workList)
		{
			// Works 2000 and 1000 go to their own views and do not advance index, so regular works
			// fill workArray from slot 0; the sorted ids [1000, 1, 2000, 2] put work 1 in slot 0
			// and work 2 in slot 1.
			if (2000 == work.workId)
			{
				if (specialWorkView != null)
				{
					specialWorkView.InitView(work, WorkViewTapped);
					gmoNoSpecialWork.SafeActive(false);
				}

				continue;
			}
			else if (1000 == work.workId)
			{
				// イベントドラマ
				if (eventWorkView != null)
				{
					eventWorkView.InitView(work, WorkViewTapped);
				}
				continue;
			}
			// Regular works beyond the array length are skipped, but index still advances.
			if (workArray.Length > index && workArray[index] != null)
			{
				workArray[index].InitView(work, WorkViewTapped);
				workArray[index].ViewWillApper();
			}

			index++;
		}

		// キャラグループ詳細初期化
		currentPage.DestroyCharaGroupProfileView();

		gmoSpecialWorkEffect.SafeActive(false);

		base.ViewActionWillApper();
	}

    protected override void EndSubtutorialDisplay()
    {
        base.EndSubtutorialDisplay();

        // Runs only after the base subtutorial handling has finished, so the mission notice
        // follows it.
        if (checkDramaMission)
        {
            checkDramaMission = false;
            currentPage.DisplayReleasedMission(dramaApiData.GetReleaseMissionStoryIds(), 0, dramaApiData);
        }
    }

	#region private
	/// <summary>
	/// 作品がタップされた
	/// </summary>
	/// <param name="view"></param>
	private void WorkViewTapped(DramaWorkView view)
	{
		if (null == view)
		{
			return;
		}
		workData = view.workData;

		ResourceDownLoad resDownload = new ResourceDownLoad(PreLoadCallBack);
		resDownload.SetCancelCallback(ResourceLoadCanceled);
		// Only chapters of the tapped work are queued; event works build background and team names
		// from each chapter's resource, while others use the chapter icon.
		foreach (var v in this.dramaApiData.releasedChapters)
		{
			// アイコン画像
			if (workData.id == v.chapterData.workId)
			{
				if (workData.isEvent)
				{
					resDownload.AddImage(workData.GetEventBgResource(v.chapterData.resource), false, false, Cache.CACHE_TYPE.PANEL);
					resDownload.AddImage(workData.GetEventTeamResource(v.chapterData.resource), false, false, Cache.CACHE_TYPE.PANEL);
				}
				else
				{
					resDownload.AddImage(v.chapterData.iconResource, false, false, Cache.CACHE_TYPE.PANEL);
				}
			}
		}
		AccessMonoManager.Instance.AccessKeeperSet(resDownload, Access.LOADER_TYPE.DownloadProgress, Access.LOADER_TYPE.DownloadProgress);
	}

	/// <summary>
	/// 作品リソースの読み込み完了
	/// </summary>
	private void PreLoadCallBack(AccessKeeper _dl)
	{
		OpenChapterPanel(workData);
	}

	/// <summary>
	/// 作品リソースの読み込みキャンセル
	/// </summary>
	private void ResourceLoadCanceled()
	{
		workData = null;
	}

	/// <summary>
	/// チャプター選択画面を開く
	/// </summary>
	/// <param name="workData"></param>
	private void OpenChapterPanel(MstMainStoryWorkData workData)
	{
		// The parameter shadows the field of the same name. The fade-in callback shows the team
		// image and sets the group detail, then the fade-out callback sets the work background.
		currentPage.dramaBgView.PlayBgFadeIn(() =>
		{
			currentPage.dramaBgView.showTeamImage(true);
			currentPage.SetGroupDetail(workData.id);
			currentPage.dramaBgView.PlayBgFadeOut(() => {
				currentPage.SetWorkBackGround(workData);
			});
		});

		// The page opens right away rather than waiting for the fades above to finish.
		Syrobex.PageManager.Open("DRAMA_CHAPTER", false, workData, this.dramaApiData);  // 選択可能なチャプター一覧へ
	}

	/// <summary>
	/// ユニットプロフィールボタン押下
	/// </summary>
	private void OnUnitProfileButton()
	{
		Syrobex.PageManager.Open("CHARA_PROFILE");
	}

	/// <summary>
	/// サイドストーリーボタン押下
	/// </summary>
	private void OnSideStoryButton()
	{
		Syrobex.PageManager.AddOpen("SIDE_STORY_TOP", true, 0, false);
	}

	/// <summary>
	/// データ一括ダウンロードボタン押下
	/// </summary>
	private void OnDownloadClick()
	{
		string downloadMessage = AppTextData.GetText("Download", 3);
		// Falls back to the built-in confirmation text when the text table has no entry.
		if (string.IsNullOrEmpty(downloadMessage))
		{
			downloadMessage = "通常ドラマ閲覧に必要な全てのリソースを一括DLします。\n最大で400MB程度になりますがよろしいですか？";
		}
		ModalMonoManager.OpenMessageModal("データ一括DL確認", downloadMessage, BTN_TYPE.BOTH,
										  BtnOption.GetDone(new Action(
															   () => {
																   // The completion callback shows the "already
																   // downloaded" notice only when every resource was
																   // already local; after a real download it shows
																   // nothing.
																   var resDownload = new ResourceDownLoad((_keeper) => {
																	   if (_keeper.isAllLocalResource)
																	   {
																		   ModalMonoManager.OpenMessageModal(string.Empty,
																											 "全てのデータをDL済みです",
																											 BTN_TYPE.DONE, null, null,
																											 TextAnchor.MiddleCenter);
																	   }
																   });
																   resDownload.AddDramaResource();
																   resDownload.SetCancelCallback(()=>{});
																   AccessMonoManager.Instance.AccessKeeperSet(resDownload,
																											  Access.LOADER_TYPE.Download,
																											  Access.LOADER_TYPE.DownloadProgress);
															   })),
										  BtnOption.GetCancel(),
										  TextAnchor.MiddleCenter);
	}

	private void RequestDramaTop()
	{
		this.checkDramaMission = true;

		// The request sends an empty parameter dictionary; ResponseSuccessDramaTop handles the
		// result.
		RequestApiAccess("story/top/index", new Dictionary<object, object>(), ResponseSuccessDramaTop);
	}



	#region API
	private void ResponseSuccessDramaTop(ServerAccess access = null, AppData data = null)
	{
		// Both lists are read from the response's "action" node before the view preparation
		// continues.
		AppData action = data ["action"];

		dramaApiData.UpdateReleasedDramaData(action ["main_story_list"]);
        dramaApiData.UpdateReleaseMissionData(action ["release_mission_list"]);

        ViewPreped();
	}
	#endregion
	#endregion
}

/*
 * Runs the final result panel of the run game: it plays BGM 9900 and the attraction's result
 * background, spawns SD models of the left and right center cards, and lets the next button
 * advance only after both the character and the info-area transitions have finished. On advance it
 * clears the run game's shared state. If a result side story exists for the attraction and the two
 * center characters, and the spot is found, it plays that story as an adventure over the spot
 * background before moving on; otherwise it opens the next page directly.
 */
using UnityEngine;
using System.Collections.Generic;

public class RungameLastResultPanelController : PanelController
{
	[SerializeField]
	private ButtonComponent nextButton = null;
	[SerializeField]
	private RectTransform charaLeftAnchor = null;
	[SerializeField]
	private RectTransform charaRightAnchor = null;
	[SerializeField]
	private ObjectTransitioner charaTransitioner = null;
	[SerializeField]
	private ObjectTransitioner rightAreaTransitioner = null;
	[SerializeField]
	private TweenPosition horseTween = null;
	[SerializeField]
	private RungameResultScoreView scoreView = null;

	private List<SDCharaView> sdCharaList = null;

	private RungameResultApiData resultApiData = null;
	private int centerLeftCharaId;
	private int centerRightCharaId;
	private AdventureViewer advViewer = null;

	/// <summary>
	/// Both flags are cleared in ViewActionPrep and set by the transitioner end callbacks; EndStep
	/// ignores taps until both are true.
	/// </summary>
	private bool endCharaMove = false;
	private bool endInfoViewMove = false;
	#region PreLoad

	protected override void AddPreloadResource(ref ResourceDownLoad downloader)
	{
		downloader.AddBgm(9900);
	}

	#endregion

	#region カスタムメソッド

	protected override void ViewActionPrep()
	{
		endCharaMove = false;
		endInfoViewMove = false;
		resultApiData = GetArgument<RungameResultApiData>();
		scoreView.InitializeResultScoreView(resultApiData);
		base.ViewActionPrep();
	}

	protected override void ViewActionWillApper()
	{
		ContentsBehaviour<AppAudioManager>.Instance.PlayBgm(9900);
		var bgFile = string.Format(DEFINE_FILE.MELTANIALAND.ATRACTION.ATRACTION_RESULT_BACKGROUND, RungameInterface.Instance.AtractionId);
		ContentsBehaviour<Syrobex.PageManager>.Instance.SetBackGroundImage(bgFile);
		ContentsBehaviour<Syrobex.PageManager>.Instance.backGroundBlurEffect = false;

		// When the character move ends, every SD model already in the list switches to a smile if
		// the score view's condition check passes, and to sad otherwise.
		charaTransitioner.SetMoveActive(() => 
		{
			var face = scoreView.IsConditionScoreOver ? "smile" : "sad";
			foreach (var chara in sdCharaList)
			{
				chara.ChangeFaicalPattern(face);
			}
			endCharaMove = true;
		}, false);

		rightAreaTransitioner.SetMoveActive(() =>
			{
				endInfoViewMove = true;
			}, false
		);

		int charaIndex = 0;
		// The list is created before the loads start because the load callbacks add to it; the two
		// models get indices 1 and 2.
		sdCharaList = new List<SDCharaView>(2);
		CreateSDChara(RungameInterface.Instance.UserUnitData.leftCenterUnitData.userCard.sdCostumeResource, charaLeftAnchor, ++charaIndex);
		CreateSDChara(RungameInterface.Instance.UserUnitData.rightCenterUnitData.userCard.sdCostumeResource, charaRightAnchor, ++charaIndex);

		centerLeftCharaId = RungameInterface.Instance.UserUnitData.leftCenterUnitData.mstCard.charactorId;
		centerRightCharaId = RungameInterface.Instance.UserUnitData.rightCenterUnitData.mstCard.charactorId;

		nextButton.BtnInit(EndStep);
		base.ViewActionWillApper();
	}

	protected override void ViewActionWillDisappear()
	{
		// Without an adventure viewer the panel closes at once; otherwise the viewer is ended
		// first, and the backgrounds are reset in its callback before the base close runs.
		if (null == advViewer)
		{
			base.ViewActionWillDisappear();
			return;
		}

		advViewer.EndAdventureView(() => 
		{
			advViewer = null;

			ContentsBehaviour<Syrobex.PageManager>.Instance.ResetAllBackGround();
			base.ViewActionWillDisappear();
		});
	}

	private void CreateSDChara(string path, Transform parent, int index)
	{
		string charaSortLayer = UtilUnitySettingReader.SortingLayersDict[UtilUnitySettingReader.SortingLayers.Default];
		
		PrefabBehaviour.Load<SDCharaView>(path, parent, (_view) => 
			{
				// A null view is skipped, so the list can end up with fewer than two models.
				if (null != _view)
				{
					_view.InitSDChara(index, charaSortLayer, -1, false);
					_view.ViewWillApper();
					_view.useAutoTurnMovement = false;
					_view.TurnRight(false);
					_view.DestroyPetView();

					sdCharaList.Add(_view);
				}
			}, Cache.CACHE_TYPE.PANEL);
	}

	public override void OnBack()
	{
		if (isProcess)
		{
			return;
		}
		Syrobex.PageManager.Back(true);
	}

	private void EndRungameLastResult(bool isRestore = false)
	{
		// A restored game returns to the land top; any other game goes back to music select.
		var nextTransition = isRestore ? "LAND_TOP" : "RUNGAME_MUSIC_SELECT";
		Syrobex.PageManager.Open(nextTransition);
	}

	private void EndStep()
	{
		if (!endCharaMove)
		{
			return;
		}

		if (!endInfoViewMove)
		{
			return;
		}


		// These values are copied before the shared run game instance is reset below, because they
		// are still needed afterwards.
		int attractionId = RungameInterface.Instance.AtractionId;
		int spotId = RungameInterface.Instance.SpotId;
		bool isRestore = RungameInterface.Instance.IsRestoreGame;

		RungameInterface.ResetRungameInstance();

		RungameBreakData.instance.Reset();
		RunGame.ResetRungame();

		MstParkSideStoryData stroy = Cache.mst.GetParkSideStoryData(
			attractionId, MstParkSideStoryData.STORY_TYPE.RESULT, centerLeftCharaId, centerRightCharaId);
		
		if (stroy == null)
		{
			EndRungameLastResult(isRestore);
		}
		else
		{
			var mapSpot = Cache.mst.GetSpot(spotId);

			if (mapSpot == null)
			{
				EndRungameLastResult(isRestore);
				return;
			}

			// The start callback hides the SD characters and the horse and then calls ViewPreped;
			// both end callbacks continue to the next page.
			advViewer = ADVManager.CreateADVView(true);
			advViewer.Init(AppTextData.GetText("Common", 5002));
			advViewer.SkipTitle = true;
			advViewer.Play(stroy.sideStoryId,
				() => 
				{
					charaLeftAnchor.gameObject.SafeActive(false);
					charaRightAnchor.gameObject.SafeActive(false);
					horseTween.gameObject.SafeActive(false);
					ViewPreped();
				},
				(ADVViewer) => 
				{
					EndRungameLastResult(isRestore);
				},
				(ADVViewer) => 
				{
					EndRungameLastResult(isRestore);
				}
				,null
				,mapSpot.BGImageResource
				);
				


		}
	}

	#endregion

}

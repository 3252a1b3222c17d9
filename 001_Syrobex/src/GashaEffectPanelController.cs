/*
 * Runs the gacha pull effect panel. ViewActionPrep reads the ResultGashaData argument, which every
 * later step needs. ViewActionInstantiate wires the buttons and spawns one
 * GashaCharaEffectDataView per item. ViewActionWillApper then sets up either the single-character
 * view or the multi grid and sets animationStartFlg. Update waits for IsProcess() to go false and
 * fires "loadEndTrigger". The Animation* methods react to animation stages and check each tile's
 * silhouette change. Both the skip button and the end of a single-pull animation open the
 * GASHA_RESULT page with the same result data.
 */
using System.Collections.Generic;
using Syrobex;
using UnityEngine;

public class GashaEffectPanelController : PanelController
{
	[DisplayName("Animator")]
	[SerializeField]
	private Animator myAnimator;

	[DisplayName("TapScreen")]
	[SerializeField]
	private ButtonComponent btnTapScreen;

	[DisplayName("Skip")]
	[SerializeField]
	private ButtonComponent btnSkip;

	[SerializeField]
	private UIGrid gridChara;

	[SerializeField]
	private GameImageView charaImage;

	[SerializeField]
	private GameImageView charaMaskImage;

	[SerializeField]
	private GameObject gmoCharaSilhouette3;

	[SerializeField]
	private GameObject gmoCharaSilhouette4;

	[SerializeField]
	private GameObject gmoCharaRoot;

	[SerializeField]
	private GameObject gmoStar;

	/// <summary>
	/// Set at the end of ViewActionWillApper and cleared by Update once loading is done, so
	/// "loadEndTrigger" fires once per appearance.
	/// </summary>
	private bool animationStartFlg;

	private List<bool> gashaEffectScenario;

	private const int SCENARIO_COUNT = 1;

	private List<GashaCharaEffectDataView> charaEffectDataViewList;

	private int rollCount;

	private ResultGashaData resultGashaData;

	/// <summary>
	/// True when more than one item was pulled; AnimationStageCheck uses it to choose between
	/// continuing the stage animation and opening the result page.
	/// </summary>
	private bool isMulti;

	private readonly Color DEFAULT_CHARA_COLOR = new Color(0f, 0f, 0.26666668f);

	private readonly Color STAR3_CHARA_COLOR = new Color(0.9411765f, 0.9019608f, 0.015686275f);

	protected override void Update()
	{
		// Polled every frame until IsProcess() reports false, then clearing the flag ensures the
		// trigger is sent only once.
		if (animationStartFlg && !IsProcess())
		{
			animationStartFlg = false;
			myAnimator.SetTrigger("loadEndTrigger");
		}
	}

	protected override void OnDestroy()
	{
		if (null != charaImage)
		{
			charaImage.DestoryTexture();
		}
		base.OnDestroy();
	}

	protected override void ViewActionPrep()
	{
		// Read before base.ViewActionPrep so the later view steps already have the pull result.
		resultGashaData = GetArgument<ResultGashaData>();
		HeaderController headerCtrl = AppSceneManager.CurrentScene<AppScene>().headerCtrl;
		if (headerCtrl != null)
		{
			headerCtrl.ActivateHeaderButtons(false);
		}
		base.ViewActionPrep();
	}

	protected override void ViewActionWillApper()
	{
		GashaPageController gashaPageController = PageManager.Instance.currentPageCtrl as GashaPageController;
		gashaPageController.SetBackGroundEffect(GashaPageController.EFFECT_TYPE.EFFECT);
		// With more than one item, the single-character root is hidden and the grid from
		// CreateCharaList is shown instead.
		if (resultGashaData.getGashaItems.Count > 1)
		{
			isMulti = true;
			UtilComponent.SetActive(gmoCharaRoot, false);
		}
		else
		{
			isMulti = false;
			UtilComponent.SetActive(gmoCharaRoot, true);
			// An empty result still activates gmoCharaRoot but loads no image.
			if (resultGashaData.getGashaItems.Count > 0)
			{
				GetGashaItem getGashaItem = resultGashaData.getGashaItems[0];
				MstCharaData charaData = Cache.mst.GetCharaData(getGashaItem.mstCardData.charactorId);
				MstItemData itemData = Cache.mst.GetItemData(getGashaItem.mstCardData.costumeId);
				charaImage.useTexture2DCash = false;
				charaImage.completeCallback = delegate
				{
					charaMaskImage.Init();
					charaMaskImage.SetSprite(charaImage.GetSprite());
				};
				charaImage.LoadImageName(string.Format(DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.CHARA_FULL], charaData.resourcePrefix, itemData.resourceId));
				// A rarity-3 single pull shows silhouette 3. Rarity 1–2 changes neither
				// silhouette.
				if (getGashaItem.rareId == 3)
				{
					GameObjectExtension.SafeActive(gmoCharaSilhouette3, true);
					GameObjectExtension.SafeActive(gmoCharaSilhouette4, false);
				}
				if (getGashaItem.rareId == 4)
				{
					// A rarity-4 single pull gets either tint at about even odds, so the colour
					// does not reveal the rarity in advance.
					bool randomBool = GetRandomBool();
					if (randomBool)
					{
						charaImage.SetColor(DEFAULT_CHARA_COLOR);
					}
					else
					{
						charaImage.SetColor(STAR3_CHARA_COLOR);
					}
					GameObjectExtension.SafeActive(gmoCharaSilhouette3, false);
					GameObjectExtension.SafeActive(gmoCharaSilhouette4, true);
				}
			}
		}
		// gmoStar is shown if any item in showGashaItems has rarity 4; it is never switched off
		// here.
		foreach (GetGashaItem showGashaItem in resultGashaData.showGashaItems)
		{
			if (showGashaItem.rareId == 4)
			{
				GameObjectExtension.SafeActive(gmoStar, true);
			}
		}
		base.ViewActionWillApper();
		// Set after base.ViewActionWillApper so Update only starts polling IsProcess() once the
		// base setup has run.
		animationStartFlg = true;
	}

	protected override void ViewActionInstantiate()
	{
		if (btnTapScreen != null)
		{
			btnTapScreen.BtnInit(OnTapScreen);
		}
		if (btnSkip != null)
		{
			btnSkip.BtnInit(OnSkip);
		}
		CreateCharaList();
		base.ViewActionInstantiate();
	}

	private void CreateCharaList()
	{
		// Children of the grid are destroyed first, so re-instantiation does not stack old tiles.
		charaEffectDataViewList = new List<GashaCharaEffectDataView>();
		UtilComponent.DestroyChildren(gridChara.transform);
		// Tiles are named counting down. With 3 items, the first gets "3", the second "2" and the
		// third "1".
		int sortIndex = resultGashaData.getGashaItems.Count;
		foreach (GetGashaItem gashaItem in resultGashaData.getGashaItems)
		{
			// Copied per iteration because the callback captures variables; without the copy it
			// could see the shared counter after later decrements.
			int itemSortIndex = sortIndex;
			Load<GashaCharaEffectDataView>("Prefabs/Gasha/Parts/GashaCharaEffectDataView", gridChara.transform, delegate(GashaCharaEffectDataView dataView)
			{
				dataView.InitView(gashaItem);
				dataView.gameObject.name = itemSortIndex.ToString();
				dataView.ViewWillApper();
				charaEffectDataViewList.Add(dataView);
			}, Cache.CACHE_TYPE.PANEL);
			sortIndex--;
		}
		// Cell widths for the supported counts: 3 items use 400, 6 use 200, and 10 or more use
		// 120. Any other count, including a single pull, hides the grid.
		if (resultGashaData.getGashaItems.Count == 6)
		{
			gridChara.cellWidth = 200f;
		}
		else if (resultGashaData.getGashaItems.Count >= 10)
		{
			gridChara.cellWidth = 120f;
		}
		else if (resultGashaData.getGashaItems.Count == 3)
		{
			gridChara.cellWidth = 400f;
		}
		else
		{
			UtilComponent.SetActive(gridChara.gameObject, false);
		}
		gridChara.Reposition();
	}

	protected override void PlayBGM()
	{
		ContentsBehaviour<AppAudioManager>.Instance.PlayBgm(bgmId, null, Cache.CACHE_TYPE.PAGE);
		// The 0.5-second fade-in only runs once Cache.isDbDownloadEnd is true; otherwise PlayBgm
		// alone is called.
		if (Cache.isDbDownloadEnd)
		{
			ContentsBehaviour<AppAudioManager>.Instance.FadeInBgm(0.5f, null);
		}
	}

	private bool GetRandomBool()
	{
		int num = new global::System.Random().Next(2);
		return num == 1;
	}

	private void OnTapScreen()
	{
		myAnimator.SetTrigger("start");
	}

	private void OnSkip()
	{
		AnimationFinished();
	}

	/// <summary>
	/// A multi pull advances to the next stage via "stageTrigger"; a single pull goes straight to
	/// the result page.
	/// </summary>
	private void AnimationStageCheck()
	{
		if (isMulti)
		{
			myAnimator.SetTrigger("stageTrigger");
			return;
		}
		PageManager.FadeData data = PageManager.CreateFadeData();
		PageManager.Open("GASHA_RESULT", data, resultGashaData);
	}

	/// <summary>
	/// Plays the handclap sound once, then calls SilhouetteChangeFirstCheck on every spawned tile.
	/// </summary>
	private void AnimationCharaChangeFirstCheck()
	{
		AppAudioManager.PlaySE(DEFINE_SE.HANDCLAP, Cache.CACHE_TYPE.PANEL);
		foreach (GashaCharaEffectDataView charaEffectDataView in charaEffectDataViewList)
		{
			charaEffectDataView.SilhouetteChangeFirstCheck();
		}
	}

	/// <summary>
	/// Indices at or beyond the tile count are ignored; this can happen when fewer tiles exist than
	/// the animation expects.
	/// </summary>
	private void AnimationCharaChangeCheck(int index)
	{
		if (index < charaEffectDataViewList.Count)
		{
			GashaCharaEffectDataView gashaCharaEffectDataView = charaEffectDataViewList[index];
			gashaCharaEffectDataView.SilhouetteChangeCheck();
		}
	}

	/// <summary>
	/// Shared by the skip button, so skipping lands on the same result page with the same data.
	/// </summary>
	private void AnimationFinished()
	{
		PageManager.FadeData data = PageManager.CreateFadeData();
		PageManager.Open("GASHA_RESULT", data, resultGashaData);
	}

	private void AnimationPlaySE(int seId)
	{
		AppAudioManager.PlaySE(seId, Cache.CACHE_TYPE.PANEL);
	}
}

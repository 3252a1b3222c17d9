// The host's part of the Unity player for the park's run game (the RunGameLauncher scene,
// Scenes.BuildRunGame, and the RUNGAME_* pages). What prefabs hold: the note prefabs that the object
// conf asset (Resources/Conf/RungameObjectConf) names carry their components (a tap note's prefab has
// no tail: only the long note's has one); the SD figure of the park unit's second centre card (card
// 1020101, costume 201) carries SDCharaView; the result's rank figures
// (Prefabs/Live/Parts/ResultRank_<grade>) are PrefabBehaviours and its cards' exp view
// (Prefabs/Live/Parts/CardExpView) carries CardExpDataView; RunGame's pause menu
// (RunItem/Modal/RungameModalPause) carries RungameModalPauseMenu (its song view the group tags'
// sprites, as the result top's; its resume, give-up and tap sound buttons labelled) and its give-up confirmation
// (RunItem/Modal/RungameGiveUpConfilmModal) RungameGiveUpConfirmModal, with its give-up and return buttons labelled and no base buttons; a park unit's cell
// (Prefabs/MeltaniaLand/Parts/MeltaniaLandUnitDataView) holds its six card slots' holders, a slot's
// card view (MeltaniaLandUnitCardDataView) the attribute backs (5) and SD backgrounds' colours (5), its bonus's
// parts in its bonus view's group (gmoEventInfoGroup);
// the park's card list (Prefabs/MeltaniaLand/Parts/MeltanialandCardListDataView) carries
// MeltaniaLandCardListDataView; the park's bonus list (Prefabs/Modal/MeltaniaLand/MeltaniaLandSpecificListModal)
// MeltaniaLandSpecifiListcModalController, its rows (MeltaniaLandSpecificTopGroupDataView,
// MeltaniaLandSpecificTopIconDataView, MeltaniaLanfSpecificGroupDataView) their views, the day's characters' row
// (MeltaniaLandSpecificCharaDataView) its characters' views and images (5); LAND_UNIT_TOP and RUNGAME_UNIT_SELECT have their centring on their
// unit list's scroll content, which scrolls sideways (as the unit top's); LAND_TOP, LAND_SHOP_TOP, LAND_UNIT_TOP and RUNGAME_UNIT_SELECT have the land's header
// (LAND_PANEL: its land points and ticket button); the result top's song view holds its group
// tags' sprites (solo, duet, group: MusicDataView.Init indexes them), the last result's score view its
// clear and failed marks (CLEAR_JUDGE indexes them). Each frame, the clip events: RunGame's screen
// cover's clips end with DidFadeIn / DidFadeOut; its countdown's clips (started by its Animator's
// triggers "check", "count", "start") call AnimationCheckCountStatus at each count and
// AnimationCallback at the end of START; the result top's opening clip ends with AnimOpenEnd. The Main
// scene's header holds the land ticket counter's images (LandTicketCounter).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Player
{
	public static partial class Host
	{
		[HostParts]
		static void RunGameParts()
		{
			PrefabParts["NormalTopObject"] = new[] { typeof(RungameNormalObject) };
			PrefabParts["NormalBotObject"] = new[] { typeof(RungameNormalObject) };
			PrefabParts["LongObject"] = new[] { typeof(RungameLongObject) };
			PrefabParts["AttackTopObject"] = new[] { typeof(RungameAttackObject) };
			PrefabParts["AttackBotObject"] = new[] { typeof(RungameAttackObject) };
			PrefabParts["ItemObject"] = new[] { typeof(RungameItemObject) };
			PrefabParts["sd_chara_c02_0001"] = new[] { typeof(SDCharaView) };
			PrefabParts["CardExpView"] = new[] { typeof(CardExpDataView) };
			PrefabParts["RungameModalPause"] = new[] { typeof(RungameModalPauseMenu) };
			PrefabParts["RungameGiveUpConfilmModal"] = new[] { typeof(RungameGiveUpConfirmModal) };
			PrefabParts["MeltanialandCardListDataView"] = new[] { typeof(MeltaniaLandCardListDataView) };
			PrefabParts["MeltaniaLandSpecificListModal"] = new[] { typeof(MeltaniaLandSpecifiListcModalController) };
			PrefabParts["MeltaniaLandSpecificTopGroupDataView"] = new[] { typeof(SpecificTopGroupDataView) };
			PrefabParts["MeltaniaLandSpecificTopIconDataView"] = new[] { typeof(SpecificGroupDataView) };
			PrefabParts["MeltaniaLanfSpecificGroupDataView"] = new[] { typeof(SpecificGroupDataView) };
			PrefabParts["MeltaniaLandExchangeListDataView"] = new[] { typeof(MeltaniaLandExchangesListDataView) };
			foreach (string grade in new[] { "S", "A", "B", "C" }) PrefabParts["ResultRank_" + grade] = new[] { typeof(PrefabBehaviour) };
			PrefabArrays.Add(("Prefabs/Panel/RUNGAME_RESULT/RungameTopResultPanelController", "playedLiveDataView.musicDataView.tagSpList", 3));
			PrefabArrays.Add(("Prefabs/Panel/RUNGAME_RESULT/RungameLastResultPanelController", "scoreView.resultMarkSprites", 2));
			PrefabArrays.Add(("RunItem/Modal/RungameModalPause", "liveDataView.musicDataView.tagSpList", 3));
			PrefabArrays.Add(("Prefabs/MeltaniaLand/Parts/MeltaniaLandUnitDataView", "unitCardDataViewParentList", 6));
			PrefabArrays.Add(("Prefabs/MeltaniaLand/Parts/MeltaniaLandSpecificCharaDataView", "gmoCharaViewList", 5));
			PrefabArrays.Add(("Prefabs/MeltaniaLand/Parts/MeltaniaLandSpecificCharaDataView", "imageCharaList", 5));
			foreach (string units in new[] { "Prefabs/Panel/LAND/MeltaniaLandUnitPanelController", "Prefabs/Panel/RUNGAME/RungameUnitSelectPanelController" })
			{
				PrefabSharedParts.Add((units, "centerOn", "dataViewList._scrollRect.m_Content"));
				PrefabValues.Add((units, "dataViewList._scrollRect.m_Vertical", false));
			}
			foreach (string land in new[] { "Prefabs/Panel/LAND/MeltaniaLandTopPanelController", "Prefabs/Panel/LAND/MeltaniaLandExchangesPanelController", "Prefabs/Panel/LAND/MeltaniaLandUnitPanelController", "Prefabs/Panel/RUNGAME/RungameUnitSelectPanelController" })
				PrefabValues.Add((land, "headerType", AppDefine.HEADER_TYPE.LAND_PANEL));
			PrefabArrays.Add(("Prefabs/MeltaniaLand/Parts/MeltaniaLandUnitCardDataView", "paramBackSpriteArray", 5));
			PrefabValues.Add(("Prefabs/MeltaniaLand/Parts/MeltaniaLandUnitCardDataView", "bgColorList", Enumerable.Repeat(Color.white, 5).ToList()));
			foreach (var part in PrefabParts) Placeholder.Parts[part.Key] = part.Value;
			ModalButtons("RunItem/Modal/RungameModalPause", ("decideButton", "再開"), ("cancelButton", "リタイア"), ("playTapButton", "TAP音再生"));
			PauseSliders("RunItem/Modal/RungameModalPause");
			ModalButtons("RunItem/Modal/RungameGiveUpConfilmModal", ("giveUpBtn", "リタイア"), ("returnLiveBtn", "ライブに戻る"), ("decideButton", null), ("cancelButton", null));
			// The count step buttons of the land ticket buy (its CommonSlider's) and of the land shop's exchange (one more, one less), labelled on the prefab as the item exchange's.
			foreach (var (prefab, more, less) in new[] { (DEFINE_PREFAB.MODAL.COMMON.STONE_MULTIPLE_COMMSUMPTION_MODAL, "slider.btnMax", "slider.btnMin"), (DEFINE_PREFAB.MODAL.SHOP.CONTINUE_POINT_ITEM_EXCHANGE_MODAL, "maxButton", "minButton") })
				PrefabButtons.AddRange(new[] { (prefab, more, "＋"), (prefab, less, "－") });
			// The land shop's category tabs read their DisplayNames (おすすめTab ...: the tab's name).
			foreach (var (tab, label) in new[] { ("btnRecommend", "おすすめ"), ("btnIdolPiece", "アイドルピース"), ("btnDegree", "称号"), ("btnStudioItem", "撮影スタジオ"), ("btnAvatar", "アバター") })
				PrefabButtons.Add(("Prefabs/Panel/LAND/MeltaniaLandExchangesPanelController", tab + ".button", label));
			// The card exchange page's exchange reads its DisplayName (交換ボタン).
			PrefabButtons.Add(("Prefabs/Panel/SHOP/ContinuePointExchangesDetailPanelController", "exchangeButton", "交換"));
			// A park card's bonus (its attraction's logo, the bonus's name and percent, the luck boost, or the no-bonus mark) shows in its bonus view only.
			var parkCard = Resources.Load<GameObject>("Prefabs/MeltaniaLand/Parts/MeltaniaLandUnitCardDataView").GetComponent<MeltaniaLandUnitCardDataView>();
			foreach (string part in new[] { "imgEventLogo", "txtSpecificText", "txtSpecificParam", "gmoSpecificNodata", "gmoLuckInfoGroup" })
				(Field(parkCard, part) as GameObject ?? ((Component)Field(parkCard, part)).gameObject).transform.SetParent(((GameObject)Field(parkCard, "gmoEventInfoGroup")).transform, false);
			foreach (string note in new[] { "NormalTopObject", "NormalBotObject" })
				FieldOf(typeof(ObstacleObjectBase), "tailObj").SetValue(Resources.Load<GameObject>("RunItem/Objects/" + note).GetComponent<ObstacleObjectBase>(), null);
			EachFrame.Add(RunGameClips);
			// The result top's opening clip ends with AnimOpenEnd.
			var opened = new HashSet<RungameTopResultPanelController>();
			EachFrame.Add(() =>
			{
				var top = Syrobex.PageManager.Instance?.currentPanelCtrl as RungameTopResultPanelController;
				if (top != null && !Syrobex.PageManager.IsProcess() && opened.Add(top)) top.AnimOpenEnd();
			});
		}

		/// <summary>The header's land ticket counter (HeaderDataView.meltaniaApCounter, Scenes.BuildMain): an image for each ticket a user is given up to (m_define park_play_ticket_distribute_max_num, 5), shown for the tickets held (those past them read "+n").</summary>
		internal static void LandTicketCounter(AppHeaderController header)
		{
			var counter = (ListCountView)Field(header, "headerDataView.meltaniaApCounter");
			FillArray(counter, "listItems", 5);
			FieldOf(typeof(ListCountView), "hideOffItem").SetValue(counter, true);
		}

		static void RunGameClips()
		{
			var game = RunGame.instance;
			if (game == null) return;
			var cover = (OtoScreenCover)FieldOf(typeof(RunGame), "screenCover").GetValue(game);
			if (cover != null && !cover.GetComponent<Animation>().isPlaying)
			{
				if (cover.State == OtoScreenCover.STATE.FADING_IN) cover.DidFadeIn();
				else if (cover.State == OtoScreenCover.STATE.FADING_OUT) cover.DidFadeOut();
			}
			var count = (CountDownController)FieldOf(typeof(RunGame), "countDownController").GetValue(game);
			var animator = count != null && count.gameObject.activeInHierarchy ? (Animator)FieldOf(typeof(CountDownController), "animator").GetValue(count) : null;
			if (animator == null) return;
			foreach (string trigger in new[] { "check", "count", "start" })
			{
				if (!animator.GetBool(trigger)) continue;
				animator.SetBool(trigger, false);
				if (trigger == "start") count.AnimationCallback(); else count.AnimationCheckCountStatus();
				break;
			}
		}
	}
}

// The host's part for the live group: what the real prefabs of the song select and the spot select
// hold, and the clip event of the song select's change animation.
// The song select (LiveMusicSelectPanelController): its carousel is the content of its scroll view,
// one object holding the loop list (InfiniteLoopList, its InfiniteScroll) and the centring
// (CenterOnChild, the panel's centerOn), with a song view (MusicDataView) as the item the scroll
// copies (InfiniteScroll.itemBase); it is hidden until the panel has its song list
// (MakeScrollMusicView shows it, so the scroll makes its items from that list), its lock (MusicDataView.lockedObjects,
// shown for a locked song); the song views and
// the page's detail view hold the group tags' sprites (solo, duet, group: MusicDataView.Init
// indexes them); the difficulty buttons, one a
// difficulty from EASY to C_EXPERT, the easiest first (LiveGroupDisplayController keys them by
// difficulty and takes them so ordered; the carnival mode's lives use the same displayer).
// musicChangeAnimator's "musicChanged" state calls AnimUpdateStageInfo (the centred song's info and
// difficulties shown): the host sends it when the panel sets the trigger, and the transition
// consumes the trigger; its "decideRandom" clip (a random pick played) calls AnimConfilmRandomMusic
// (the song drawn shown) and ends with AnimDecideRandomMusic (on to the spot select). The spot select's row (Prefabs/Map/Parts/SpotDataView_Live) holds its view,
// LiveSpotDataView (the live spot select takes its rows as that SpotDataView). The song's views (the panel's
// LiveDataView and its page's) hold their release condition's text in the group shown for a locked song only
// (onlyUnReleasedObjects).
// The prefabs named otherwise than the class their loader casts to: the song select's ranking
// (Prefabs/Modal/Live/RankingModal: LiveRankingModalController), the option's timing check (TuningModal:
// OtoTimingCheckModal, with its start button and its tuning data), the spot select's reward list and refresh (SpotItemListModal:
// SpotRewardListModalController, SpotItemRefreshConsumeModal: SpotRefreshCheckModalController) and drop
// rows (Prefabs/Map/Parts/DropItemView: LiveSpotDropItemView), the result's item rows (LiveGetItemDataView:
// LiveResultGetItemDataView), event item and special drama modals (EventItemResultGetModal:
// EventItemGetModalController, SpDramaReleaseModal: LiveSpDramaReleaseModal), the song shop's sort and
// filter (MusicShopSortFilterModal: MusicSortFilterModalController), the live's missions (MissionModal:
// MissionModalController), whose mission rows hold a back sprite a mission type and a grade sprite a grade
// from C to SSS (MissionDataView indexes them by the rank less 2), and their groups a title sprite a type.
// The ranking modal's song view holds the group tags' sprites as the song select's do; its own row (myRankView) sits in a
// holder in its list's scroll content; the ranker profile (rankingProfileView) holds its six card slots (cardParents), its parts shown while its animator's Open is on.
// The result page (LiveResultPanelController): the played song's view holds the group tags' sprites
// as the song select's do; the grade's figure (Prefabs/Live/Parts/ResultRank_<grade>, one a grade
// the server sends) is a PrefabBehaviour; the cards' exp gauge (Prefabs/Live/Parts/CardExpView)
// holds CardExpDataView; the page's open clip ends with AnimOpenEnd (the play's result shown): the
// host sends it once the page is shown.
// Every song's cue (sheet and cue named by m_live_music's music_resource) has its length, as its ACB
// would give it: its lives' charts' last event (by their tempo maps) and 2 s more (the CRI stand-in
// ends a cue at its length).
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	public static partial class Host
	{
		const string LiveMusicSelect = "Prefabs/Panel/LIVE/LiveMusicSelectPanelController";
		const string LiveResult = "Prefabs/Panel/LIVE_RESULT_TOP/LiveResultPanelController";
		const string LiveRanking = "Prefabs/Modal/Live/RankingModal";

		/// <summary>Gives each song's cue its length from the server's published master data and its charts (StartServer), and the tuning's (PlayCalibration) from its own chart.</summary>
		static void SongCueLengths(Server.ApiServer server, string charts)
		{
			var music = server.MasterRows("m_live_music").ToDictionary(r => r["music_id"].GetInt32(), r => Path.GetFileNameWithoutExtension(r["music_resource"].GetString()));
			var cues = server.MasterRows("m_live").Select(live => (music[live["music_id"].GetInt32()], live["notes_resource"].GetString())).Append((DEFINE_FILE.FILE_NAME.CALIBRATION_AUDIO_FILE_NAME, DEFINE_FILE.FILE_NAME.CALIBRATION_JSON_FILE_NAME));
			foreach (var (sheet, notes) in cues)
			{
				var chart = JsonDocument.Parse(File.ReadAllBytes(Path.Combine(charts, notes + ".json"))).RootElement;
				var tempos = chart.GetProperty("tempoMap").EnumerateArray().ToList();
				int last = chart.GetProperty("events").EnumerateArray().Max(e => e.GetProperty("spans").GetProperty("to").GetInt32());
				double seconds = 2;
				for (int i = 0; i < tempos.Count; i++)
				{
					int from = Tick(tempos[i]), to = System.Math.Min(i + 1 < tempos.Count ? Tick(tempos[i + 1]) : last, last);
					seconds += System.Math.Max(0, to - from) / 1e6 * tempos[i].GetProperty("microsecPerQuarterNote").GetInt32() / tempos[i].GetProperty("ticksPerQuarterNote").GetInt32();
				}
				string cue = sheet + "/" + sheet;
				CriAtomSource.CueLengths[cue] = System.Math.Max(CriAtomSource.CueLengths.GetValueOrDefault(cue), (float)seconds);
			}
			int Tick(JsonElement tempo) => tempo.GetProperty("spans").GetProperty("from").GetInt32();
		}

		/// <summary>The song sort/filter dialogs (the song select's and the song shop's) hold a sort button for each song sort under their sort header, labelled with its name (AppDefine.MUSIC_SORT), and the sprites that mark the chosen one; the ranker profile's parts sit in its animator's object (the prefab's arrays filled: its card slots too).</summary>
		static void LivePrefabs()
		{
			foreach (var path in new[] { "Prefabs/Modal/Common/MusicSortFilterModal", "Prefabs/Modal/Common/MusicShopSortFilterModal" })
			{
				var modal = Resources.Load<GameObject>(path).GetComponent<MusicSortFilterModalController>();
				if (((SortButton[])Field(modal, "arraySortButton"))?.Length > 0) continue;
				FieldOf(modal.GetType(), "arraySortButton").SetValue(modal, new[] { (AppDefine.MUSIC_SORT.REV_ORDER_ID, "登録番号降順"), (AppDefine.MUSIC_SORT.MUSIC_NAME, "楽曲名"), (AppDefine.MUSIC_SORT.ORDER_ID, "登録番号昇順") }.Select(sort =>
				{
					var button = Placeholder.Prefab(sort.Item1.ToString(), typeof(MusicSortButton)).GetComponent<MusicSortButton>();
					button.transform.SetParent(((GameObject)Field(modal, "gmoSortHeader")).transform, false);
					FieldOf(typeof(MusicSortButton), "id").SetValue(button, sort.Item1);
					Label((Component)Field(button, "button"), sort.Item2);
					return (SortButton)button;
				}).ToArray());
				foreach (var look in new[] { "sprNotSelect", "sprSelect" }) FieldOf(modal.GetType(), look).SetValue(modal, Placeholder.Asset(look, typeof(Sprite)));
			}
			var profile = (LiveRankingUserProfDataView)Field(Resources.Load<GameObject>(LiveRanking).GetComponent<LiveRankingModalController>(), "rankingProfileView");
			var animator = ((Animator)Field(profile, "mAnimator")).transform;
			foreach (Transform part in profile.transform.Cast<Transform>().ToList()) if (part != animator) part.SetParent(animator, false);
		}

		[HostParts]
		static void LiveParts()
		{
			// The AP recovery's choice (LifeRecoverManager): its own jewel and item buttons and 閉じる, not the base はい (it would close without a recovery).
			ModalButtons(DEFINE_PREFAB.MODAL.SHOP.SHOP_LIFE_RECOVER_MODAL, ("useMoneyButton", "ジュエルで回復"), ("useItemButton", "アイテムで回復"), ("decideButton", null));
			// Its item choice (ShopLifeRecoverSelectItemModal: an item's row chooses) has no base はい either (it would close without a choice).
			PrefabButtons.Add((DEFINE_PREFAB.MODAL.SHOP.SHOP_LIFE_RECOVER_SELECT_ITEM_MODAL, "decideButton", null));
			// The AP drink count's decide and the AP luck's cancel, labelled on the prefab (the classes name them m_text Apartment 0, ""); the AP drink count's cancel (which closes it without a use) and its slider's step buttons as the item exchange's.
			PrefabButtons.AddRange(new[] { (DEFINE_PREFAB.MODAL.SHOP.SHOP_LIFE_SELECT_NUMBER_MODAL, "decideButton", "使用する"), (DEFINE_PREFAB.MODAL.LIVE.AP_LUCK_MODAL, "cancelButton", "キャンセル") });
			foreach (var (field, label) in new[] { ("cancelButton", "キャンセル"), ("slider.btnMax", "＋"), ("slider.btnMin", "－") }) PrefabButtons.Add((DEFINE_PREFAB.MODAL.SHOP.SHOP_LIFE_SELECT_NUMBER_MODAL, field, label));
			PrefabParts["SpotDataView_Live"] = new[] { typeof(LiveSpotDataView) };
			PrefabParts["CardExpView"] = new[] { typeof(CardExpDataView) };
			PrefabParts["RankingModal"] = new[] { typeof(LiveRankingModalController) };
			PrefabParts["TuningModal"] = new[] { typeof(OtoTimingCheckModal) };
			// The timing check's start button (開始), which the prefab links to OnPushStart, and its own tuning data (playCalibration: the option views give none) holding the tuning stage's conf, as the tutorial's (Host.Tutorial).
			EachFrame.Add(() =>
			{
				var tuning = Resources.Load<GameObject>(DEFINE_PREFAB.MODAL.LIVE.CALIVRATION_MODAL).GetComponent<OtoTimingCheckModal>();
				if (tuning.playCalibration.stageConfDefault == null) tuning.playCalibration.stageConfDefault = Resources.Load<OtoStageConf>(MusicInterfaceUtil.bpmFilePath + MusicInterfaceUtil.tuningConfPath);
				if (tuning.transform.Find("startButton") != null) return;
				var start = Placeholder.Prefab("startButton", typeof(ButtonComponent));
				start.transform.SetParent(tuning.transform, false);
				start.GetComponent<ButtonComponent>().txtName.text = "開始";
				start.AddComponent<Button>().onClick.AddPersistentListener(tuning, nameof(OtoTimingCheckModal.OnPushStart));
			});
			// The final confirmation's auto play, labelled by its DisplayName.
			PrefabButtons.Add(("Prefabs/Panel/LIVE/LiveUnitSelectPanelController", "autoPlayButton", "オートプレイ"));
			// Its grey auto play, hidden until the panel shows it (a live whose auto play is locked: the panel turns the button's raycasts off), lies over the button: in the button's own holder, after it, stretched over it.
			HiddenParts["Prefabs/Panel/LIVE/LiveUnitSelectPanelController"] = "autoPlayGrayButton";
			InOwnHolder<LiveUnitSelectPanelController>("Prefabs/Panel/LIVE/LiveUnitSelectPanelController", "autoPlayButton");
			EachFrame.Add(() =>
			{
				var panel = Resources.Load<GameObject>("Prefabs/Panel/LIVE/LiveUnitSelectPanelController").GetComponent<LiveUnitSelectPanelController>();
				Transform button = ((Component)Field(panel, "autoPlayButton")).transform, grey = ((Component)Field(panel, "autoPlayGrayButton")).transform;
				if (grey.parent != button.parent) grey.SetParent(button.parent, false);
			});
			GreyCover<LiveUnitSelectPanelController>("Prefabs/Panel/LIVE/LiveUnitSelectPanelController", "autoPlayGrayButton");
			// The spot select's refresh, labelled by its DisplayName.
			PrefabButtons.Add(("Prefabs/Panel/LIVE/LiveSpotSelectPanelController", "refreshButton", "リフレッシュ"));
			// Its drop list (labelled ドロップ一覧), whose rows (Prefabs/Live/Parts/SpotRewardView) hold SpotRewardDataView.
			PrefabButtons.Add(("Prefabs/Panel/LIVE/LiveSpotSelectPanelController", "dropListButton", "ドロップ一覧"));
			PrefabParts["SpotRewardView"] = new[] { typeof(SpotRewardDataView) };
			// A releasable spot's release and its released notice, named otherwise than their classes.
			PrefabParts["SpotReleaseModal"] = new[] { typeof(SpotReleaseModalController) };
			PrefabParts["SpotReleasedTextModal"] = new[] { typeof(SpotReleasedTextModalController) };
			PrefabParts["SpotItemListModal"] = new[] { typeof(SpotRewardListModalController) };
			PrefabParts["SpotItemRefreshConsumeModal"] = new[] { typeof(SpotRefreshCheckModalController) };
			PrefabParts["DropItemView"] = new[] { typeof(LiveSpotDropItemView) };
			PrefabParts["LiveGetItemDataView"] = new[] { typeof(LiveResultGetItemDataView) };
			PrefabParts["EventItemResultGetModal"] = new[] { typeof(EventItemGetModalController) };
			PrefabParts["SpDramaReleaseModal"] = new[] { typeof(LiveSpDramaReleaseModal) };
			PrefabParts["MusicShopSortFilterModal"] = new[] { typeof(MusicSortFilterModalController) };
			// The song sort/filter dialogs' sort buttons and the ranker profile's parts are put in once the Main scene loads (LivePrefabs).
			UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) => { if (scene.name == "Main") LivePrefabs(); };
			PrefabParts["MissionModal"] = new[] { typeof(MissionModalController) };
			PrefabArrays.Add(("Prefabs/Live/Parts/MissionDataView", "spBacks", 3));
			PrefabArrays.Add(("Prefabs/Live/Parts/MissionDataView", "spRanks", 6));
			PrefabArrays.Add(("Prefabs/Live/Parts/MissionGroupView", "spTitles", 3));
			foreach (string grade in AppDefine.SERVER_LIVE_RANK.Values.Select(rank => rank.ToString())) PrefabParts["ResultRank_" + grade] = new[] { typeof(PrefabBehaviour) };
			HiddenParts[LiveMusicSelect] = "loopComponent";
			PrefabArrays.Add((LiveMusicSelect, "detailMusicView.tagSpList", 3));
			PrefabArrays.Add((LiveMusicSelect, "liveGroupDisplayer.difficultButtonList", 6));
			PrefabArrayValues.Add((LiveMusicSelect, "liveGroupDisplayer.difficultButtonList", "difficulty", new object[] { AppDefine.LIVE_DIFFICULTY.EASY, AppDefine.LIVE_DIFFICULTY.NORMAL, AppDefine.LIVE_DIFFICULTY.HARD, AppDefine.LIVE_DIFFICULTY.EXPERT, AppDefine.LIVE_DIFFICULTY.C_HARD, AppDefine.LIVE_DIFFICULTY.C_EXPERT }));
			PrefabArrays.Add((LiveResult, "playedLiveDataView.musicDataView.tagSpList", 3));
			PrefabArrays.Add((LiveRanking, "liveDataView.musicDataView.tagSpList", 3));
			PrefabArrays.Add((LiveRanking, "rankingProfileView.cardParents", 6));
			// The ranker profile opens and closes by its animator's Open: its parts sit in the animator's object (LivePrefabs), shown only while Open is on (as the studio's button animators).
			EachFrame.Add(() =>
			{
				foreach (var profile in Object.FindObjectsOfType<LiveRankingUserProfDataView>())
				{
					var animator = (Animator)Field(profile, "mAnimator");
					if (animator.gameObject.activeSelf != animator.GetBool("Open")) animator.gameObject.SetActive(animator.GetBool("Open"));
				}
			});

			// The panel is loaded as the game loads it (with the parts known so far), then its carousel is put together.
			foreach (var part in PrefabParts) Placeholder.Parts[part.Key] = part.Value;
			var panel = Resources.Load<GameObject>(LiveMusicSelect).GetComponent<LiveMusicSelectPanelController>();
			var loop = (InfiniteLoopList)Field(panel, "loopComponent");
			var scroll = (ScrollRect)Field(panel, "scrollRect");
			if (scroll.content != loop.transform)
			{
				Object.DestroyImmediate(scroll.content.gameObject);
				loop.transform.SetParent(scroll.transform, false);
				scroll.content = (RectTransform)loop.transform;
				Object.DestroyImmediate(((Component)Field(panel, "centerOn")).gameObject);
				FieldOf(panel.GetType(), "centerOn").SetValue(panel, loop.gameObject.AddComponent<CenterOnChild>());
				var item = Placeholder.Prefab("MusicDataView", typeof(MusicDataView));
				FillArray(item.GetComponent<MusicDataView>(), "tagSpList", 3);
				FillArray(item.GetComponent<MusicDataView>(), "lockedObjects", 1);
				item.transform.SetParent(loop.transform, false);
				loop.GetComponent<InfiniteScroll>().itemBase = (RectTransform)item.transform;
			}

			// The song's views (the panel's and its page's) show the release condition's text for a locked song only.
			foreach (var live in new[] { (LiveDataView)Field(panel, "liveGroupDisplayer.selectLiveDataView"), (LiveDataView)Field(Resources.Load<GameObject>("Prefabs/Page/LivePageController").GetComponent<LivePageController>(), "liveDataView") })
				FieldOf(typeof(LiveDataView), "onlyUnReleasedObjects").SetValue(live, new[] { ((Component)Field(live, "txtReleaseCondition")).gameObject });

			// The ranking's own row (myRankView) sits in a holder in its list's scroll content (the modal lifts that holder out while it clears the list).
			var ranking = Resources.Load<GameObject>(LiveRanking).GetComponent<LiveRankingModalController>();
			var mine = ((Component)Field(ranking, "myRankView")).transform;
			if (mine.parent == ranking.transform)
			{
				var holder = new GameObject("myRankViewParent", typeof(RectTransform));
				holder.transform.SetParent(((DataViewListScrollComponent)Field(ranking, "topRankDataListComponent")).scrollRect.content, false);
				mine.SetParent(holder.transform, false);
			}

			// The change clip's event: the song's info follows the centred song; the random pick's clip shows the song drawn (AnimConfilmRandomMusic), then ends with AnimDecideRandomMusic (on to the spot select).
			EachFrame.Add(() =>
			{
				foreach (var select in Object.FindObjectsOfType<LiveMusicSelectPanelController>())
				{
					var animator = (Animator)Field(select, "musicChangeAnimator");
					if (animator != null && animator.GetBool("decideRandom"))
					{
						animator.SetBool("decideRandom", false);
						select.AnimConfilmRandomMusic();
						select.AnimDecideRandomMusic();
					}
					if (animator == null || !animator.GetBool("musicChanged")) continue;
					animator.SetBool("musicChanged", false);
					select.AnimUpdateStageInfo();
				}
			});

			// The result page's open clip ends with AnimOpenEnd (the play's result shown) once the page is shown.
			var opened = new HashSet<LiveResultPanelController>();
			EachFrame.Add(() =>
			{
				if (Syrobex.PageManager.IsProcess()) return;
				foreach (var result in Object.FindObjectsOfType<LiveResultPanelController>())
				{
					if (((Animator)Field(result, "myAnimator"))?.isActiveAndEnabled == true && opened.Add(result)) result.AnimOpenEnd();
				}
			});
		}
	}
}

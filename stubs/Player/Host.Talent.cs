// The host's part of the Unity player for the talent group: what the talent screens' prefabs hold
// besides the component named like them, and a finger's drag (Drag) for the layout change.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player
{
	public static partial class Host
	{
		/// <summary>The unit top's centring (CenterOnChild) sits on its unit list's scroll content, where the list puts the unit views (so the centring after a swipe reaches each unit); a data view list's scroll is the game's UniScrollRect (which tells the centring when a swipe ends, and which several pages take the list's scroll as), the unit top's scrolling sideways only (its units side by side, paged left and right); the growth board's release check modal carries its controller (GrowthBoardReleaseModalController, named otherwise than the prefab); the growth board's panel view (GrowthBoardPanel, its GrowthBoardPanelDataView in PrefabParts) does not carry the board page's controller GrowthBoardPanelController that its name would give it; the card detail's luck view's buttons hold their ON and OFF looks (which a button's State reads: the decide button takes a tap only when on); a costume button of the card detail its three labels (base, awakened, extra rarity; it shows the one of its costume); the SD figures of the spare card's costumes (301, 302) their SDCharaView, as the start card's; the growth board list's row opens a board for one growth item (401001, its releaseItemId); a board's release clip and its roll out and roll in end with their events (the host sends them as the animator reaches them); the unit top's and the layout change's prefabs as TalentPrefabs says, once the Main scene loads.</summary>
		[HostParts]
		static void TalentParts()
		{
			PrefabSharedParts.Add(("Prefabs/Panel/TALENT/TalentTopPanelController", "centerOn", "dataViewList._scrollRect.m_Content"));
			PrefabParts["GrowthBoardReleaseCheckModal"] = new[] { typeof(GrowthBoardReleaseModalController) };
			Placeholder.NotByName.Add("GrowthBoardPanel");
			PrefabParts["DataViewListScrollComponent._scrollRect"] = new[] { typeof(UniScrollRect) };
			PrefabValues.Add(("Prefabs/Panel/TALENT/TalentTopPanelController", "dataViewList._scrollRect.m_Vertical", false));
			PrefabArrays.Add(("Prefabs/Card/CardCostumeChangeButton", "gmoButtonTextList", 3));
			// A costume tab's grey image, hidden until SetGrayOut shows it, lies over the tab's button: shown, it takes the tab's touches.
			HiddenParts["Prefabs/Card/CardCostumeChangeButton"] = "imgButtonGrayOut";
			GreyCover<CardCostumeChangeButton>("Prefabs/Card/CardCostumeChangeButton", "imgButtonGrayOut");
			PrefabParts["sd_chara_c03_0001"] = new[] { typeof(SDCharaView) };
			PrefabParts["sd_chara_c03_0002"] = new[] { typeof(SDCharaView) };
			PrefabParts["sd_chara_c02_0002"] = new[] { typeof(SDCharaView) };
			foreach (var button in new[] { "fashionableView.decideButton", "fashionableView.btnMax", "fashionableView.btnMin", "trainingView.maxButton", "trainingView.minButton" }) PrefabDeepParts.Add(("Prefabs/Panel/TALENT/TalentCardDetailPanelController", "dataview." + button));
			// The card detail's tabs and its training and luck views' decide and step buttons, labelled on the prefab (their classes set the tabs up by a handler, which names none, and the decide buttons by m_text Apartment 0, "").
			foreach (var (field, label) in new[] { ("btnDetails", "詳細"), ("btnFashionable", "オシャレ"), ("btnTraining", "育成"), ("btnGrowthBoad", "ツキノボード"), ("profileButton", "プロフィール"), ("dataview.trainingView.decideButton", "決定"), ("dataview.trainingView.maxButton", "＋"), ("dataview.trainingView.minButton", "－"), ("dataview.fashionableView.decideButton", "決定"), ("dataview.fashionableView.btnMax", "＋"), ("dataview.fashionableView.btnMin", "－") }) PrefabButtons.Add(("Prefabs/Panel/TALENT/TalentCardDetailPanelController", field, label));
			PrefabValues.Add(("Prefabs/Talent/Parts/ReleaseBoardItemView", "releaseItemId", 401001));
			// The item list's (the birthstones', the sugoroku's items) empty text in its empty object (hidden with it when the list has rows).
			Inside<ItemListModalController>("Prefabs/Modal/Common/ItemListModal", "gmoEmpty", "emptyText");
			// The buttons labelled on the prefabs (their classes set them up by a handler, which names none): the release check's release for items and for jewels, the board list row's move and release.
			foreach (var (prefab, field, label) in new[] { ("Prefabs/Modal/Talent/GrowthBoardReleaseCheckModal", "decideButton", "アイテムで解放"), ("Prefabs/Modal/Talent/GrowthBoardReleaseCheckModal", "stoneButton", "ジュエルで解放"), ("Prefabs/Talent/Parts/ReleaseBoardItemView", "btnMove", "移動"), ("Prefabs/Talent/Parts/ReleaseBoardItemView", "btnRelease", "解放") }) PrefabButtons.Add((prefab, field, label));
			// The auto setting's toggles, each named after its value (AutoSettingModalController): the character groups (m_chara_group), the sorts it offers (the three parameters and the total), the event with specific cards (5) and the park's attraction (1); a group, event or attraction may be left unchosen.
			foreach (var (field, names) in new[] { ("groupToggles", new[] { "1", "2" }), ("sortToggles", new[] { "4", "5", "6", "7" }), ("eventToggles", new[] { "5" }), ("attractionToggles", new[] { "1" }) })
			{
				PrefabChildren.Add(("Prefabs/Modal/Talent/AutoSettingModal", field, typeof(Toggle), names));
				if (field != "sortToggles") PrefabValues.Add(("Prefabs/Modal/Talent/AutoSettingModal", field + ".m_AllowSwitchOff", true));
			}
			PrefabParts["SortFilterModal"] = new[] { typeof(CardSortFilterModalController) };
			Placeholder.NotByName.Add("SortFilterModal");
			PrefabParts["CardSortFilterModalController.groupToggle"] = new[] { typeof(CharaGroupDataView) };
			// The labels these modals show from the game's data, loaded after their prefabs are made: a sort its name (AppUtility.GetSortString), a group its logo, read as its name (m_chara_group), an event its name (m_event).
			EachFrame.Add(() =>
			{
				foreach (var modal in Object.FindObjectsOfType<CardSortFilterModalController>())
				{
					foreach (var sort in modal.GetComponentsInChildren<CardSortButton>(true)) Label((Component)Field(sort, "button"), AppUtility.GetSortString(sort.sortId));
					foreach (var group in modal.GetComponentsInChildren<CharaGroupDataView>(true)) if (group.data != null) Label(group.image, group.data.groupName);
				}
				foreach (var modal in Object.FindObjectsOfType<AutoSettingModalController>())
					foreach (var toggle in modal.GetComponentsInChildren<Toggle>(true))
						if (toggle.transform.parent.name == "groupToggles") Label(toggle, Cache.mst.GetCharaGroup(int.Parse(toggle.name)).groupName);
						else if (toggle.transform.parent.name == "sortToggles") Label(toggle, AppUtility.GetSortString(int.Parse(toggle.name)));
						else if (toggle.transform.parent.name == "eventToggles") Label(toggle, Cache.mst.GetEventData(int.Parse(toggle.name))?.name);
			});
			// The board's complete reward list's rows (CompleteItemListDataView) carry CompleteItemDataView.
			PrefabParts["CompleteItemListDataView"] = new[] { typeof(CompleteItemDataView) };
			// A board's release clip (and a completed board's complete effects, the same view) ends with AnimationReleaceEffectFinished; a board's roll out and roll in (its animator's isActive with useEffect) with AnimationRollOutFinished and AnimationRollInFinished.
			ClipEnd<GrowthBoardEffectView>("AnimationReleaceEffectFinished", "releace");
			// A board completed with an awakening: the page's arousal clip (animArousal's trigger "arousal") jumps the figure off the board and slides the card to the middle (20 frames, moveCardTakeFlame), where it floats for a bob (20 frames), changes the card and the figure into the awakened costume and slides the card back (20 frames: the page takes taps again), lands on the board and ends with the complete rewards.
			ClipEndIn<GrowthBoardPanelController>("animArousal", new[] { ("AnimationArousalHighJumpOnBoard", 0), ("AnimationCardMoveStart", 0), ("AnimationArousalChangeBgCard", 40), ("AnimationChangeArousal", 40), ("AnimationCardMoveEnd", 40), ("AnimationArousalLandingOnBoard", 60), ("AnimationArousalEnd", 60) }, "arousal");
			var rolled = new Dictionary<GrowthBoardDataView, (bool active, bool effect)>();
			EachFrame.Add(() =>
			{
				foreach (var board in Object.FindObjectsOfType<GrowthBoardDataView>())
				{
					if (board.animator == null) continue;
					var now = (board.animator.GetBool("isActive"), board.animator.GetBool("useEffect"));
					if (rolled.TryGetValue(board, out var was) && was == now) continue;
					rolled[board] = now;
					if (now.Item2) typeof(GrowthBoardDataView).GetMethod(now.Item1 ? "AnimationRollInFinished" : "AnimationRollOutFinished", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(board, null);
				}
			});
			// The tables above have made the prefabs by the time the Main scene loads.
			UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) => { if (scene.name == "Main") TalentPrefabs(); };
		}

		const string TalentTop = "Prefabs/Panel/TALENT/TalentTopPanelController";
		const string GrowthBoardPage = "Prefabs/Panel/TALENT/GrowthBoardPanelController";

		/// <summary>The width of a unit position on the layout change page (its view's reach, viewRect).</summary>
		const float PositionWidth = 150f;

		/// <summary>The unit top is saved hidden (shown as the page is instantiated, ViewWillInstantiate: its first Update, which centres the main unit, comes once talent/top has built the unit views), and so is the growth board page (its Update reads the board that growthBoard/top builds; shown as it is instantiated, it makes its SD figure awake); the card views (CardListView, the park unit's MeltaniaLandUnitCardDataView) hide what shows a card's data when its slot is empty (gmoNoDataEscapeList: the character's name, the attribute icon and ring, the rarity stars, the level, the parameters, and the card's character names (romanised, awakened) in one holder, which their own showing leaves to the card); the unit top holds the paging arrows, Buttons whose click the prefab links to the page's OnLeftButton and OnRightButton; the layout change page's six position views stand side by side in position order, each a position's width apart about the page's middle (the reach GetPositionNo measures against viewRect's width), and walk to a new position in half a second (moveTime).</summary>
		static void TalentPrefabs()
		{
			var top = Resources.Load<GameObject>(TalentTop);
			if (top.transform.Find("LeftButton") == null)
			{
				foreach (var (name, handler) in new[] { ("LeftButton", "OnLeftButton"), ("RightButton", "OnRightButton") })
				{
					var arrow = Placeholder.Prefab(name, typeof(Button));
					arrow.transform.SetParent(top.transform, false);
					arrow.GetComponent<Button>().onClick.AddPersistentListener(top.GetComponent<TalentTopPanelController>(), handler);
				}
				top.SetActive(false);
			}
			Resources.Load<GameObject>(GrowthBoardPage).SetActive(false);
			foreach (var path in new[] { "Prefabs/Card/CardListView", "Prefabs/MeltaniaLand/Parts/MeltaniaLandUnitCardDataView" })
			{
				var card = Resources.Load<GameObject>(path).GetComponent<CardListDataView>();
				var escape = (List<GameObject>)Field(card, "gmoNoDataEscapeList");
				if (escape.Count > 0) continue;
				foreach (var part in new[] { "txtCharaName", "imgAttribute", "imgAttributeRing", "gmoRarityGroup", "txtNo", "txtRedParam", "txtYellowParam", "txtBlueParam", "txtFashonableParam", "txtMatureParam" }) escape.Add(Field(card, part) as GameObject ?? ((Component)Field(card, part)).gameObject);
				var names = Placeholder.Prefab("cardCharaNames", null);
				names.transform.SetParent(card.transform, false);
				foreach (var part in new[] { "txtCardCharaName", "txtArousalCardCharaName", "txtSrArousalCoolCardCharaName", "txtSrArousalPowerCardCharaName", "txtSrArousalLoveCardCharaName" }) ((Component)Field(card, part)).transform.SetParent(names.transform, false);
				escape.Add(names);
			}
			var layout = Resources.Load<GameObject>("Prefabs/Panel/TALENT/TalentPositionChangePanelController").GetComponent<TalentPositionChangePanelController>();
			var views = (List<PositionChangeDataView>)Field(layout, "posChangeDataViewList");
			for (int i = 0; i < views.Count; i++)
			{
				views[i].transform.localPosition = new Vector3((i - (views.Count - 1) / 2f) * PositionWidth, 0f, 0f);
				views[i].moveTime = 0.5f;
			}
			layout.viewRect.sizeDelta = new Vector2(PositionWidth, layout.viewRect.sizeDelta.y);
			SortFilterParts(Resources.Load<GameObject>("Prefabs/Modal/Common/SortFilterModal").GetComponent<CardSortFilterModalController>());
		}

		/// <summary>The card sort/filter modal (SortFilterModal, its callers' CardSortFilterModalController) holds a sort button for each card sort under its sort header and a filter group for each filter element under its filter header, each group holding its toggles and buttons (ButtonSetting shows those its caller names); the gallery's all / held toggles and buttons are labelled so; its all-select button sets the attribute and rarity toggles (togAllList), labelled with the attributes' names (ATTRIBUTE_NO) and the rarities' (as the modal's filter names them); its group toggle template (a group's toggle calls its view's OnButton) is kept hidden, outside the group list it is copied into.</summary>
		static void SortFilterParts(CardSortFilterModalController modal)
		{
			if (((SortButton[])Field(modal, "arraySortButton"))?.Length > 0) return;
			var header = ((GameObject)Field(modal, "gmoSortHeader")).transform;
			FieldOf(modal.GetType(), "arraySortButton").SetValue(modal, System.Enum.GetValues(typeof(AppDefine.CARD_SORT)).Cast<AppDefine.CARD_SORT>().Skip(1).Select(sort =>
			{
				var button = Placeholder.Prefab(sort.ToString(), typeof(CardSortButton)).GetComponent<CardSortButton>();
				button.transform.SetParent(header, false);
				FieldOf(typeof(CardSortButton), "id").SetValue(button, sort);
				return (SortButton)button;
			}).ToArray());
			var parts = new Dictionary<CardFilterGroup.Element, string[]>
			{
				{ CardFilterGroup.Element.Gallery, new[] { "togAllCard", "togGetCard", "btnAllCard", "btnGetCard" } },
				{ CardFilterGroup.Element.Event, new[] { "gmoEventGroup" } },
				{ CardFilterGroup.Element.Attribute, new[] { "togLove", "togPower", "togCool" } },
				{ CardFilterGroup.Element.Rarity, new[] { "togRare1", "togRare2", "togRare3", "togRare4", "togArousal", "togRare4Sr" } },
				{ CardFilterGroup.Element.Group, new[] { "rootGroupList" } },
				{ CardFilterGroup.Element.Chara, new[] { "gmoCharaViewParent" } },
				{ CardFilterGroup.Element.Attraction, new[] { "gmoAttractionGroup" } },
			};
			var filters = ((GameObject)Field(modal, "gmoFilterHeader")).transform;
			FieldOf(modal.GetType(), "arrayFilterGroup").SetValue(modal, parts.Select(part =>
			{
				var group = Placeholder.Prefab(part.Key.ToString(), typeof(CardFilterGroup)).GetComponent<CardFilterGroup>();
				group.transform.SetParent(filters, false);
				FieldOf(typeof(CardFilterGroup), "element").SetValue(group, part.Key);
				foreach (var name in part.Value) (Field(modal, name) is GameObject go ? go.transform : ((Component)Field(modal, name)).transform).SetParent(group.transform, false);
				return (FilterGroup)group;
			}).ToArray());
			((Toggle)Field(modal, "togAttractionRunGame")).transform.SetParent(((GameObject)Field(modal, "gmoAttractionGroup")).transform, false);
			FieldOf(modal.GetType(), "togAllList").SetValue(modal, parts[CardFilterGroup.Element.Attribute].Concat(parts[CardFilterGroup.Element.Rarity]).Select(name => (Toggle)Field(modal, name)).ToList());
			foreach (var (name, label) in new[] { ("togAllCard", "すべて"), ("btnAllCard", "すべて"), ("togGetCard", "所持"), ("btnGetCard", "所持"), ("togLove", "キュート"), ("togPower", "パワー"), ("togCool", "クール"), ("togRare1", "R"), ("togRare2", "SR"), ("togRare3", "SSR"), ("togRare4", "UR"), ("togArousal", "極値"), ("togRare4Sr", "URS") }) Label((Component)Field(modal, name), label);
			var template = ((GameObject)Field(modal, "groupToggle")).GetComponent<CharaGroupDataView>();
			template.toggle.onValueChanged.AddPersistentListener(template, "OnButton");
			var holder = Placeholder.Prefab("groupToggleHolder", null);
			holder.transform.SetParent(modal.transform, false);
			holder.SetActive(false);
			template.transform.SetParent(holder.transform, false);
		}

		/// <summary>Gives a part its label, a text under it (Label).</summary>
		static void Label(Component part, string label)
		{
			var text = part.transform.Find("Label")?.GetComponent<Text>();
			if (text == null)
			{
				text = Placeholder.Prefab("Label", typeof(Text)).GetComponent<Text>();
				text.transform.SetParent(part.transform, false);
			}
			text.text = label;
		}

		/// <summary>Drags with one finger as a player does: the finger down on the target (its pointer down), moved over a few frames to a point of the world, lifted there (its pointer up). The touches are the engine stand-in's (Input.SetTouches): the first reads as the mouse button while held.</summary>
		public static void Drag(Component target, Vector3 to)
		{
			Vector2 from = Camera.main.WorldToScreenPoint(target.transform.position), end = Camera.main.WorldToScreenPoint(to);
			var data = new PointerEventData(EventSystem.current) { pointerId = 0, position = from };
			Input.SetTouches(new Touch { position = from, phase = TouchPhase.Began });
			ExecuteEvents.Execute(target.gameObject, data, ExecuteEvents.pointerDownHandler);
			PlayerLoop.RunFrames(1);
			for (int i = 1; i <= 5; i++)
			{
				data.position = Vector2.Lerp(from, end, i / 5f);
				Input.SetTouches(new Touch { position = data.position, deltaPosition = (end - from) / 5f, phase = TouchPhase.Moved });
				PlayerLoop.RunFrames(1);
			}
			Input.SetTouches(new Touch { position = end, phase = TouchPhase.Ended });
			ExecuteEvents.Execute(target.gameObject, data, ExecuteEvents.pointerUpHandler);
			PlayerLoop.RunFrames(1);
			Input.SetTouches();
		}
	}
}

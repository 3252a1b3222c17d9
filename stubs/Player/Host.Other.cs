// The host's parts of the other menu's prefabs: what the real prefabs hold that a blank placeholder
// lacks (the input modals' controllers and their input fields, the option page's toggles and links, the live's settings
// views' spec toggles, note SE types, sliders' links, notes speed's steps and buttons' labels (OPTION's live tab, the live's and
// the run game's option modals), the title views'
// images, the notice and help lists' rows and the notices' tabs, the friend action's row, the birthday's drums, a debug
// build's debug menu in the Main scene).
using System.Linq;
using Syrobex;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	public static partial class Host
	{
		const string OptionPage = "Prefabs/Panel/OTHER/OptionPanelController";

		/// <summary>The option page's toggle groups: the general tab's (GeneralOptionView looks its toggles up by name: the text speeds 1..5, ON/OFF in the others), the one the prefab holds on (the settings' defaults, AppKvsOption's: a group holds one on, else it turns its first on when shown) and the view's handler each toggle's change calls through the prefab's link.</summary>
		static readonly (string group, string[] names, string on, string handler)[] OptionToggles =
		{
			("generalOptionView.textGroup", new[] { "1", "2", "3", "4", "5" }, "3", "OnTextSpeedChange"),
			("generalOptionView.pushGroup", new[] { "ON", "OFF" }, "ON", "OnPushChange"),
			("generalOptionView.friendGroup", new[] { "ON", "OFF" }, "ON", "OnFriendChange"),
			("generalOptionView.batteryGroup", new[] { "ON", "OFF" }, "OFF", "OnBatteryChange"),
			("generalOptionView.sdEdgeGroup", new[] { "ON", "OFF" }, "ON", "OnSDEdgeLineChange"),
		};

		/// <summary>The option page's sliders (the view's field) and the view's handler each one's change calls through the prefab's link: the sound tab's volumes.</summary>
		static readonly (string slider, string handler)[] OptionSliders =
		{
			("soundOptionView.bgmVolSlider", "OnBgmVolChanged"),
			("soundOptionView.seVolSlider", "OnSeVolChanged"),
			("soundOptionView.voiceVolSlider", "OnVoiceVolChanged"),
		};

		[HostParts]
		static void OtherParts()
		{
			// The comment's input modal carries the text input modal's controller (a prefab named otherwise than its class).
			PrefabParts["TextInputWideModal"] = new[] { typeof(TextInputModalController) };
			// The friend search modal carries FriendSerchModalController (spelled so); the friend action modal's row (FriendSmallDataView) a FriendListDataView.
			PrefabParts["FriendSearchModal"] = new[] { typeof(FriendSerchModalController) };
			PrefabParts["FriendSmallDataView"] = new[] { typeof(FriendListDataView) };
			// The friend row's approval and its refusal read their DisplayNames (承認待ち承認ボタン, 承認待ち破棄ボタン: the button's name).
			PrefabButtons.AddRange(new[] { ("Prefabs/Friend/Parts/FriendListDataView", "btnApprovalPendingApproval", "承認待ち承認"), ("Prefabs/Friend/Parts/FriendListDataView", "btnApprovalPendingDestruction", "承認待ち破棄") });
			// So do its request, removal and cancel (フレンド申請ボタン ...), the search modal's search and copy, and the friend page's tabs (一覧ボタン ..., below).
			foreach (var (field, label) in new[] { ("btnFriendRequest", "フレンド申請"), ("btnFriendDelete", "フレンド破棄"), ("btnApplyingDestruction", "申請中破棄") })
				PrefabButtons.Add(("Prefabs/Friend/Parts/FriendListDataView", field, label));
			PrefabButtons.AddRange(new[] { ("Prefabs/Modal/Friend/FriendSearchModal", "btnSearchButton", "検索"), ("Prefabs/Modal/Friend/FriendSearchModal", "btnCopy", "コピー") });
			// The avatar page's tabs read their DisplayNames (体ボタン ...: the button's name).
			foreach (var (tab, label) in new[] { ("btnBody", "体"), ("btnClothes", "服"), ("btnAcce", "アクセサリ"), ("btnBg", "背景") })
				PrefabButtons.Add(("Prefabs/Panel/OTHER/AvatarCosChangePanelController", tab, label));
			// Its rows each in their category's view (a tab shows its own rows only), the accessories' filter and their empty notice in theirs.
			const string avatar = "Prefabs/Panel/OTHER/AvatarCosChangePanelController";
			foreach (var (view, list) in new[] { ("gmoBody", "dataViewBody"), ("gmoClothes", "dataViewClothes"), ("gmoAcce", "dataViewAcce"), ("gmoBg", "dataViewBg") })
				Inside<AvatarCosChangePanelController>(avatar, view, list);
			Inside<AvatarCosChangePanelController>(avatar, "gmoAcce", "btnFilter", "gmoAccePartsNoData");
			// The friend page's list scroll in its list area, the search's row holder in its search area and the empty text in its empty object (hidden with them: a tab shows its own rows only).
			const string friendTop = "Prefabs/Panel/FRIEND/FriendTopPanelController";
			Inside<FriendTopPanelController>(friendTop, "gmoFriendList", "scroll");
			Inside<FriendTopPanelController>(friendTop, "gmoFriendSerch", "friendSearchParent");
			Inside<FriendTopPanelController>(friendTop, "gmoEmptyList", "emptyText");
			foreach (var (field, label) in new[] { ("btnFriendList", "一覧"), ("btnApprovalPending", "承認待ち"), ("btnApplying", "申請中"), ("btnSearch", "検索"), ("btnChange", "切り替え"), ("btnSort", "ソート") })
				PrefabButtons.Add((friendTop, field, label));
			// The help page's lists each in its view (a tab shows its own list only), its tabs labelled 機能 / Q&A (their SetBtnInit names 決定 both).
			const string help = "Prefabs/Panel/OTHER/HelpPanelController";
			Inside<HelpPanelController>(help, "functionView", "functionContentRect");
			Inside<HelpPanelController>(help, "questionView", "questionContentRect");
			PrefabButtons.AddRange(new[] { (help, "btnFuntionTab", "機能"), (help, "btnQNATab", "Q&A") });
			// The take-over code's buttons, labelled on the prefab: its password's decide and 閉じる (left alone once the password is set, PassCodeGenerateModalController hides the decide).
			PrefabButtons.AddRange(new[] { ("Prefabs/Modal/Other/PassCodeGenerateModal", "decideButton", "決定"), ("Prefabs/Modal/Other/PassCodeGenerateModal", "cancelButton", "閉じる") });
			// The birthday's drums centre their rows in their list (CenterOnChild on drumListContent, where the rows go).
			PrefabSharedParts.Add(("Prefabs/Common/Parts/DrumRollView", "centerOn", "drumListContent"));
			foreach (var (group, names, on, handler) in OptionToggles)
				PrefabChildren.Add((OptionPage, group, typeof(Toggle), names));
			// The notice list's row (NotificationItemDataView), the help lists' rows (HelpListView, FunctionTopicView) with the layout element they size, and the text an HTML body's paragraph copies (UIBuilder.gmoText).
			PrefabParts["NotificationItemView"] = new[] { typeof(NotificationItemDataView) };
			// The notice list's badges, one a tab (TabCategory below Max), and its tab buttons, named "<category>_..." (Topis to Bug).
			PrefabArrays.Add(("Prefabs/Modal/Home/NotificationTopModal", "gmoBadgeArray", 6));
			EachFrame.Add(() => AddChildren(((GameObject)Field(Resources.Load<GameObject>("Prefabs/Modal/Home/NotificationTopModal").GetComponent<PrefabBehaviour>(), "gmoTabButton")).transform, typeof(ButtonComponent), new[] { "1_Topics", "2_Important", "3_Event", "4_Gasha", "5_Bug" }));
			PrefabParts["FunctionListView"] = new[] { typeof(HelpListView), typeof(LayoutElement) };
			PrefabParts["QuestionListView"] = new[] { typeof(HelpListView), typeof(LayoutElement) };
			PrefabParts["FunctionDetailListView"] = new[] { typeof(FunctionTopicView), typeof(LayoutElement) };
			PrefabParts["AnswerView"] = new[] { typeof(FunctionTopicView), typeof(LayoutElement) };
			PrefabParts["UIBuilder.gmoText"] = new[] { typeof(Text) };
			// The title views show two titles (DegreeView's images, the title page's colours).
			foreach (var prefab in new[] { "Prefabs/Panel/OTHER/UserProfilePanelController", "Prefabs/Panel/FRIEND/UserProfilePanelController", "Prefabs/Panel/OTHER/ChangeDegreePanelController", "Prefabs/Friend/Parts/FriendListDataView", "Prefabs/Friend/Parts/FriendSmallDataView" })
				PrefabArrays.Add((prefab, "degreeView.imgDegrees", 2));
			PrefabArrays.Add(("Prefabs/Panel/OTHER/ChangeDegreePanelController", "imgDegrees", 2));
			// The title filter's holding buttons (btnStatus: ALL, GET, NOT_GET), labelled as the card filter's (すべて, 所持) and 未所持 once the Main scene loads (the run has filled the array).
			PrefabArrays.Add(("Prefabs/Modal/Degree/DegreeFilterModal", "btnStatus", 3));
			UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) =>
			{
				if (scene.name != "Main") return;
				var status = (ButtonComponent[])Field(Resources.Load<GameObject>("Prefabs/Modal/Degree/DegreeFilterModal").GetComponent<PrefabBehaviour>(), "btnStatus");
				for (int i = 0; i < (status?.Length ?? 0); i++) Label(status[i], new[] { "すべて", "所持", "未所持" }[i]);
			};
			// A debug build's Main scene holds the debug menu (Syrobex.DebugMenu), as the scene file does.
			UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) =>
			{
				if (scene.name == "Main" && Debug.isDebugBuild && UnityEngine.Object.FindObjectOfType<DebugMenu>() == null) new GameObject("DebugMenu", typeof(DebugMenu));
			};
			// The links are set once the run has given the page its toggles (the prefab is loaded once a process).
			EachFrame.Add(LinkOptionPage);
			EachFrame.Add(LinkInputs);
			// A drum's rows stand one under another in its list, as the list's layout group places them.
			EachFrame.Add(() =>
			{
				foreach (var drum in Object.FindObjectsOfType<DrumRollView>())
				{
					int row = 0;
					foreach (Transform child in (Transform)Field(drum, "drumListContent"))
						if (child.gameObject.activeSelf) child.localPosition = new Vector3(0f, -DrumRowHeight * row++, 0f);
				}
			});
		}

		/// <summary>The height of a drum's row (DrumRollDataView).</summary>
		const float DrumRowHeight = 60f;

		/// <summary>The Texts that modals read what is typed from, each the text component of an input field around it (prefab path, the Text's field, the modal's field holding that input field, else null: a field of the prefab's own): the pass code's password when issued, its code and password when entered, the friend search's user code.</summary>
		static readonly (string prefab, string text, string input)[] InputTexts =
		{
			("Prefabs/Modal/Other/PassCodeGenerateModal", "txtPassword", "inputPassword"),
			("Prefabs/Modal/Other/PassCodeInputModal", "txtPassCode", null),
			("Prefabs/Modal/Other/PassCodeInputModal", "txtPassword", null),
			("Prefabs/Modal/Friend/FriendSearchModal", "txtUserCodeInput", null),
		};

		/// <summary>Puts each of those Texts in its input field, which shows there what is typed (its textComponent), as the prefab holds them.</summary>
		static void LinkInputs()
		{
			foreach (var (prefab, text, input) in InputTexts)
			{
				var modal = Resources.Load<GameObject>(prefab).GetComponent<PrefabBehaviour>();
				var shown = (Text)Field(modal, text);
				if (shown.transform.parent.GetComponent<InputField>() != null) continue;
				var field = input != null ? (InputField)Field(modal, input) : Placeholder.Prefab(text.Replace("txt", "input"), typeof(InputField)).GetComponent<InputField>();
				field.transform.SetParent(shown.transform.parent, false);
				shown.transform.SetParent(field.transform, false);
				field.textComponent = shown;
			}
		}

		static Component linkedOptionPage;

		/// <summary>The option page's links, as the prefab holds them: each toggle of its groups (labelled by its name: a text speed, ON or OFF) and each slider calls its view's handler when it changes.</summary>
		static void LinkOptionPage()
		{
			var page = Resources.Load<GameObject>(OptionPage).GetComponent<PrefabBehaviour>();
			if (page == linkedOptionPage) return;
			linkedOptionPage = page;
			foreach (var (group, names, on, handler) in OptionToggles)
			{
				var toggleGroup = (Component)Field(page, group);
				var view = (Component)Field(page, group.Substring(0, group.IndexOf('.')));
				foreach (var toggle in toggleGroup.GetComponentsInChildren<Toggle>(true))
				{
					FieldOf(typeof(Toggle), "m_IsOn").SetValue(toggle, toggle.name == on);
					Label(toggle, toggle.name);
					toggle.onValueChanged.AddPersistentListener(view, handler);
				}
			}
			foreach (var (slider, handler) in OptionSliders)
			{
				var control = (Slider)Field(page, slider);
				control.onValueChanged.AddPersistentListener((Component)Field(page, slider.Substring(0, slider.IndexOf('.'))), handler);
			}
		}

		/// <summary>The views of the live's settings (prefab path, the view's field, whether it is a LiveOptionView, which keeps the spec): OPTION's live tab, the live's option modal (LIVE_FINAL_CONFIRMATION) and the run game's (RUNGAME_UNIT_SELECT).</summary>
		static readonly (string prefab, string view, bool spec)[] LiveOptionViews =
		{
			(OptionPage, "liveOptionView", true),
			("Prefabs/Modal/Live/LiveOptionModal", "liveOptionView", true),
			("RunItem/Modal/RungameOptionModal", "liveOptionView", false),
		};

		/// <summary>Those views' sliders and the handler each one's change calls through the prefab's link: the music, tap and voice volumes (0..1, as the sound tab's) and the notes speed.</summary>
		static readonly (string slider, string handler)[] LiveOptionSliders =
		{
			("musicVolSlider", "OnMusicVolChanged"),
			("TapVolSlider", "OnTapVolChanged"),
			("voiceContents.slider", "OnVoiceVolChanged"),
			("notesSpeedSlider", "OnNotesSpeedChanged"),
		};

		[HostParts]
		static void LiveOptionParts()
		{
			foreach (var (field, label) in new[] { ("btnLiveTab", "ライブ"), ("btnSoundTab", "サウンド"), ("btnGeneralTab", "一般") }) PrefabButtons.Add((OptionPage, field, label));
			// The sound tab's buttons read their DisplayNames (BGM 再生ボタン ...), as the live tab's.
			foreach (var (field, label) in new[] { ("btnPlayBgm", "BGM 再生"), ("btnPlaySe", "SE 再生"), ("btnPlayVoice", "voice 再生"), ("btnReset", "デフォルトに戻す") }) PrefabButtons.Add((OptionPage, "soundOptionView." + field, label));
			PrefabButtons.Add((OptionPage, "generalOptionView.btnReset", "デフォルトに戻す"));
			foreach (var (prefab, view, spec) in LiveOptionViews)
			{
				// LiveOptionView's spec toggles, which it looks up by name, its note SE types' toggles and its buttons' labels.
				if (spec)
				{
					PrefabChildren.Add((prefab, view + ".specGroup", typeof(Toggle), new[] { "Lowest", "Low", "High" }));
					PrefabChildren.Add((prefab, view + ".notesSeGroup", typeof(Toggle), NotesSeTypes));
					TimingSliderRange(prefab, view + ".timingSlider");
				}
				foreach (var (button, label) in OptionViewButtons.Concat(spec ? LiveOptionButtons : RungameOptionButtons)) PrefabButtons.Add((prefab, view + "." + button, label));
				// The voice's play button, in the view's voice contents below the placeholder's depth, holds its parts; it reads its contents' DisplayName.
				PrefabDeepParts.Add((prefab, view + ".voiceContents.button"));
				PrefabButtons.Add((prefab, view + ".voiceContents.button", "ボイス"));
				// The notes speed's steps run 1..maxValue, where the views map the speed kept (LiveOptionView's 0..2, RungameOptionView's 0..1.1): 21 whole steps, each one's default (1.0, 0.55) the 11th.
				foreach (var (range, value) in new (string, object)[] { ("m_MinValue", 1f), ("m_MaxValue", 21f), ("m_WholeNumbers", true) })
					PrefabValues.Add((prefab, view + ".notesSpeedSlider." + range, value));
			}
			EachFrame.Add(LinkLiveOptions);
		}

		static readonly System.Collections.Generic.Dictionary<string, Component> linkedLiveOptions = new System.Collections.Generic.Dictionary<string, Component>();

		/// <summary>Those views' links, as the prefabs hold them (once a load of the prefab): each spec toggle, labelled by its name and High on (the setting's default), calls OnSpecChange when it changes, each slider its handler; so the pause menus' (Host.Stage, the menu its own view).</summary>
		static void LinkLiveOptions()
		{
			foreach (var (prefab, field, spec) in LiveOptionViews.Concat(PauseMenus.Select(menu => (menu, (string)null, false))))
			{
				var owner = Resources.Load<GameObject>(prefab).GetComponent<PrefabBehaviour>();
				if (linkedLiveOptions.TryGetValue(prefab, out var linked) && linked == owner) continue;
				linkedLiveOptions[prefab] = owner;
				var view = field == null ? owner : (Component)Field(owner, field);
				if (spec)
				{
					foreach (var toggle in ((Component)Field(view, "specGroup")).GetComponentsInChildren<Toggle>(true))
					{
						FieldOf(typeof(Toggle), "m_IsOn").SetValue(toggle, toggle.name == "High");
						Label(toggle, toggle.name);
						toggle.onValueChanged.AddPersistentListener(view, "OnSpecChange");
					}
					LinkLiveOptionButtons(view);
				}
				foreach (var (slider, handler) in field == null ? PauseMenuSliders : LiveOptionSliders) ((Slider)Field(view, slider)).onValueChanged.AddPersistentListener(view, handler);
			}
		}

		/// <summary>A live option view's buttons and their labels (the class's names for them: its DisplayNames).</summary>
		static readonly (string field, string label)[] LiveOptionButtons =
		{
			("skillEffectOn", "スキル演出ON"), ("skillEffectOff", "スキル演出OFF"),
			("btnDispSDPet", "おとも表示"), ("btnNoSDPet", "おとも非表示"), ("btnPlayJumpSe", "跳ねノーツ音ON"), ("btnNotPlayJumpSe", "跳ねノーツ音OFF"),
			("btnLowResulution", "低解像度"), ("btnMidResolution", "中解像度"), ("btnHighResolution", "高解像度"),
			("btnChangeTiming", "タイミング調節"), ("btnPlayLiveSe", "SE再生"), ("btnPlayLiveSeTest", "試奏"),
			("btnPlayLiveSePerfect", "PERFECT"), ("btnPlayLiveSeGood", "Good"), ("btnPlayLiveSeLong", "Long"),
		};

		/// <summary>The buttons both views (LiveOptionView, RungameOptionView) hold, so named.</summary>
		static readonly (string field, string label)[] OptionViewButtons =
		{
			("btnPlayMusic", "music 再生"), ("btnPlayTap", "tap 再生"), ("btnReset", "デフォルトに戻す"), ("btnHighSD", "通常SD"), ("btnLowSD", "軽量SD"),
		};

		/// <summary>The run game's view's own: its fever effect on / off.</summary>
		static readonly (string field, string label)[] RungameOptionButtons = { ("btnFeverDirectionOn", "フィーバー演出ON"), ("btnFeverDirectionOff", "フィーバー演出OFF") };

		/// <summary>The note SE types (m_define live_se_count: 4), a toggle each in notesSeGroup named by its type (LiveOptionView parses the name), 0 on as the prefab holds it.</summary>
		static readonly string[] NotesSeTypes = { "0", "1", "2", "3" };

		/// <summary>A LiveOptionView's buttons that sit on its toggles, as the prefab holds them (linked with its spec toggles): each note SE type's button (btnSeList, under the SE list's root, labelled SE1.. as its file's number) on its toggle, so that a tap turns the toggle on before the button calls OnNotesSeChange, which reads it; each spec button (which calls nothing) on the spec toggle of its name, none besides.</summary>
		static void LinkLiveOptionButtons(Component view)
		{
			var group = (Component)Field(view, "notesSeGroup");
			group.transform.SetParent(((GameObject)Field(view, "gmoSeListRoot")).transform, false);
			var toggles = group.GetComponentsInChildren<Toggle>(true);
			foreach (var toggle in toggles)
			{
				FieldOf(typeof(Toggle), "m_IsOn").SetValue(toggle, toggle.name == NotesSeTypes[0]);
				Label(toggle, "SE" + (int.Parse(toggle.name) + 1));
			}
			FieldOf(view.GetType(), "btnSeList").SetValue(view, toggles.Select(t => t.gameObject.AddComponent<ButtonComponent>()).ToArray());
			foreach (var (name, button) in new[] { ("Lowest", "btnLowestSpec"), ("Low", "btnLoweSpec"), ("High", "btnHighSpec") })
			{
				Object.DestroyImmediate(((Component)Field(view, button)).gameObject);
				FieldOf(view.GetType(), button).SetValue(view, ((Component)Field(view, "specGroup")).transform.Find(name).gameObject.AddComponent<ButtonComponent>());
			}
		}
	}
}

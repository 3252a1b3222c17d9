// The host's parts of the other menu's prefabs: what the real prefabs hold that a blank placeholder
// lacks (the input modals' controllers, the option page's toggles and links, the title views' images,
// the notice and help lists' rows, a debug build's debug menu in the Main scene).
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
			// The friend search modal carries FriendSerchModalController (spelled so).
			PrefabParts["FriendSearchModal"] = new[] { typeof(FriendSerchModalController) };
			foreach (var (group, names, on, handler) in OptionToggles)
				PrefabChildren.Add((OptionPage, group, typeof(Toggle), names));
			// The notice list's row (NotificationItemDataView), the help lists' rows (HelpListView, FunctionTopicView) with the layout element they size, and the text an HTML body's paragraph copies (UIBuilder.gmoText).
			PrefabParts["NotificationItemView"] = new[] { typeof(NotificationItemDataView) };
			// The notice list's badges, one a tab (TabCategory below Max).
			PrefabArrays.Add(("Prefabs/Modal/Home/NotificationTopModal", "gmoBadgeArray", 6));
			PrefabParts["FunctionListView"] = new[] { typeof(HelpListView), typeof(LayoutElement) };
			PrefabParts["QuestionListView"] = new[] { typeof(HelpListView), typeof(LayoutElement) };
			PrefabParts["FunctionDetailListView"] = new[] { typeof(FunctionTopicView), typeof(LayoutElement) };
			PrefabParts["AnswerView"] = new[] { typeof(FunctionTopicView), typeof(LayoutElement) };
			PrefabParts["UIBuilder.gmoText"] = new[] { typeof(Text) };
			// The title views show two titles (DegreeView's images, the title page's colours).
			foreach (var prefab in new[] { "Prefabs/Panel/OTHER/UserProfilePanelController", "Prefabs/Panel/FRIEND/UserProfilePanelController", "Prefabs/Panel/OTHER/ChangeDegreePanelController", "Prefabs/Friend/Parts/FriendListDataView" })
				PrefabArrays.Add((prefab, "degreeView.imgDegrees", 2));
			PrefabArrays.Add(("Prefabs/Panel/OTHER/ChangeDegreePanelController", "imgDegrees", 2));
			// A debug build's Main scene holds the debug menu (Syrobex.DebugMenu), as the scene file does.
			UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) =>
			{
				if (scene.name == "Main" && Debug.isDebugBuild && UnityEngine.Object.FindObjectOfType<DebugMenu>() == null) new GameObject("DebugMenu", typeof(DebugMenu));
			};
			// The links are set once the run has given the page its toggles (the prefab is loaded once a process).
			EachFrame.Add(LinkOptionPage);
		}

		static Component linkedOptionPage;

		/// <summary>The option page's links, as the prefab holds them: each toggle of its groups and each slider calls its view's handler when it changes.</summary>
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
					toggle.onValueChanged.AddPersistentListener(view, handler);
				}
			}
			foreach (var (slider, handler) in OptionSliders)
			{
				var control = (Slider)Field(page, slider);
				control.onValueChanged.AddPersistentListener((Component)Field(page, slider.Substring(0, slider.IndexOf('.'))), handler);
			}
		}
	}
}

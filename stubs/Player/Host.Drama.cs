// The host's parts of the drama screens (DRAMA_TOP, _CHAPTER, _EPISODE, EVENT_DRAMA, EVENT_RAID_DRAMA,
// the ADV player, a side story's result): what their prefabs hold and the clip events that end their steps.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	public static partial class Host
	{
		/// <summary>The drama panels seen with their list shown (the hide clip's event is sent once "show" turns false).</summary>
		static readonly HashSet<DramaCommonPanelController> dramaListsShown = new HashSet<DramaCommonPanelController>();

		/// <summary>The story title cards seen shown ("isTitleView" true).</summary>
		static readonly HashSet<AdvTitleViewComponent> dramaTitlesShown = new HashSet<AdvTitleViewComponent>();

		/// <summary>The drama top's work views (the main works it shows, in order); a page of the still gallery, its eight still views (StillGalleryPanelController.onePageStillCount); the message window's two typewriters (normal and loud lines), each on the Text it writes; the ADV player's story title cards (AdvTitleView, AdvEventTitleView for an event's story) with the Animator they play; a side story's result panel (ApartmentResultPanel: its controller, the two places of its pair of figures) and its reward rows (SideStoryResultItem); the condition modal's parts hidden for a story with no live condition (its music, difficulty, stars and live button); the story menu's viewer, log parent and labels, the log row's voice icon's sprite atlas; the story's option modal's text speed toggles and sliders. Clip events: the drama panels' list hide clip, whose event AnimationEnd ends the panel's disappearing once the animator's "show" turns false after being true; the title card's close clip, whose event SecondAnimationEndCallbak hands the story on once "isTitleView" turns false after being true; the release mission modal's complete effect, whose event (through its anim listener) ends the effect once "play_effect" is set.</summary>
		[HostParts]
		static void DramaParts()
		{
			PrefabArrays.Add(("Prefabs/Panel/DRAMA/DramaTopPanelController", "workArray", 3));
			PrefabArrays.Add(("Prefabs/Other/Parts/StillListView", "stillList", 8));
			PrefabParts["AdvMessageDataView.typeWriterNormal"] = new[] { typeof(Text) };
			PrefabParts["AdvMessageDataView.typeWriterLoud"] = new[] { typeof(Text) };
			// The viewer's prefab is made once a process, maybe before these parts were told (by a test of the viewer alone): its message window's typewriters are given their Texts.
			foreach (var part in PrefabParts) Placeholder.Parts[part.Key] = part.Value;
			var messageView = Resources.Load<AdventureViewer>(DEFINE_PREFAB_ADV.PARTS.ADVENTURE_VIEWER).adventureUi.messageView;
			foreach (var writer in new[] { messageView.typeWriterNormal, messageView.typeWriterLoud })
				if (writer.GetComponent<Text>() == null) writer.gameObject.AddComponent<Text>();
			// The story menu's viewer is the viewer it sits in (AdventureViewer.advMenuButton), not a blank one of its own; its log's rows go under its message parent in the viewer's log view (shown in log mode); its buttons read as they are named. The viewer is loaded as its class (ADVManager loads it so, not as a GameObject).
			EachFrame.Add(() =>
			{
				var viewer = Resources.Load<AdventureViewer>(DEFINE_PREFAB_ADV.PARTS.ADVENTURE_VIEWER);
				var menu = viewer.advMenuButton;
				if (menu.adventureViewr == viewer) return;
				Object.DestroyImmediate(menu.adventureViewr.gameObject);
				menu.adventureViewr = viewer;
				menu.logMessageParent.SetParent(viewer.logViewr.transform, false);
				ModalButtons(menu, ("buttonMenu", "メニュー"), ("buttonAuto", "オート"), ("buttonSkip", "スキップ"), ("buttonFull", "フル"), ("buttonLog", "ログ"), ("buttonOption", "オプション"), ("buttonEnd", "終了"));
			});
			// The log row's voice icon: its image and its button take their sprites from a sprite atlas, an asset outside the row (resting, playing, disabled), each part showing its first; the icon names the three.
			EachFrame.Add(() =>
			{
				var icon = Resources.Load<GameObject>(DEFINE_PREFAB_ADV.PARTS.MESSAGE_BOX).GetComponent<AdvMessageDataView>().spVoiceIcon;
				if (icon.sprite_Off != null) return;
				var atlas = Placeholder.Prefab("VoiceIconAtlas", typeof(SpriteAtlas)).GetComponent<SpriteAtlas>();
				atlas.sprites = new[] { "voice_off", "voice_on", "voice_disabled" }.Select(name => (Sprite)Placeholder.Asset(name, typeof(Sprite))).ToArray();
				(icon.sprite_Off, icon.sprite_On, icon.sprite_Disabled) = (atlas.sprites[0].name, atlas.sprites[1].name, atlas.sprites[2].name);
				icon.spriteAtlasUV.spriteAtlas = atlas;
				icon.btnSprite.spriteAtlas = atlas;
			});
			// The story's option modal: its text speed toggles 1..5 (3 on, as the option page's) and its BGM and voice sliders, each change calling its handler through the prefab's link.
			PrefabChildren.Add((DEFINE_PREFAB_ADV.MODAL.ADV_OPTION_MODAL, "textGroup", typeof(Toggle), OptionToggles[0].names));
			EachFrame.Add(LinkAdvOption);
			PrefabParts["AdvTitleView"] = new[] { typeof(AdvTitleViewComponent), typeof(Animator) };
			PrefabParts["AdvEventTitleView"] = new[] { typeof(AdvEventTitleViewComponent), typeof(Animator) };
			PrefabParts["ApartmentResultPanel"] = new[] { typeof(ApartmentResultPanelController) };
			PrefabArrays.Add(("Prefabs/Apartment/Pages/ApartmentResultPanel", "pairCharaPosition", 2));
			PrefabParts["SideStoryResultItem"] = new[] { typeof(SideStoryResultItemView) };
			// A side story row's item button stands in its item icon root (hidden with it where the story has no item).
			Inside<SideStoryStoryListItemDataView>("Prefabs/Drama/Parts/SideStoryStoryListItemDataView", "objItemIconRoot", "itemButton");
			// An episode row's 未解放 in its locked icon (hidden with it on a released episode).
			Inside<DramaEpisodeView>("Prefabs/Drama/Parts/DramaEpisodeView", "lockedIcon", "txtLock");
			// The release mission's play button, labelled on the prefab (its class sets it up by a handler, which names none).
			PrefabButtons.Add(("Prefabs/Drama/Parts/DramaReleaseMissionView", "btnLivePlay", "ライブへ"));
			// The release mission modal's complete effect ends with its clip event, which its anim listener hands to the modal.
			ClipEndIn<DramaReleaseMissionModalController>("completeEffectAnimator", new[] { "AnimEndReleaseEffect" }, "play_effect");
			// The condition modal hides the music part and its live button for a story whose condition has no live.
			var condition = Resources.Load<GameObject>("Prefabs/Modal/Drama/DramaConditionModal").GetComponent<DramaConditionModalController>();
			FieldOf(typeof(DramaConditionModalController), "displayGmo").SetValue(condition, new[] { "txtMusic", "liveDifficult", "stageLvCounter", "btnToLive" }.Select(f => ((Component)Field(condition, f)).gameObject).ToArray());
			EachFrame.Add(() =>
			{
				foreach (var panel in Object.FindObjectsOfType<DramaCommonPanelController>())
				{
					var animator = (Animator)Field(panel, "listMoveAnimator");
					if (animator == null) continue;
					if (animator.GetBool("show")) dramaListsShown.Add(panel);
					else if (dramaListsShown.Remove(panel)) panel.AnimationEnd();
				}
				foreach (var title in Object.FindObjectsOfType<AdvTitleViewComponent>())
				{
					var animator = title.GetComponent<Animator>();
					if (animator == null) continue;
					if (animator.GetBool("isTitleView")) dramaTitlesShown.Add(title);
					else if (dramaTitlesShown.Remove(title)) title.SecondAnimationEndCallbak();
				}
			});
		}

		static Component linkedAdvOption;

		/// <summary>The story's option modal's links, as the prefab holds them (once a load of the prefab): each text speed toggle, labelled by its name, calls OnTextSpeedChange, its BGM and voice sliders OnBgmVolChanged and OnVoiceVolChanged.</summary>
		static void LinkAdvOption()
		{
			var modal = Resources.Load<GameObject>(DEFINE_PREFAB_ADV.MODAL.ADV_OPTION_MODAL).GetComponent<AdvOptionModalController>();
			if (modal == linkedAdvOption) return;
			linkedAdvOption = modal;
			var (_, _, on, handler) = OptionToggles[0];
			foreach (var toggle in ((Component)Field(modal, "textGroup")).GetComponentsInChildren<Toggle>(true))
			{
				FieldOf(typeof(Toggle), "m_IsOn").SetValue(toggle, toggle.name == on);
				Label(toggle, toggle.name);
				toggle.onValueChanged.AddPersistentListener(modal, handler);
			}
			foreach (var (slider, changed) in new[] { ("bgmVolSlider", "OnBgmVolChanged"), ("voiceVolSlider", "OnVoiceVolChanged") })
				((Slider)Field(modal, slider)).onValueChanged.AddPersistentListener(modal, changed);
		}
	}
}

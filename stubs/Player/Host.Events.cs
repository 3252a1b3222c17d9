// The host's part of the Unity player, the events': what their prefabs hold, and the clip events
// their animators call. A trigger starts a clip whose last event the host sends (the trigger is
// then taken, as the animator's transition takes it): the box event's and the live item event's tops show on showTopTrigger
// (AnimationShowTopCallBack unlocks the top's buttons); a sugoroku die lands after its shake
// (shakeType1Trigger..shakeType5Trigger: AnimationTargetDiceEnd) and the dice view's number shows
// on showNumberTrigger (AnimationEnd hands the throw to the board); the board's lap effects end on
// StartTrigger (AnimationStartEffectFinished: the header and the dice come back) and, the goal's
// tap screen tapped, on GoalEndTrigger (AnimationGoalEffectFinished: the board starts the next lap); a
// treasure cell's chest opens on TreasureOpenTrigger (AnimationTreasureOpenFinished: the item got shows); the sugoroku page's
// song info shows on MusicInfoShowTrigger and hides on MusicInfoHideTrigger (AnimationShowMusicInfoFinished,
// AnimationHideMusicInfoFinished: its button answers again). The piece's characters' animator
// controller goes to its Walk or Run state while the piece sets that motion, else Idle. A box gasha's drawn item's
// animator ends its open clip in GetItem.Opened (the page's help and lineup then answer).
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Player
{
	public static partial class Host
	{
		/// <summary>The live item event 3's top view (Event/3/LiveItemEvent3) is a LiveItemEventBase, its ranking button has an Image (greyed once the event ends); the event help's page (Prefabs/Event/Parts/EventTutrialDataView, spelled so) carries an EventTutorialDataView, and the help's CenterOnChild sits on its pages' scroll content, which scrolls sideways (its pages side by side, paged left and right; centring the last page lets it close), its pager's marker is a PagerMarker; each event's guide figure (Event/<id>/Naviusa<id>, loaded by the event gasha and the sugoroku exchange) and the reward page's (Prefabs/Event/Parts/RewardNaviusa) carry the guide's view; the sugoroku live result's points modal (Prefabs/Modal/Event/EventCollectResultGetModal) its controller, EventCollectGetModalController; the sugoroku page's difficulty buttons (one a difficulty, EASY to C_EXPERT, as the song select's); the board's song info's group tags, as the live page's song views'; the exchange's two category buttons; the sugoroku dice view's number sprites (one for each total, DiceViewController.ShowValue indexes them) and its die (objDice, a DiceController); the board's laps-left text (dramaRemnantText) in its own holder, which the board hides once every story is released; the board's dice and item buttons in its dice holder (gmoDice), which the board hides while the piece moves and at a goal; the exchange rows' filter (gmoFilter) over their button, taking a filtered row's touches; the clips above.</summary>
		[HostParts]
		static void EventsParts(Server.ApiServer server)
		{
			foreach (var row in server.MasterRows("m_event")) PrefabParts["Naviusa" + row["event_id"].GetInt32()] = new[] { typeof(NaviusaView) };
			// The sugoroku's exchange modal's buttons, labelled on the prefab (the class names them m_text Apartment 0, ""), and its count's step buttons.
			foreach (var (field, label) in new[] { ("decideButton", "交換する"), ("cancelButton", "キャンセル"), ("maxButton.button", "＋"), ("minButton.button", "－") }) PrefabButtons.Add(("Prefabs/Modal/Event/ExchangeModal", field, label));
			PrefabParts["LiveItemEvent3"] = new[] { typeof(LiveItemEventBase) };
			PrefabParts["EventTutrialDataView"] = new[] { typeof(EventTutorialDataView) };
			PrefabSharedParts.Add(("Prefabs/Modal/Event/EventTutorialModal", "centerOnChild", "dataView._scrollRect.m_Content"));
			PrefabValues.Add(("Prefabs/Modal/Event/EventTutorialModal", "dataView._scrollRect.m_Vertical", false));
			PrefabParts["Pager.origin"] = new[] { typeof(PagerMarker) };
			PrefabParts["LiveItemEventBase.btnRanking"] = new[] { typeof(UnityEngine.UI.Image) };
			PrefabParts["RewardNaviusa"] = new[] { typeof(NaviusaView) };
			PrefabParts["EventCollectResultGetModal"] = new[] { typeof(EventCollectGetModalController) };
			PrefabArrays.Add(("Prefabs/Event/Sugoroku/DiceView", "texNumberList", 6));
			PrefabParts["DiceViewController.objDice"] = new[] { typeof(DiceController) };
			PrefabArrays.Add(("Prefabs/Page/SugorokuPageController", "liveGroupDisplayer.difficultButtonList", 6));
			PrefabArrays.Add(("Prefabs/Panel/SUGOROKU/SugorokuPanelController", "musicInfoView.tagSpList", 3));
			PrefabArrays.Add(("Prefabs/Panel/SUGOROKU/ExchangesPanelController", "categoryButtonArray", 2));
			// An exchange row's filter (shown on a row short of points or trades) lies over its button: shown, it takes the row's touches.
			GreyCover<ExchangeListDataView>("Prefabs/Event/Sugoroku/ExchangeListDataView", "gmoFilter");
			PrefabArrayValues.Add(("Prefabs/Page/SugorokuPageController", "liveGroupDisplayer.difficultButtonList", "difficulty", new object[] { AppDefine.LIVE_DIFFICULTY.EASY, AppDefine.LIVE_DIFFICULTY.NORMAL, AppDefine.LIVE_DIFFICULTY.HARD, AppDefine.LIVE_DIFFICULTY.EXPERT, AppDefine.LIVE_DIFFICULTY.C_HARD, AppDefine.LIVE_DIFFICULTY.C_EXPERT }));
			ClipEnd<BoxGashaEventBase>("AnimationShowTopCallBack", "showTopTrigger");
			ClipEnd<LiveItemEventBase>("AnimationShowTopCallBack", "showTopTrigger");
			ClipEnd<DiceController>("AnimationTargetDiceEnd", "shakeType1Trigger", "shakeType2Trigger", "shakeType3Trigger", "shakeType4Trigger", "shakeType5Trigger");
			ClipEnd<DiceViewController>("AnimationEnd", "showNumberTrigger");
			ClipEnd<SugorokuPanelEffectController>("AnimationStartEffectFinished", "StartTrigger");
			ClipEnd<SugorokuPanelEffectController>("AnimationGoalEffectFinished", "GoalEndTrigger");
			ClipEnd<SugorokuMassView>("AnimationTreasureOpenFinished", "TreasureOpenTrigger");
			ClipEndIn<SugorokuPageController>("livePageAnimator", new[] { "AnimationShowMusicInfoFinished" }, "MusicInfoShowTrigger");
			ClipEndIn<SugorokuPageController>("livePageAnimator", new[] { "AnimationHideMusicInfoFinished" }, "MusicInfoHideTrigger");
			PlayToEnd<EventGashaGetItemDataView>("GetItem.Opened");
			InOwnHolder<SugorokuPanelController>("Prefabs/Panel/SUGOROKU/SugorokuPanelController", "dramaRemnantText");
			Inside<SugorokuPanelController>("Prefabs/Panel/SUGOROKU/SugorokuPanelController", "gmoDice", "diceButton", "itemButton");
			// The board's song select (its live button and the song's info, each in a holder of its own) and the sugoroku page's own (its live and song info buttons, on the board and on its exchange and stories pages alike) are shown by the sugoroku page's animator while its displayState is not ONLY_BACKGROUND (the dice's, the exchange's, the stories' state: its clips hide the song select).
			var songSelect = new[] { "liveButton", "musicInfoView" };
			var pageSongSelect = new[] { "liveButton", "musicInfoButton" };
			foreach (var part in songSelect) InOwnHolder<SugorokuPanelController>("Prefabs/Panel/SUGOROKU/SugorokuPanelController", part);
			foreach (var part in pageSongSelect) InOwnHolder<SugorokuPageController>("Prefabs/Page/SugorokuPageController", part);
			EachFrame.Add(() =>
			{
				if (Object.FindObjectOfType<SugorokuPageController>() is SugorokuPageController page && Field(page, "livePageAnimator") is Animator animator)
				{
					var shown = Object.FindObjectOfType<SugorokuPanelController>();
					bool select = animator.GetInteger("displayState") != (int)LivePageController.ANIM_PARAM.ONLY_BACKGROUND;
					foreach (var part in pageSongSelect.Select(p => Field(page, p)).Concat(shown == null ? new object[0] : songSelect.Select(p => Field(shown, p))))
					{
						var holder = ((Component)part).transform.parent.gameObject;
						if (holder.activeSelf != select) holder.SetActive(select);
					}
				}
			});
			var characters = FieldOf(typeof(SugorokuPieceView), "sdCharaList");
			EachFrame.Add(() =>
			{
				foreach (var piece in Object.FindObjectsOfType<SugorokuPieceView>())
				foreach (var chara in (System.Collections.Generic.List<SDCharaView>)characters.GetValue(piece))
				{
					string state = chara.animator.GetBool("walk") ? "Walk" : chara.animator.GetBool("run") ? "Run" : "Idle";
					if (!chara.animator.GetCurrentAnimatorStateInfo(0).IsName(state)) chara.animator.Play(state);
				}
			});
		}

		/// <summary>Each frame, a view of type T whose animator (its field "animator") has one of the triggers set has it taken and hears the clip's event.</summary>
		static void ClipEnd<T>(string clipEvent, params string[] triggers) where T : Component
		{
			ClipEnd<T>(new[] { clipEvent }, triggers);
		}

		/// <summary>As above, for a clip with several events: the view hears each in order.</summary>
		static void ClipEnd<T>(string[] clipEvents, params string[] triggers) where T : Component
		{
			ClipEndIn<T>("animator", clipEvents, triggers);
		}

		/// <summary>As above, for the animator in the view's field of that name.</summary>
		static void ClipEndIn<T>(string animatorField, string[] clipEvents, params string[] triggers) where T : Component
		{
			ClipEndIn<T>(animatorField, clipEvents.Select(e => (e, 0)).ToArray(), triggers);
		}

		/// <summary>As above, for a clip whose events lie frames apart: each event at its frame after the trigger is taken.</summary>
		static void ClipEndIn<T>(string animatorField, (string clipEvent, int frame)[] clipEvents, params string[] triggers) where T : Component
		{
			var methods = clipEvents.Select(e => (method: typeof(T).GetMethod(e.clipEvent, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic), e.frame)).ToArray();
			int last = clipEvents.Max(e => e.frame);
			var field = FieldOf(typeof(T), animatorField);
			var playing = new System.Collections.Generic.Dictionary<T, int>();
			EachFrame.Add(() =>
			{
				foreach (var view in Object.FindObjectsOfType<T>())
				{
					var animator = (Animator)field.GetValue(view);
					string trigger = animator == null ? null : triggers.FirstOrDefault(animator.GetBool);
					if (trigger != null)
					{
						animator.SetBool(trigger, false);
						playing[view] = 0;
					}
					if (!playing.TryGetValue(view, out int frame)) continue;
					foreach (var (method, at) in methods) if (at == frame) method.Invoke(view, null);
					if (frame == last) playing.Remove(view); else playing[view] = frame + 1;
				}
			});
		}
	}
}

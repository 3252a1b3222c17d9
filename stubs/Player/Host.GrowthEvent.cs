// The host's parts of the growth event (event 6 of the master data, type 3): what its prefabs hold.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Player
{
	public static partial class Host
	{
		/// <summary>The growth event 6's top view (Event/6/GrowthEvent6) is an EventGrowthTopView, its stages a view each (EventGrowthStageView), the start (stage 0) and the event's three stages, each numbered as the view's place, the three a mission icon for each of their missions; the top stays active when a page opens over it (its isAutoInActive off: its panel hides it, and shows it before the top's answer on coming back makes its SD figures, which must wake); the event card's modal (EventGrowthGetCardModal) hears its open clip's events: the card's SD figure made, then shown, its voice, and the end of the show (its decide button works from then); a stage's missions modal (EventStageMissionModal) and the event live's result view (EventLiveResultGrowthView) a row for each of the stage's three missions; the result view's start clip ends with AnimCheckMissionStart (the missions cleared by the play are stamped, their rewards shown); the top's character change clip (nextTrigger) ends in its wait state (AnimationChangeFinished, AnimationWaitState: the change button takes the next tap).</summary>
		[HostParts]
		static void GrowthEventParts()
		{
			PrefabParts["GrowthEvent6"] = new[] { typeof(EventGrowthTopView) };
			PrefabArrays.Add(("Event/6/GrowthEvent6", "stageArray", 4));
			PrefabArrayValues.Add(("Event/6/GrowthEvent6", "stageArray", "stageNo", new object[] { 0, 1, 2, 3 }));
			PrefabValues.Add(("Event/6/GrowthEvent6", "<isAutoInActive>k__BackingField", false));
			// The event's three stages' views hold a mission icon for each of their stage's three missions (once the Main scene loads: the run has filled stageArray); the drama stays grey until they are cleared.
			UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) =>
			{
				if (scene.name != "Main") return;
				foreach (var stage in ((EventGrowthStageView[])Field(Resources.Load<GameObject>("Event/6/GrowthEvent6").GetComponent<PrefabBehaviour>(), "stageArray")).Skip(1)) FillArray(stage, "missionArray", 3);
			};
			PrefabArrays.Add((EventStageMissionModalController.PREFAB_PATH, "missionViewArray", 3));
			PrefabArrays.Add(("Prefabs/Event/Pages/EventLiveResultGrowthView", "missionViewArray", 3));
			ClipEnd<EventLiveResultGrowthView>("AnimCheckMissionStart", "startTrigger");
			ClipEnd<EventTopCharaChangeController>(new[] { "AnimationChangeFinished", "AnimationWaitState" }, "nextTrigger");
			var created = new HashSet<EventGrowthGetCardModal>();
			var shown = new HashSet<EventGrowthGetCardModal>();
			var sd = FieldOf(typeof(EventGrowthGetCardModal), "sdCharaView");
			EachFrame.Add(() =>
			{
				foreach (var modal in Object.FindObjectsOfType<EventGrowthGetCardModal>())
				{
					if (modal.animatorModal == null || modal.animatorModal.GetInteger("ModalFlg") != 1) continue;
					if (created.Add(modal)) CallGrowthClipEvent(modal, "AnimationCreateSD");
					else if (sd.GetValue(modal) != null && shown.Add(modal))
						foreach (string clipEvent in new[] { "AnimationCharaBgStart", "AnimationShowSD", "AnimationPlayVoice", "AnimationSetFinishState" }) CallGrowthClipEvent(modal, clipEvent);
				}
			});
		}

		static void CallGrowthClipEvent(object target, string method)
		{
			target.GetType().GetMethod(method, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).Invoke(target, null);
		}
	}
}

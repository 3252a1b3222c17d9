// The host's part of the Unity player, the live item event's (event type 1): what its prefabs hold.
// The event live's boost modal (Prefabs/Modal/Live/LiveEventItemBoostModal) holds a toggle group of a
// toggle for each boost (x1 to x3, labelled ×1 to ×3; SetEventItemData turns on the toggle of the boost kept), each toggle
// the boost's button (a tap turns its boost on and the others off, and shows the macarons it takes).
// The event live's result view (Prefabs/Event/Pages/EventLiveResultLiveItemView) holds a stand and a
// spotlight for each of the unit's six seats; its start clip (startTrigger) ends with StartCountUp,
// which counts the points got up and lets the screen's taps through. The reward page's receive-all
// button has an Image (greyed while nothing is to be received); its rows
// (Prefabs/Event/Parts/EventPtRewardListDataView) carry an EventPtRewardDataView, and the modal
// showing a reward got (Prefabs/Modal/Event/EventRewardGetModal) its controller. The ranking's rows
// (Prefabs/Event/Parts/EventRankingListDataView) carry an EventRankingDataView, and its previous and
// next page buttons have an Image (greyed where there is no page). The modal showing the macarons a
// normal live collected (Prefabs/Modal/Event/EventItemResultGetModal) carries its controller,
// EventItemGetModalController.
namespace Player
{
	public static partial class Host
	{
		/// <summary>The live item event's parts: the event live's boost modal's toggle group, its toggles and their boost buttons; the event live's result view's seats and its start clip; the reward page's receive-all button's Image, its rows' view and the reward got's modal; the ranking's rows' view and its page buttons' Images; the macarons got's modal.</summary>
		[HostParts]
		static void LiveItemEventParts()
		{
			// The boost's buttons, labelled on the prefab (the class names them m_text Apartment 0, "").
			PrefabButtons.AddRange(new[] { (DEFINE_PREFAB.MODAL.LIVE.EVENT_ITEM_BOST_MODAL, "decideButton", "決定"), (DEFINE_PREFAB.MODAL.LIVE.EVENT_ITEM_BOST_MODAL, "cancelButton", "キャンセル") });
			PrefabParts["LiveEventItemBoostModal"] = new[] { typeof(UnityEngine.UI.ToggleGroup) };
			PrefabArrays.Add(("Prefabs/Modal/Live/LiveEventItemBoostModal", "toggleArray", 3));
			PrefabSharedParts.Add(("Prefabs/Modal/Live/LiveEventItemBoostModal", "btnBoosts", "toggleArray"));
			// Each boost's toggle reads its count, as the code writes a count ("×" and the number).
			EachFrame.Add(() =>
			{
				var toggles = (UnityEngine.UI.Toggle[])Field(UnityEngine.Resources.Load<UnityEngine.GameObject>("Prefabs/Modal/Live/LiveEventItemBoostModal").GetComponent<PrefabBehaviour>(), "toggleArray");
				for (int i = 0; i < (toggles?.Length ?? 0); i++) Label(toggles[i], "×" + (i + 1));
			});
			PrefabArrays.Add(("Prefabs/Event/Pages/EventLiveResultLiveItemView", "tranSDCharaParentList", 6));
			PrefabArrays.Add(("Prefabs/Event/Pages/EventLiveResultLiveItemView", "spotlightList", 6));
			ClipEnd<EventLiveResultLiveItemView>("StartCountUp", "startTrigger");
			PrefabParts["EventRewardPanelController.btnAllRewardGet"] = new[] { typeof(UnityEngine.UI.Image) };
			PrefabParts["EventPtRewardListDataView"] = new[] { typeof(EventPtRewardDataView) };
			PrefabParts["EventRewardGetModal"] = new[] { typeof(EventRewardGetModalController) };
			PrefabParts["EventRankingListDataView"] = new[] { typeof(EventRankingDataView) };
			PrefabParts["EventItemResultGetModal"] = new[] { typeof(EventItemGetModalController) };
			PrefabParts["EventRankingPanelController.btnNextRank"] = new[] { typeof(UnityEngine.UI.Image) };
			PrefabParts["EventRankingPanelController.btnPrevRank"] = new[] { typeof(UnityEngine.UI.Image) };
		}
	}
}

// The host's part of the Unity player, the event exchange (EVENT_EXCHANGE, of the live item event 3 and the raid 5; each
// event of the master data alike, <id> its id): what its prefabs (the event's asset bundles) hold and the clip its effect
// plays. The page (Event/<id>/LiveItemEventExchanges<id>) carries the exchange's LiveItemEventExchangesDataView; its rows
// (Event/<id>/LiveItemEventExchangeList<id>) a LiveItemEventExchangeListDataView with two price views (an
// exchange's costs) and its opening date in its grey-out; the confirmation (Event/<id>/LiveItemEventExchangeConfirmModal<id>,
// whose row, its view, is as a list's row) and the result (Event/<id>/LiveItemEventExchangeResultModal<id>) their
// modals' controllers; the effect
// (Event/<id>/LiveItemEventExchangeEffect<id>) its LiveItemEventExchangeEffectView, whose clip, started
// by a tap (Start) or skipped (Skip), ends in its End state (the page then shows the result).
using System.Linq;
using UnityEngine;

namespace Player
{
	public static partial class Host
	{
		/// <summary>The live item event's exchange's parts: its page's, rows', modals' and effect's views, the rows' price views and opening dates (the confirmation's row's alike), the effect's clip.</summary>
		[HostParts]
		static void LiveItemExchangeParts(Server.ApiServer server)
		{
			foreach (int id in server.MasterRows("m_event").Select(r => r["event_id"].GetInt32()))
			{
				PrefabParts["LiveItemEventExchanges" + id] = new[] { typeof(LiveItemEventExchangesDataView) };
				PrefabParts["LiveItemEventExchangeList" + id] = new[] { typeof(LiveItemEventExchangeListDataView) };
				PrefabParts["LiveItemEventExchangeConfirmModal" + id] = new[] { typeof(LiveItemEventExchangeConfirmModalController) };
				PrefabParts["LiveItemEventExchangeResultModal" + id] = new[] { typeof(LiveItemEventExchangeResultModalController) };
				PrefabParts["LiveItemEventExchangeEffect" + id] = new[] { typeof(LiveItemEventExchangeEffectView) };
				PrefabArrays.Add(($"Event/{id}/LiveItemEventExchangeList{id}", "price", 2));
				PrefabArrays.Add(($"Event/{id}/LiveItemEventExchangeConfirmModal{id}", "view.price", 2));
				// A row's opening date in its grey-out (shown with it before the exchange opens), the confirmation's row's alike.
				Inside<LiveItemEventExchangeListDataView>($"Event/{id}/LiveItemEventExchangeList{id}", "grayOutObj", "txtReleaseTime");
				Inside<LiveItemEventExchangeConfirmModalController>($"Event/{id}/LiveItemEventExchangeConfirmModal{id}", "view.grayOutObj", "view.txtReleaseTime");
			}
			PlayToEnd<LiveItemEventExchangeEffectView>("End", animator => animator.GetBool("Start") || animator.GetBool("Skip"));
		}

		/// <summary>Each frame, a shown view of type T whose animator (its field "mAnimator") has started its clip (started; null: from the start) is put in the clip's end state.</summary>
		static void PlayToEnd<T>(string endState, System.Func<Animator, bool> started = null) where T : Component
		{
			var clip = FieldOf(typeof(T), "mAnimator");
			EachFrame.Add(() =>
			{
				foreach (var view in Object.FindObjectsOfType<T>())
				{
					var animator = (Animator)clip.GetValue(view);
					if (animator != null && (started == null || started(animator)) && !animator.GetCurrentAnimatorStateInfo(0).IsName(endState)) animator.Play(endState);
				}
			});
		}
	}
}

// The host's parts of the other menu's prefabs: what the real prefabs hold that a blank placeholder
// lacks (the wide text input modal's controller, ...), and the host's frames after the start for a
// caller that goes on playing (a test): each frame the clip events the host sends during its run.
using System;
using System.Collections.Generic;
using System.Linq;
using Syrobex;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	public static partial class Host
	{
		[HostParts]
		static void OtherParts()
		{
			// The comment's input modal carries the text input modal's controller (a prefab named otherwise than its class).
			PrefabParts["TextInputWideModal"] = new[] { typeof(TextInputModalController) };
		}

		static readonly HashSet<ModalController> closedAfterStart = new HashSet<ModalController>();

		/// <summary>Runs frames as Run does after the start (a modal's close-clip event, EachFrame) until the condition holds; false when maxFrames ran out first.</summary>
		public static bool RunUntil(Func<bool> condition, int maxFrames)
		{
			for (int i = 0; i < maxFrames && !PlayerLoop.QuitRequested; i++)
			{
				if (condition()) return true;
				PlayerLoop.RunFrame();
				foreach (var modal in AppMgrs.modal?.currentModalCtrl.ToArray() ?? new ModalController[0])
				{
					if (modal.animatorModal != null && modal.animatorModal.GetInteger("ModalFlg") == 2 && closedAfterStart.Add(modal)) modal.AnimExitCloseState();
				}
				foreach (var each in EachFrame) each();
			}
			return condition();
		}
	}
}

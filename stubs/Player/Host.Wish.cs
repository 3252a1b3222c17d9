// The host's part for the apartment's wishes: the residents' animator controller (the
// ResidentSetting's, which the apartment's SD figures run). A resident's motion (MotionSetting, no
// clips of its own: SDCharaMotion sets the bool "event") plays the controller's Loop state while
// "event" is set and goes back to Idle once it is cleared; the wish's effects wait on those states
// (Resident.WaitMotion "Loop", WaitMotionFinish "Idle").
using System.Collections.Generic;
using UnityEngine;

namespace Player
{
	public static partial class Host
	{
		[HostParts]
		static void WishParts()
		{
			// The wish's buttons, labelled on the prefab (the class names them m_text Apartment 0, ""): grant, decline, grant for jewels.
			PrefabButtons.AddRange(new[] { ("Prefabs/Modal/Apartment/WishModal", "decideButton", "あげる"), ("Prefabs/Modal/Apartment/WishModal", "cancelButton", "あげない"), ("Prefabs/Modal/Apartment/WishModal", "paymentButton", "ジュエルであげる") });
			EachFrame.Add(() =>
			{
				var manager = ContentsBehaviour<ApartmentManager>.Instance;
				if (manager == null) return;
				foreach (var resident in ((Dictionary<int, Resident>)Field(manager, "dicResident")).Values)
				{
					var animator = resident?.sdChara?.animator;
					if (animator == null) continue;
					string state = animator.GetBool("event") ? "Loop" : "Idle";
					if (!animator.GetCurrentAnimatorStateInfo(0).IsName(state)) animator.Play(state);
				}
			});
		}
	}
}

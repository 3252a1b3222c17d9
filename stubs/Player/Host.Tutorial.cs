// The host's part of the Unity player, the tutorial's: what its prefabs hold, and the terms modal a
// first start shows after the title (a player reads it for a second and taps agree, its decide
// button).
using UnityEngine;

namespace Player
{
	public static partial class Host
	{
		/// <summary>The tutorial guide's prefab carries its messenger (TutorialManager.ShowNavigation loads it as a NaviMessenger); the tutorial's tuning data (TutorialCaribrationData, a PlayCalibration) its default stage conf (Resources/OtoItems/Bpms/stageconf_tuning: the TUNING stage, one lane, one player char_tuning); the tuning's end dialog (OtoItems/Modal/ModalTuningContinueConfilm, its OtoPauseMenu in Host.Stage) ended (give up) the runner's controller goes Playing -> Paused -> Fading Out; the apartment assignment's help (Prefabs/Tutorial/ApartmentAssignHelp) is a PrefabBehaviour with its Animator (the page sets its isTap while a character is pressed); the screen's tap mark (Prefabs/Tap/TapView, that ScreenTouchManager shows where a finger goes down) is a ScreenTouchComponent; the live's unit select's centring (CenterOnChild) sits on its unit list's scroll content, where the list puts the unit views (the tutorial's play takes the centred unit from it); the profile's name holds its edit button (the name input's marker copies it and takes its button); the message modal's decide button is tapped as the terms' agree; the home's page button to the achievements (pageButtonArray, a PageButtonParam with its button), which the tutorial's last words mark; the gasha result's next clip (nextTrigger: the next card, or all after a skip) ends with its event AnimationCheckNextStatus, which shows the cards got and ends the result (the tutorial goes on from there).</summary>
		[HostParts]
		static void TutorialParts()
		{
			PrefabParts["Naviusa"] = new[] { typeof(NaviMessenger) };
			// The tutorial's end modal (Prefabs/Modal/Tutorial/TutorialCompleteModal: a message and two buttons, button_type 3) carries the message modal's controller.
			PrefabParts["TutorialCompleteModal"] = new[] { typeof(ButtonStandardModalController) };
			PrefabParts["ApartmentAssignHelp"] = new[] { typeof(PrefabBehaviour), typeof(Animator) };
			PrefabParts["TapView"] = new[] { typeof(ScreenTouchComponent) };
			PrefabSharedParts.Add(("Prefabs/Panel/LIVE/LiveUnitSelectPanelController", "centerOnChild", "dataViewList._scrollRect.m_Content"));
			PrefabParts["UserProfilePanelController.gmoUserName"] = new[] { typeof(ButtonComponent) };
			Taps[typeof(ButtonStandardModalController)] = "decideButton";
			// The home's page buttons: the achievements' (the tutorial's last words point at it).
			PrefabArrays.Add(("Prefabs/Panel/HOME/HomeTopPanelController", "pageButtonArray", 2));
			PrefabArrayValues.Add(("Prefabs/Panel/HOME/HomeTopPanelController", "pageButtonArray", "pageName", new object[] { "ACHIEVEMENTS", "HOME_PRESENT" })); // and the present box's
			PrefabParts["pageButtonArray0"] = PrefabParts["pageButtonArray1"] = new[] { typeof(PageButtonParam), typeof(ButtonComponent) };
			// The tuning's data (Prefabs/Live/Parts/TutorialCaribrationData, loaded as its PlayCalibration) holds the tuning stage's conf, given once the host's parts are known (the conf loads the stage's prefabs).
			EachFrame.Add(() =>
			{
				var calibration = Resources.Load<PlayCalibration>("Prefabs/Live/Parts/TutorialCaribrationData");
				if (calibration.stageConfDefault == null) calibration.stageConfDefault = Resources.Load<OtoStageConf>(MusicInterfaceUtil.bpmFilePath + MusicInterfaceUtil.tuningConfPath);
			});
			// The rhythm game's runner controller's way out through a pause (the tuning's end dialog ended): Playing to Paused once PauseClicked, Paused to Fading Out once GiveUpClicked (as Host.Stage plays its other transitions).
			EachFrame.Add(() =>
			{
				var runner = OtoGameRunner.Instance;
				if (runner == null) return;
				var animator = runner.GetComponent<Animator>();
				int state = animator.GetCurrentAnimatorStateInfo(0).fullPathHash;
				if (state == runner.StatePlaying && animator.GetBool("PauseClicked")) animator.Play("Base.Paused");
				else if (state == runner.StatePaused && animator.GetBool("GiveUpClicked")) animator.Play("Base.Fading Out");
			});
			// The page help (Prefabs/Modal/Tutorial/SubTutorialModal): its pages' root (trRoot) is the content of a sideways scroll view (a UniScrollRect) and holds the centring (centerDataView), its close (objCloseButton) is its cancel button (hidden until the last page where the help asks it), and its layout group lays the pages out side by side, a screen's width apart (the engine stand-in computes no layout).
			EachFrame.Add(() =>
			{
				var help = Resources.Load<GameObject>("Prefabs/Modal/Tutorial/SubTutorialModal").GetComponent<SubTutorialModalController>();
				var root = (RectTransform)Field(help, "trRoot");
				if (root.parent.GetComponent<UniScrollRect>() == null)
				{
					InSidewaysScroll(root, "PageScrollView");
					FieldOf(typeof(SubTutorialModalController), "centerDataView").SetValue(help, root.gameObject.AddComponent<CenterOnChild>());
					FieldOf(typeof(SubTutorialModalController), "objCloseButton").SetValue(help, ((Component)Field(help, "cancelButton")).gameObject);
				}
				foreach (var shown in Object.FindObjectsOfType<SubTutorialModalController>())
				{
					int page = 0;
					foreach (Transform view in (Transform)Field(shown, "trRoot")) view.localPosition = new Vector3(page++ * Screen.width, 0f, 0f);
				}
			});
			var next = typeof(GashaResultPanelController).GetMethod("AnimationCheckNextStatus", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
			EachFrame.Add(() =>
			{
				foreach (var result in Object.FindObjectsOfType<GashaResultPanelController>())
				{
					var animator = (Animator)Field(result, "myAnimator");
					if (animator == null || !animator.GetBool("nextTrigger")) continue;
					animator.SetBool("nextTrigger", false);
					next.Invoke(result, null);
				}
			});
		}
	}
}

// The host's part of the Unity player for the rhythm game (the OtoGame scene, Scenes.BuildOtoGame):
// the prefabs that the stage conf asset (Resources/OtoItems/Bpms/stageconf_exec_type4) names carry
// their components, and each frame what the runner's assets do: the screen cover's clips end with
// their animation events (DidFadeIn, DidFadeOut) and the runner's Animator controller takes its
// transitions (Initial -> Fading In -> Playing -> Fading Out -> Fin; out of a pause, Paused ->
// Resuming -> Playing).
using UnityEngine;

namespace Player
{
	public static partial class Host
	{
		/// <summary>The rhythm game's prefabs: the note markers (tap, long, jump), the judgement banners, the result displays (OtoGameRunner instantiates OtoItems/Objects/dispResultGrade and dispResultChain), the stage conf's UI set and stage set; the SD characters' shadow on the stage (SDCharaView.SetShadow makes the prop item Prefabs/PropItem/Shadow (OtoGame)); the pause menu and its give-up's confirmation (OtoItems/Modal/ModalPause, ModalGiveUpConfilm: OtoGameRunner takes each as its OtoPauseMenu; their song views hold the group tags' sprites; their buttons labelled: the menu's resume, give-up and tap sound, the confirmation's return and give-up); the tutorial's tuning's end dialog (ModalTuningContinueConfilm, its OtoPauseMenu) its go-on and end.</summary>
		[HostParts]
		static void StageParts()
		{
			PrefabParts["NormalMarker"] = new[] { typeof(OtoPinpointNoteMarker) };
			PrefabParts["LongMarker"] = new[] { typeof(OtoLongMarker) };
			PrefabParts["JumpMarker"] = new[] { typeof(OtoJumpingMarker) };
			foreach (string banner in new[] { "BannerMiss", "BannerBad", "BannerGood", "BannerGreat" }) PrefabParts[banner] = new[] { typeof(OtoBannerDeleater) };
			PrefabParts["dispResultGrade"] = new[] { typeof(OtoDispResultGrade) };
			PrefabParts["dispResultChain"] = new[] { typeof(OtoDispResultChain) };
			PrefabParts["Type4_UI Set Full_VCJ"] = new[] { typeof(OtoStageUI) };
			PrefabParts["Type4_Stage Set Empty"] = new[] { typeof(OtoStageSet) };
			PrefabParts["Shadow (OtoGame)"] = new[] { typeof(PropItemView) };
			PrefabParts["ModalPause"] = new[] { typeof(OtoPauseMenu) };
			PrefabParts["ModalGiveUpConfilm"] = new[] { typeof(OtoPauseMenu) };
			foreach (string modal in new[] { "ModalPause", "ModalGiveUpConfilm" }) PrefabArrays.Add(("OtoItems/Modal/" + modal, "liveDataView.musicDataView.tagSpList", 3));
			foreach (var part in PrefabParts) Placeholder.Parts[part.Key] = part.Value;
			ModalButtons("OtoItems/Modal/ModalPause", ("decideButton", "再開"), ("cancelButton", "リタイア"), ("playTapButton", "TAP音再生"));
			ModalButtons("OtoItems/Modal/ModalGiveUpConfilm", ("decideButton", "ライブに戻る"), ("cancelButton", "リタイア"), ("playTapButton", "TAP音再生"));
			PrefabParts["ModalTuningContinueConfilm"] = Placeholder.Parts["ModalTuningContinueConfilm"] = new[] { typeof(OtoPauseMenu) };
			ModalButtons("OtoItems/Modal/ModalTuningContinueConfilm", ("decideButton", "続ける"), ("cancelButton", "終了"), ("playTapButton", "TAP音再生"));
			foreach (string modal in new[] { "ModalPause", "ModalGiveUpConfilm", "ModalTuningContinueConfilm" }) PauseSliders("OtoItems/Modal/" + modal);
			EachFrame.Add(RunnerClips);
		}

		/// <summary>A pause menu's sliders (OtoPauseMenu, RungameModalPauseMenu): its volumes 0..100 (it shows their whole number and keeps value / maxValue), each linked to its handler (LinkLiveOptions), and its timing slider's.</summary>
		static void PauseSliders(string prefab)
		{
			PauseMenus.Add(prefab);
			foreach (string volume in new[] { "musicVolumeSlider", "tapVolumeSlider", "voiceVolumeSlider" }) PrefabValues.Add((prefab, volume + ".m_MaxValue", 100f));
			TimingSliderRange(prefab, "timingSlider");
		}

		static readonly System.Collections.Generic.List<string> PauseMenus = new System.Collections.Generic.List<string>();

		/// <summary>The pause menus' volume sliders and the handler each one's change calls through the prefab's link.</summary>
		static readonly (string slider, string handler)[] PauseMenuSliders = { ("musicVolumeSlider", "ChangeMusicVolume"), ("tapVolumeSlider", "ChangeSeVolume"), ("voiceVolumeSlider", "ChangeVoiceVolume") };

		/// <summary>A timing slider's (OtoTimingSlider) range: the signed seconds the game keeps and shows, -0.5..0.5 (OtoGame clamps the tuning's measure to it).</summary>
		static void TimingSliderRange(string prefab, string timingSlider)
		{
			PrefabValues.Add((prefab, timingSlider + ".slider.m_MinValue", -0.5f));
			PrefabValues.Add((prefab, timingSlider + ".slider.m_MaxValue", 0.5f));
		}

		/// <summary>
		/// What the engine's assets do for the rhythm game's runner in a frame: the screen cover's clips call DidFadeIn /
		/// DidFadeOut at their end (animation events), and the runner's Animator controller takes its transitions: Initial
		/// to Fading In once Initialized, Fading In to Playing when the screen is uncovered, Playing to Fading Out once
		/// GameFinished, Fading Out to Fin when the screen is covered; Paused to Resuming once OkClicked (the pause menu's
		/// resume), Resuming to Playing once CountdownEnded (Playing to Paused and Paused to Fading Out: Host.Tutorial). The stand-in Animator changes state only through
		/// Play, so the host plays the state the controller goes to.
		/// </summary>
		static void RunnerClips()
		{
			var runner = OtoGameRunner.Instance;
			if (runner == null || runner._screenCover == null) return;
			var cover = runner._screenCover;
			if (!cover.GetComponent<Animation>().isPlaying)
			{
				if (cover.State == OtoScreenCover.STATE.FADING_IN) cover.DidFadeIn();
				else if (cover.State == OtoScreenCover.STATE.FADING_OUT) cover.DidFadeOut();
			}
			var animator = runner.GetComponent<Animator>();
			int state = animator.GetCurrentAnimatorStateInfo(0).fullPathHash;
			if (state == runner.StateInitial && animator.GetBool("Initialized")) animator.Play("Base.Fading In");
			else if (state == runner.StateFadingIn && cover.Uncovered) animator.Play("Base.Playing");
			else if (state == runner.StatePlaying && animator.GetBool("GameFinished")) animator.Play("Base.Fading Out");
			else if (state == runner.StateFadingOut && cover.Covered) animator.Play("Base.Fin");
			else if (state == runner.StatePaused && animator.GetBool("OkClicked")) animator.Play("Base.Resuming");
			else if (state == runner.StateResuming && animator.GetBool("CountdownEnded")) animator.Play("Base.Playing");
		}
	}
}

/*
 * Draws an IMGUI title screen with a one-column list of stage buttons and a column of feature
 * toggles, and launches the game when a stage is picked. Start builds the button captions from
 * Stages and sets every toggle except IsSlowDevice to its default, overriding the Inspector
 * values. On a click, OnGUI builds a fresh stage configuration from the chosen entry and the band
 * and global defaults. It then expands that configuration's musical score for the configured track
 * and hands it to OtoGameLauncher.
 */
#define DEBUG

using UnityEngine;
using System;
using System.Linq;

public class OtoTextTitleSceneController : MonoBehaviour
{
	#region "Editable Properties"

    /// <summary>
    /// Start overwrites all of these except IsSlowDevice, so Inspector values do not survive it;
    /// for instance, it turns EnableDebugMonitor off and EnableLv1FixedMarkerParticle on.
    /// </summary>
    public bool EnableDebugMonitor = true;
    public bool IsSlowDevice = false;
    public bool EnablePauseButton = true;

    public bool EnableTapArea;
    public bool EnableSkillTriggerButton = false;
    public bool EnableAutoSkillTrigger = true;
    public bool EnableSkillGauge = false;
    public bool EnableSkillCheat = false;
    public bool EnableScoreboard = true;
    public bool EnableTimingHelper = true;
    public bool EnableAttributeMarkers = true;

    public bool EnableMarkerParticle = true;
    public bool EnableLv1FixedMarkerParticle;

    public bool EnableStageSet = true;
    public bool EnableBackstageMonitor = true;
    public bool EnableSWFCharAnimation = true;
    public bool EnableTimeline = true;
    public bool EnableScreenCover = true;
	
	#endregion // Editable Properties

	#region "Constant Variables"

	/// <summary>
	/// SelectionGrid shows no button selected for -1, so this value means no stage has been picked.
	/// </summary>
	public const int NOT_SELECTED = -1;

	#endregion // Constant Variables

	#region "Hidden Properties"

	public OtoStageConf StageGlobalDefault;
	public OtoStageConf StageBandDefault;
	public OtoStageConf[] Stages;

	/// <summary>
	/// Same order and length as Stages, so a grid index is also an index into Stages.
	/// </summary>
	protected string[] _stageButtonTexts;

	protected int _selectedStage;

	#endregion // Hidden Properties

	#region "Static Methods"

	/// <summary>
	/// For Title "A" and BgmName "B" the caption is a newline, A, a newline, "(B)" and a trailing
	/// newline, so blank lines pad the button text.
	/// </summary>
	protected static string FormatStageButtonText(OtoStageConf stage)
	{
		return "\n" + stage.Title + "\n(" + stage.BgmName + ")\n";
	}

	#endregion // Static Methods

	#region "Methods"

	/// <summary>
	/// Creates a new configuration rather than editing the asset. It applies the prefab through
	/// FillInDefaultValues and copies five fields from it directly. It then applies the band
	/// default and the global default in that order, each only when assigned.
	/// </summary>
	protected OtoStageConf _instantiateStageConf(OtoStageConf prefab)
	{
		OtoStageConf conf = ScriptableObject.CreateInstance<OtoStageConf>();
		conf.FillInDefaultValues(prefab);
		conf.StageType = prefab.StageType;
		conf.TrackNumber = prefab.TrackNumber;
		conf.BgmVolume = prefab.BgmVolume;
		conf.SeVolume = prefab.SeVolume;
		conf.effectSkillScreen = prefab.effectSkillScreen;

		if (StageBandDefault) {
			conf.FillInDefaultValues(StageBandDefault);
		}
		if (StageGlobalDefault) {
			conf.FillInDefaultValues(StageGlobalDefault);
		}
		return conf;
	}

	#endregion // Methods

	#region "Monobehaviour Callback"

	protected void Start()
	{
		// Stages must be assigned; Select on a null array throws ArgumentNullException.
		_stageButtonTexts = Stages.Select(FormatStageButtonText).ToArray();
		_selectedStage = NOT_SELECTED;

        // Default values
        EnableDebugMonitor = false;
        EnableTapArea = true;
        EnableSkillTriggerButton = false;
        EnablePauseButton = true;
        EnableAutoSkillTrigger = true;
        EnableSkillGauge = false;
        EnableSkillCheat = false;
        EnableScoreboard = true;
        EnableTimingHelper = true;
        EnableStageSet = true;
        EnableBackstageMonitor = true;
        EnableAttributeMarkers = true;
        EnableMarkerParticle = true;
        EnableLv1FixedMarkerParticle = true;
        EnableSWFCharAnimation = true;
        EnableTimeline = true;
        EnableScreenCover = true;
	}

	/// <summary>
	/// Unity may call OnGUI several times per frame, so the skin sizes are set and the layout
	/// rebuilt on every call, and the toggle values are read back each pass.
	/// </summary>
	protected void OnGUI()
	{
		Rect screenRect = new Rect(0, 0, Screen.width, Screen.height);

		GUI.skin.label.fontSize = 20;
		GUI.skin.button.fontSize = 24;
		GUI.skin.toggle.fontSize = 24;
		GUI.skin.toggle.border = new RectOffset(32, 0, 0, 0);
		GUI.skin.toggle.contentOffset = new Vector2(8, 0);

		GUILayout.BeginArea(screenRect);
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();

		// Stage selection
		GUILayout.BeginVertical();
		GUILayout.Space(44);
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.Label("Stage Selection");
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.FlexibleSpace();
		// Returns the clicked index, or the current value when nothing is clicked, so a pick
		// persists until it is handled below.
		_selectedStage = GUILayout.SelectionGrid(_selectedStage, _stageButtonTexts, 1);
		GUILayout.FlexibleSpace();
		GUILayout.EndVertical();

		GUILayout.FlexibleSpace();

		// Feature toggles
		GUILayout.BeginVertical();
		GUILayout.Space(44);
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.Label("Feature Activation (for Testing)");
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.FlexibleSpace();
		EnableDebugMonitor = GUILayout.Toggle(EnableDebugMonitor, "Debug Monitor");
		GUILayout.FlexibleSpace();
		IsSlowDevice = GUILayout.Toggle(IsSlowDevice, "Slow Device");
		GUILayout.FlexibleSpace();
		EnableTapArea = GUILayout.Toggle(EnableTapArea, "Tap Area");
		GUILayout.FlexibleSpace();
		// Skill Trigger Button stays on only while Tap Area is on; turning Tap Area off clears it
		// on this pass.
		EnableSkillTriggerButton = GUILayout.Toggle(EnableSkillTriggerButton && EnableTapArea, "Skill Trigger Button");
		GUILayout.FlexibleSpace();
		// Uses the value just updated above: whenever Skill Trigger Button is off, Auto Skill
		// Trigger is forced on, so at least one of the two stays enabled.
		EnableAutoSkillTrigger = GUILayout.Toggle(EnableAutoSkillTrigger || !EnableSkillTriggerButton, "Auto Skill Trigger");
		GUILayout.FlexibleSpace();
		EnableSkillGauge = GUILayout.Toggle(EnableSkillGauge, "Skill Gauge");
		GUILayout.FlexibleSpace();
		EnableSkillCheat = GUILayout.Toggle(EnableSkillCheat, "Skill Cheat");
		GUILayout.FlexibleSpace();
		EnableScoreboard = GUILayout.Toggle(EnableScoreboard, "Score Board");
		GUILayout.FlexibleSpace();
		EnableTimingHelper = GUILayout.Toggle(EnableTimingHelper, "Timing Marker");
		GUILayout.FlexibleSpace();
		EnableAttributeMarkers = GUILayout.Toggle(EnableAttributeMarkers, "Attribute Markers");
		GUILayout.FlexibleSpace();
		EnableMarkerParticle = GUILayout.Toggle(EnableMarkerParticle, "Marker Particle");
		GUILayout.FlexibleSpace();
		// Turning Marker Particle off also clears the Lv1-fixed option, including the true value
		// Start sets.
		EnableLv1FixedMarkerParticle = GUILayout.Toggle(EnableMarkerParticle && EnableLv1FixedMarkerParticle, "Lv1-fixed Marker Particle");
		GUILayout.FlexibleSpace();
		EnableStageSet = GUILayout.Toggle(EnableStageSet, "Stage Background");
		GUILayout.FlexibleSpace();
		EnableBackstageMonitor = GUILayout.Toggle(EnableBackstageMonitor, "Backstage Monitor");
		GUILayout.FlexibleSpace();
		EnableSWFCharAnimation = GUILayout.Toggle(EnableSWFCharAnimation, "Band Characters");
		GUILayout.FlexibleSpace();
		EnableTimeline = GUILayout.Toggle(EnableTimeline, "Timeline");
		GUILayout.FlexibleSpace();
		EnableScreenCover = GUILayout.Toggle(EnableScreenCover, "Screen Cover (Fade In/Out)");
		GUILayout.FlexibleSpace();
		GUILayout.EndVertical();

		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.EndArea();

		// The upper bound keeps a grid index past the end of Stages from being used.
		if (_selectedStage != NOT_SELECTED && _selectedStage < Stages.Length)
		{
			OtoGameLauncher.Instance.OtoGameSceneName = "OtoGame";
			OtoGameLauncher.Instance.ConclusionSceneName = "OtoTextResult";

			OtoStageConf prefab = Stages[_selectedStage];
			OtoStageConf conf = _instantiateStageConf(prefab);
			// Reset before launching so later OnGUI calls do not start the same stage again.
			_selectedStage = NOT_SELECTED;

			// TrackNumber is 1-based; an out-of-range number leaves ExpandedMusicalScore at the
			// default value returned by ExtractEventSequence.
			conf.ExpandedMusicalScore = OtoJsonContainer.ExtractEventSequence(conf.MusicalScore.Json, conf.TrackNumber);

			OtoGameLauncher.ERROR err = OtoGameLauncher.Instance.LaunchOtoGame(conf);
			// Any error value other than the enum's default is logged, and the launch is not
			// retried.
			if (err != default(OtoGameLauncher.ERROR)) {
				OtoDebug.Log("LaunchOtoGame failed. err = " + err);
			}
		}
	}

    #endregion // Monobehaviour Callback
	
	
}

/*
 * Lazily created singleton that starts a rhythm stage and later the result scene. LaunchOtoGame
 * validates the score and timeline, loads the stage config and then loads the game scene.
 * LaunchConclusion stores the result, clears the config and either starts the next LIVE stage at
 * once or loads the give-up or result page.
 */
using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public sealed class OtoGameLauncher
{
	public enum ERROR { NONE, INVALID_MUSICAL_SCORE, INVALID_TIMELINE_SHAPE }

	private static OtoGameLauncher _instance;
	
	public OtoStageConf StageConf;

	private OtoGameLauncher ()
	{
	}
	
	public OtoStageResult StageResult {get;set;}
	public string LoadSceneName { get; private set;}
	public string OtoGameSceneName {get;set;}
	public string ConclusionSceneName {get;set;}
	
	public static OtoGameLauncher Instance {
		get {
			if (_instance == null) {
				_instance = new OtoGameLauncher ();
			}
			
			return _instance;
		}
	}
	
	public static void ResetOtoGameLauncher()
	{
		// The next read of Instance builds a fresh launcher with no StageConf or result.
		_instance = null;
	}
	
	public OtoGameLauncher.ERROR LaunchOtoGame (OtoStageConf conf)
	{
		StageConf = conf;
		
		// Each validator set is registered just before its first use, because IsValid on these
		// types depends on it. On failure StageConf stays set and no scene loads.
		OtoEventData.Validators.Register();
		
		
		if (!GarnotiaValidator.IsValid(conf.ExpandedMusicalScore)) {
			return ERROR.INVALID_MUSICAL_SCORE;
		}
		
		OtoVectorPathData.Validators.Register();
		
		if (!GarnotiaValidator.IsValid(conf.Timeline.ExpandedShape)) {
			return ERROR.INVALID_TIMELINE_SHAPE;
		}
		
		StageResult = null;

		System.GC.Collect ();
		
		LoadSceneName = OtoGameSceneName;
		{
			var myInstance = MusicInterface.Instance;		
			bool isAnimeLess = !StageConf.isTuningMode;
			MusicInterfaceUtil.LoadStageConfig(myInstance.stageType, StageConf, myInstance.isSampleMode, isAnimeLess);
		}
		
		AppDebug.Log("LoadLevel.To MusicGame", "Develop");
		AppSceneManager.LoadLevel(LoadSceneName, string.Empty, false);
		
		return ERROR.NONE;
	}
	
	public void LaunchConclusion (OtoStageResult result)
	{
		AppDebug.Log("LaunchConclusion", "Develop");
		
		StageResult = result;
		
		if (StageConf != null) {			
			StageConf.ResetValues();
			StageConf = null;		
		}
		
		System.GC.Collect ();
		
		// 多重ループを許容していないので直接曲を流す
		if (MusicInterface.Instance.nextStageType == OtoStageConf.STAGE_TYPE.LIVE) 
		{
			// A LIVE next stage starts right away and returns, skipping the cache release and
			// scene load below.
			MusicInterface.Instance.SetReserveToFront();
			MusicInterface.Instance.ExecMusicGame(true);
			return;
		}
		
		Cache.RemovePreLoadAssetBundle( Cache.ASSETBUNDLE_CACHE_TYPE.COSTUME );
		

		Resources.UnloadUnusedAssets();
		// Giving up outside tuning leads to the give-up page; everything else, tuning included,
		// leads to the result page with its params. result must not be null here.
		if ((bool)StageResult.StageGivenUp && !StageResult.isTuning)
		{
			//中断時
			MusicBreakData.instance.Reset();
			AppSceneManager.LoadLevel(ConclusionSceneName, MusicInterface.Instance.giveupedPageName, false);
		}
		//中断以外を設定
		else 
		{			
			AppSceneManager.SetFirstPageParams(MusicInterface.Instance.resultPageParams);
			AppSceneManager.LoadLevel(ConclusionSceneName, MusicInterface.Instance.resultPageName, false);
		}
	}
}

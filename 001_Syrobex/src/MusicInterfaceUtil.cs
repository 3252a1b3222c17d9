/*
 * Static helpers that prepare OtoStageConf objects for the music game. They load a base conf from
 * Resources, copy a conf into a fresh instance, load UI, stage and screen-cover objects onto it,
 * and delay a game start until the scene manager is idle. Tuning stages use their own conf and
 * object names, separate from the standard type-4 ones held in the constants.
 */
using System;
using System.Collections;
using UnityEngine;

public class MusicInterfaceUtil
{
    public const string objectFilePath = "OtoItems/Objects/";
    public const string tuningUisetPath = "Tuning UI Set Full_VCJ";
    public const string tuningStagesetPath = "Tuning Stage Set Empty_VCJ";
    public const string tuningConfPath = "stageconf_tuning";
    public const string stageConfPath = "stageconf_exec_type4";
    public const string baseUiSetPath = "Type4_UI Set Full_VCJ";
    public const string baseStageSetPath = "Type4_Stage Set Empty";
    public const string autoPlaySubStageSet = "autoPlaySubStageSet";
    public const string bpmFilePath = "OtoItems/Bpms/";
    public const string particleFilePath = "OtoItems/Particles/";
    public const string doubleTapEffectIn = "DoubleTapLight/Lines-TapIn";
    public const string doubleTapEffectOut = "DoubleTapLight/Lines-TapOut";
    public const string screenCoverName = "Screen Cover";

    public MusicInterfaceUtil()
    {
    }

    /// <summary>
    /// Loads the tuning or standard conf from the Bpms folder and gives retAction a new instance
    /// filled from it, so the loaded asset itself is not handed out. retAction runs before the
    /// first yield, within the coroutine's first step.
    /// </summary>
    public static IEnumerator PrepareMusicGame(OtoStageConf.STAGE_TYPE stageType, Action<OtoStageConf> retAction)
    {
        AppDebug.Log("PrepareMusicGame:" + Time.realtimeSinceStartup, "Develop");
        AppDebug.Log("Memory Reset end:" + Time.realtimeSinceStartup, "Develop");
        string confPath = string.Empty;
        if (stageType == OtoStageConf.STAGE_TYPE.TUNING)
        {
            confPath = MusicInterfaceUtil.tuningConfPath;
        }
        else
        {
            confPath = MusicInterfaceUtil.stageConfPath;
        }
        OtoStageConf conf = Resources.Load<OtoStageConf>(MusicInterfaceUtil.bpmFilePath + confPath);
        AppDebug.Log("get Conf", "Develop");
        OtoStageConf defaultStageConf = ScriptableObject.CreateInstance<OtoStageConf>();
        defaultStageConf.FillInDefaultValues(conf);
        AppDebug.Log("End.PrepareMusicGame1", "Develop");
        if (retAction != null)
        {
            retAction.Invoke(defaultStageConf);
        }
        AppDebug.Log("End.PrepareMusicGame2", "Develop");
        yield return null;
        yield break;
    }

    /// <summary>
    /// Besides FillInDefaultValues, stage type, track number, the four volume settings and the
    /// skill screen effect are copied straight from the prefab.
    /// </summary>
    public static OtoStageConf InstantiateStageConf(OtoStageConf prefab)
    {
        OtoStageConf otoStageConf = ScriptableObject.CreateInstance<OtoStageConf>();
        otoStageConf.FillInDefaultValues(prefab);
        otoStageConf.StageType = prefab.StageType;
        otoStageConf.TrackNumber = prefab.TrackNumber;
        otoStageConf.BgmVolume = prefab.BgmVolume;
        otoStageConf.SeVolume = prefab.SeVolume;
        otoStageConf.TapVolume = prefab.TapVolume;
        otoStageConf.SkillSeVolume = prefab.SkillSeVolume;
        otoStageConf.effectSkillScreen = prefab.effectSkillScreen;
        return otoStageConf;
    }

    /// <summary>
    /// UISet is always reloaded; the stage set, sub stage set and screen cover are replaced only
    /// when isForceUpdate is true or they are null. A sub stage set is loaded only in sample mode,
    /// so outside it any existing SubStageSet is kept even when the update is forced.
    /// </summary>
    public static void LoadStageConfig(OtoStageConf.STAGE_TYPE stageType, OtoStageConf conf, bool isSampleMode, bool isForceUpdate = true)
    {
        string path = string.Empty;
        string path2 = string.Empty;
        string path3 = string.Empty;
        if (stageType == OtoStageConf.STAGE_TYPE.TUNING)
        {
            path = MusicInterfaceUtil.tuningUisetPath;
            path2 = MusicInterfaceUtil.tuningStagesetPath;
        }
        else
        {
            path = MusicInterfaceUtil.baseUiSetPath;
            path2 = MusicInterfaceUtil.baseStageSetPath;
        }
        if (isSampleMode)
        {
            path3 = MusicInterfaceUtil.autoPlaySubStageSet;
        }
        conf.UISet = (Resources.Load(MusicInterfaceUtil.objectFilePath + path) as GameObject);
        if (isForceUpdate || conf.StageSet == null)
        {
            conf.StageSet = (Resources.Load(MusicInterfaceUtil.objectFilePath + path2) as GameObject);
        }
        if (isForceUpdate || conf.SubStageSet == null)
        {
            AppDebug.Log("subStageSetName:" + path3, "Develop");
            if (path3.Length > 0)
            {
                conf.SubStageSet = (Resources.Load(MusicInterfaceUtil.objectFilePath + path3) as GameObject);
            }
        }
        if (isForceUpdate || conf.ScreenCover == null)
        {
            conf.ScreenCover = Resources.Load<OtoScreenCover>("OtoItems/Objects/Screen Cover");
            AppDebug.Log("ScreenCover:" + conf.ScreenCover.name, "Develop");
        }
    }

    /// <summary>
    /// Waits at least one second of frame time and then until manager.isProcess is false, yielding
    /// once per frame. At 60 frames per second, for example, that is about 60 frames before action
    /// runs with conf.
    /// </summary>
    public static IEnumerator iSeUpdateExecGame(OtoStageConf conf, Action<OtoStageConf> action)
    {
        AppSceneManager manager = ContentsBehaviour<AppSceneManager>.Instance;
        float waitTime = 1f;
        while (waitTime > 0f || manager.isProcess)
        {
            waitTime -= Time.deltaTime;
            AppDebug.Log("waiting..." + manager.isProcess, "Develop");
            yield return null;
        }
        AppDebug.Log("end iSeUpdateExecGame", "Develop");
        if (action != null)
        {
            action.Invoke(conf);
        }
        yield break;
    }
}

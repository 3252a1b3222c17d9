/*
 * Sets up CRI sound sources for the run game. InitTapSe maps each game sound type to a sound file
 * path and registers the given cue sheet. It then creates one non-looping CriAtomSource GameObject
 * per mapped type, plus one looping source for long sounds, all bound to that single cue sheet.
 * PlayVoice marks voice playback as active, applies the stored voice volume and plays the voice
 * set's cue. Both constructors pass their argument straight to the base class.
 */
using System.IO;
using UnityEngine;

/// <summary>
/// OtoGameSeクラス(CRI版)
/// ゲームで使用するSE(タッチ、タップ及びボイス)を制御するクラス
/// </summary>
public class RunGameSeCRI : OtoGameSeCRI
{
    public RunGameSeCRI(string seSheetName) :base(seSheetName){}
    public RunGameSeCRI(OtoStageConf conf) : base(conf) {}

    /// <summary>
    /// TAP_SE初期化処理
    /// </summary>
    /// <param name="sheetName">CueSheet名</param>
    public override void InitTapSe(string sheetName)
    {
        // Twelve entries with distinct keys. The first five take paths from the general music
        // table and the other seven from the MELTANIALAND table.
        seFileList = new System.Collections.Generic.Dictionary<SE_TYPE, string>()
        {
            { OtoGameSe.SE_TYPE.GREAT, DEFINE_FILE.MUSIC.SE_PATHS[DEFINE_FILE.MUSIC.SE_TYPE.TAP_PERFECT] },
            { OtoGameSe.SE_TYPE.GOOD,  DEFINE_FILE.MUSIC.SE_PATHS[DEFINE_FILE.MUSIC.SE_TYPE.TAP_GOOD] }, 
            { OtoGameSe.SE_TYPE.BAD,   DEFINE_FILE.MUSIC.SE_PATHS[DEFINE_FILE.MUSIC.SE_TYPE.TAP_BAD] },
            { OtoGameSe.SE_TYPE.MISS,  DEFINE_FILE.MUSIC.SE_PATHS[DEFINE_FILE.MUSIC.SE_TYPE.TAP_MISS] },
            { OtoGameSe.SE_TYPE.TAP,   DEFINE_FILE.MUSIC.SE_PATHS[DEFINE_FILE.MUSIC.SE_TYPE.ONLY_TAP] },
            { OtoGameSe.SE_TYPE.ENEMY_ATTACK_PERFECT,  DEFINE_FILE.MELTANIALAND.MUSIC.SE_PATHS[DEFINE_FILE.MELTANIALAND.MUSIC.SE_TYPE.ENEMY_ATTACK_PERFECT] },
            { OtoGameSe.SE_TYPE.ENEMY_ATTACK_GOOD,     DEFINE_FILE.MELTANIALAND.MUSIC.SE_PATHS[DEFINE_FILE.MELTANIALAND.MUSIC.SE_TYPE.ENEMY_ATTACK_GOOD] },
            { OtoGameSe.SE_TYPE.ENEMY_ATTACK_BAD,      DEFINE_FILE.MELTANIALAND.MUSIC.SE_PATHS[DEFINE_FILE.MELTANIALAND.MUSIC.SE_TYPE.ENEMY_ATTACK_BAD] },
            { OtoGameSe.SE_TYPE.ITEM_PERFECT,          DEFINE_FILE.MELTANIALAND.MUSIC.SE_PATHS[DEFINE_FILE.MELTANIALAND.MUSIC.SE_TYPE.ITEM_PERFECT] },
            { OtoGameSe.SE_TYPE.ITEM_GOOD,             DEFINE_FILE.MELTANIALAND.MUSIC.SE_PATHS[DEFINE_FILE.MELTANIALAND.MUSIC.SE_TYPE.ITEM_GOOD] },
            { OtoGameSe.SE_TYPE.ITEM_BAD,              DEFINE_FILE.MELTANIALAND.MUSIC.SE_PATHS[DEFINE_FILE.MELTANIALAND.MUSIC.SE_TYPE.ITEM_BAD] },
            { OtoGameSe.SE_TYPE.FEVER,                 DEFINE_FILE.MELTANIALAND.MUSIC.SE_PATHS[DEFINE_FILE.MELTANIALAND.MUSIC.SE_TYPE.FEVER] },
        };

        // Registers the cue sheet from a temporary-path ACB file derived from the sheet name, with
        // an empty AWB path, and records it in a fresh addedCueSheetNameList.
        string path = DEFINE_FILE.GetTempPathCriAcb(string.Format(DEFINE_FILE.FORMAT.CRI_LIVE_SE_ACB_PATH, sheetName));
        addedCueSheetNameList = new System.Collections.Generic.List<string>();
        CriAtom.AddCueSheet(sheetName, path, string.Empty);
        addedCueSheetNameList.Add(sheetName);
        tapSourceData = new System.Collections.Generic.Dictionary<SE_TYPE, CriAtomSource>();

        GameObject obj;
        foreach (var pair in seFileList)
        {
            // Each source gets its own GameObject named after the full path, while the cue name
            // drops the directory and extension. A path like a/b/tap.wav therefore plays cue tap
            // from the shared sheet.
            obj = new GameObject(pair.Value);
            CriAtomSource source = obj.AddComponent<CriAtomSource>();
            // Sources never autoplay or loop, so each sound plays only when requested.
            source.playOnStart = false;
            source.cueSheet = sheetName;
            source.cueName = Path.GetFileNameWithoutExtension(pair.Value);
            source.loop = false;
            source.androidUseLowLatencyVoicePool = true;
            tapSourceData.Add(pair.Key, source);
        }
        // ロングSE用の初期化(VolumeはImportSetting.csで設定しているので調整不要)
        obj = new GameObject("longSe");
        // The long-sound source differs in that it loops and uses the fixed cue name SE_Long_Loop
        // from the same sheet.
        longSource = obj.AddComponent<CriAtomSource>();
        longSource.loop = true;
        longSource.playOnStart = false;
        longSource.cueSheet = sheetName;
        longSource.androidUseLowLatencyVoicePool = true;
        longSource.cueName = "SE_Long_Loop";
    }

    /// <summary>
    /// ボイスを再生します。
    /// </summary>
    /// <param name="voiceSet"></param>
    protected override void PlayVoice(VoiceSet voiceSet)
    {
        // Both voice flags are set before playing. Each call overwrites the sheet and cue settings
        // on the one shared voiceSource.
        nowVoicePlaying = true; // ボイス再生中フラグをONにする
        isVoicePlaying = true;  // ボイス再生中の判断をON
        voiceSource.volume = Cache.kvsOption.atractionVoiceVolume;
        voiceSource.cueSheet = voiceSet.sheetName;
        voiceSource.cueName = voiceSet.cueName;
        voiceSource.Play();
    }
}
